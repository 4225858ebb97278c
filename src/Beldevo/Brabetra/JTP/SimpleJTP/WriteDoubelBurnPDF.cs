/*
 * Writes the result of a double-burn job as a single page resource and marks every input resource
 * as consumed by it. The page is then relabeled from the DoubleBurnParams element of the operation
 * XML. It reuses Oper, resIn and MarkResource from WriteMergedPDF, so Init must run before
 * WriteRes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using System.Xml;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public class WriteDoubelBurnPDF : WriteMergedPDF
    {
        public override void WriteRes(IDocAdapter doc, int inx, IList<int> list)
        {
            #region //获取block
            if (doc[inx] is BlankItem)
                return;
            var data = (PdlFile)doc[inx].ItemData;
            #endregion
            int ResID = WriteResultPage(data.PathName, Oper.NodeRowID, 1);
            // Marks all inputs, not only those of this item; with three inputs the indexes are 0,
            // 1 and 2.
            IEnumerable<int> ints = Enumerable.Range(0, resIn.ResIn.Count);
            // A null color map means no page ColorMode is changed.
            MarkResource(ints.ToArray(), ResID, null);
            FixPageLabel(ResID);
            list.Add(ResID);
        }

        //具体的生成方法
        protected int WriteResultPage(string result, int nodeID, int colorMode)
        {
            return PageFile.CreatePage(result, nodeID,colorMode);
        }

        protected void FixPageLabel(int PageID)
        {
            XmlElement ele = Oper.Root.SelectSingleNode(".//DoubleBurnParams") as XmlElement;
            string OutputName = ele.GetAttribute("OutputName");
            // DesFileNo must be an integer string; int.Parse throws otherwise.
            int PageNo = int.Parse(ele.GetAttribute("DesFileNo")); 
            // The label is written in its own snapshot transaction after the page and the marks
            // already exist.
            DBContext.Default().AutoCommit(DBTrans.Snapshot(), db =>
            {
                PageFile pf = (PageFile)db.Load(PageID);
                pf.Label = new PagePDFLabel()
                {
                    OrgPageNo = PageNo,
                    Title = OutputName + ".pdf"
                };
                db.SubmitChanges();
            });
        }

    };
}
