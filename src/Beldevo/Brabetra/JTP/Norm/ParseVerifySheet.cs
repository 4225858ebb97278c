/*
 * Builds proof-sheet data from a JDF ticket, giving one front SheetFace per page of each readable
 * PDF listed in the ticket's input RunList. The constructor takes the operation, the ticket and
 * its path from an OperItem and collects the LayoutElement nodes right away, so FaceList works
 * over nodes fixed at construction. Each node goes through GenSheetFace, which opens the PDF with
 * the IPDFOpen service and reads the page sizes and separation flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP;
using System.IO;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// 创建校对看样表样数据类
    /// 根据JDF生成校对看样表样的样张
    /// </summary>
    public class ParseVerifySheet
    {
        public readonly XmlDocument Doc;
        public readonly string JdfFile;
        public readonly Beldevo.Brabetra.IOper Oper;

        public XmlElement DocElement { get { return Doc.DocumentElement; } }
        public ParseVerifySheet(Beldevo.Brabetra.JTP.OperItem oper)
        {
            Oper = oper.Oper;
            Doc = oper.Jdf;
            JdfFile = oper.JDFile;
            Init();
        }

        private XmlNodeList _pages;
        /// <summary>
        /// create the data about page
        /// </summary>
        private void Init()
        {
            // Only the RunList with ID in_Pdl is used, and every LayoutElement below it stands for
            // one input file.
            XmlNode runPdlNode = DocElement.SelectSingleNode(@".//RunList[@ID='in_Pdl']");
            _pages = runPdlNode.SelectNodes(@".//LayoutElement");
        }

        /// <summary>
        /// 整理JDF获得SheetFace列表数据
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SheetFace> FaceList()
        {
            List<SheetFace> facelist = new List<SheetFace>();
            // Files that GenSheetFace skips or cannot read add nothing; the faces of the rest are
            // appended in node order.
            foreach (XmlElement element in _pages)
            {
                //由JDF生成界面使用的SheetPage对象
                IEnumerable<SheetFace> sheet = GenSheetFace(element);
                if (sheet != null)
                    facelist.AddRange(sheet);
            }
            return facelist;
        }

        /// <summary>
        /// 由JDF的RunList生成的Xml节点（一张任务单）数据生成SheetFace对象
        /// </summary>
        /// <param name="obj">LayoutElementt节点(实际上是pdl节点，沿用帐页里面的叫法，此处节点为PDFSheet里面每页的数据)</param>
        /// <returns>完整带样(正面）数据的SheetFace对象</returns>
        public IEnumerable<SheetFace> GenSheetFace(XmlElement obj)
        {
            XmlElement fileSpec = obj.SelectSingleNode("FileSpec") as XmlElement;
            string strPathName = fileSpec.GetAttribute("FileName");
            // Entries with no FileName, or whose extension in lower case is not .pdf, give null.
            if (strPathName.Length == 0 || Path.GetExtension(strPathName).ToLower() != ".pdf")
                return null;

            //获取PDL中页数和分色信息
            int maxPage = 0;

            IEnumerable<SheetFace> result = null;
            var pdfOpen = Beldevo.Collections.ServiceHubExtension.Find<IPDFOpen>(ExtPoint.Services);
            try
            {
                using (var hosted = pdfOpen.Open(strPathName))
                {
                    maxPage = hosted.Instance.GetTotalPages();

                    // ToList runs the query before the using block disposes hosted; a lazy query
                    // would read pages after the document is gone.
                    result = Enumerable.Range(0, maxPage).Select(
                        inx =>
                        {
                            // inx is zero-based and stored as PageNo, while page is the one-based
                            // number used for the PDF calls and the face name.
                            int page = inx + 1;
                            int hasSep = 0;
                            Beldevo.PDF.IPageInfoObj pageinfoObj = hosted.Instance.GetPageInfo(page);
                            // A nonzero IsSepPDF flag gives the page the four process colour names
                            // as separations; otherwise the list is empty.
                            hosted.Instance.IsSepPDF(page, ref hasSep);

                            Beldevo.PDF._t_rect_pdf rect = new Beldevo.PDF._t_rect_pdf();
                            ((Beldevo.PDF.IPageInfoObj2)pageinfoObj).GetCropBox(ref rect);
                            // Only the crop box size is kept, with the origin at zero: a crop box
                            // from 10,20 to 622,812 gives 0,0,612,792, and this box also serves as
                            // ClipBox and as the face's BBox.
                            float[] BBox = new float[] { 0, 0, rect.urx - rect.llx, rect.ury - rect.lly };
                            // 创建一个SheetPage对象
                            SheetPage sheetPage = new SheetPage()
                            {
                                IsDoc = true,
                                CTM = new float[] { 1, 0, 0, 1, 0, 0 },
                                PathName = strPathName,
                                BBox = BBox,
                                ClipBox = BBox,
                                PageNo = inx,
                                SepList = hasSep != 0 ? new string[] { "Cyan", "Magenta", "Yellow", "Black" } : new string[] { }
                            };

                            // 生成SheetPage的FaceName
                            string faceName = Path.GetFileName(strPathName);
                            if (Path.HasExtension(faceName))
                            {
                                // For example, report.pdf page 3 gives report_p0003.
                                faceName = string.Format("{0}_p{1:D4}", Path.GetFileNameWithoutExtension(faceName), page);
                            }

                            // 创建SheetFace
                            return new SheetFace()
                            {
                                FaceName = faceName,
                                SideName = "Front",
                                BBox = sheetPage.BBox,
                                Pages = new SheetPage[] { sheetPage }
                            };
                        }).ToList();

                    hosted.Instance.Close();
                }

            }
            catch { }

            // Any exception is swallowed, so result stays null unless the list was already built,
            // as when only Close fails.
            return result;
        }
    }
}
