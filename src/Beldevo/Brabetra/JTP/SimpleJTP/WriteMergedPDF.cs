/*
 * Writes the merged PDF for each non-blank item, marks the input resources it used on the node
 * process and passes the new ids to the next node. Init must run first: it takes the OperItem and
 * the step's ResInList, which every other member reads. WriteRes pairs each input index with a
 * ColorMode from the job's JDF, creates the PDF and calls MarkResource. MarkResource applies those
 * modes to the PDF's pages and marks the inputs. FlowOut then hands the collected ids to
 * CommitHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra;
using System.Xml;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public class WriteMergedPDF : IWriteResultRes
    {
        private OperItem _oper;
        private ResInList _resIn;

        public OperItem Oper
        {
            get { return _oper; }
        }

        public ResInList resIn
        {
            get { return _resIn; }
        }

        public WriteMergedPDF() { }

        public  void Init(IExecItem input, IDocAdapter doc)
        {
            _oper = (OperItem)(input.Origin);
            _resIn = input.StepDict().Find<ResInList>();
        }

        /// <summary>
        /// ResIndex holds positions in _resIn.ResIn, not resource ids. Colors maps a page number
        /// minus one to a ColorMode. With colors {0: 4}, the page whose OrgPageNo is 1 gets
        /// ColorMode 4, and pages without an entry are left alone.
        /// </summary>
        protected void MarkResource(int[] ResIndex, int id, Dictionary<int, int> colors)
        {
            List<ResWithStamp> resStamp;
            var resLst = from i in ResIndex
                         select _resIn.ResIn[i];
            using (var db = DBContext.Default())
            {
                // IDs and stamps are read in a short context before the transaction; ResExist then
                // checks these captured pairs, and only the pairs it returns are marked.
                resStamp = db.Load(resLst.ToList()).Select(o => new ResWithStamp { ResID = o.ID, Stamp = o.Stamp() }).ToList();
            }
            DBContext.Default().AutoSubmit(DBTrans.RepeatableRead(), db =>
            {
                var rs = db.ResExist(resStamp,o=>o.ResID);

                var pn = db.LoadNode(_oper.NodeRowID).Service<INodeProcess2>();
                var ir = db.Load(id);
                if (ir.ResType == (byte)ResourceType.RESTYPE_PDF)
                {
                    Stock.PDFFile file = ir as Stock.PDFFile;
                    // ToArray takes a copy of the page list before SetInfo is called on each page.
                    foreach (var i in file.Pages.ToArray())
                    {
                        if (colors!=null && colors.ContainsKey(i.Label.OrgPageNo - 1))
                        {
                            var info = i.CopyInfo();
                            info.ColorMode = colors[i.Label.OrgPageNo -1];
                            i.SetInfo(info);
                        } 
                    }
                }
                foreach (var i in rs)
                {
                    pn.Mark(i.ResID, i.Stamp);
                }
                db.SubmitChanges();
            }
                );
        }

        /// <summary>
        /// Blank items add no id, so the list can be shorter than the document.
        /// </summary>
        public virtual void WriteRes(IDocAdapter doc, int inx, IList<int> list)
        {
            if (doc[inx] is BlankItem)
                return;
            var data = (MergedData)doc[inx].ItemData;
            
            #region //获取MergePagesInfo集合
            var root = _oper.Jdf.SelectSingleNode(".//RunList[@ID='in_Page']") as XmlElement;
            var lstLayout = root.SelectNodes(".//LayoutElement");

            int WriteMode = 0;
            Dictionary<int, int> nColors = new Dictionary<int, int>();
            // Duplicate indexes are dropped while first-seen order is kept, so [3, 3, 5] becomes
            // [3, 5].
            int[] ResIndex = data.ResIndex.Distinct().ToArray();
            int t = 0;
            // Layout elements are visited in document order, and the t-th element whose FileName
            // is among this item's page paths gives its ColorMode to ResIndex[t]. Duplicate keys
            // would make Add throw.
            foreach (XmlElement i in lstLayout)
            {
                var p = i.SelectSingleNode("FileSpec") as XmlElement; 
                string strFileName=p.GetAttribute("FileName");

                if ((from o in data.Pages
                     select o.PathName).Any(m => m == strFileName))
                {
                    WriteMode = int.Parse(p.GetAttribute("ColorMode"));
                    nColors.Add(ResIndex[t++], WriteMode);
                }
            }
           
            #endregion

            int ResID = WriteResultPDF(data.DestPathName, _oper.NodeRowID, 1);

            // For merge type 2, the leading entries are replaced by the input position of each
            // face of the first signature. nColors keeps the keys computed before this step.
            if (data.nMergeType == 2)
            {
                MergeSig msig = data.Sigs[0];
                for (int idx = 0; idx < msig.Faces.Length; idx++)
                {
                    ResIndex[idx] = getCurrentIndex(msig.Faces[idx].ResID);
                }
            }
            // The new PDF is the item's DestPathName; its pages take the collected color modes and
            // the inputs are marked against it.
            MarkResource(ResIndex, ResID, nColors);
            list.Add(ResID);
        }

        protected int WriteResultPDF(string result, int nodeID, int colorMode)
        {
            return PDFFileExtension.CreatePDFFile(result, nodeID, colorMode);
        }

        public void FlowOut(IList<int> res, int result)
        {
            CommitHelper.FlowNext(_oper.NodeRowID, (int)Oper.ProcID, result, res);
        }

        /// <summary>
        /// Linear search of the input list; an id that is not found also yields 0, the same as a
        /// match at position 0.
        /// </summary>
        private int getCurrentIndex(int nResID)
        {
            for (int i = 0; i < _resIn.ResIn.Count; i++)
            {
                if (nResID == _resIn.ResIn[i])
                    return i;
            }
            return 0;
        }
    };
}
