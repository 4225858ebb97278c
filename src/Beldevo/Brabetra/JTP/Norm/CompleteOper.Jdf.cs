/*
 * Records a finished PDF page both as a Run in a JDF XmlDocument and through the job interface,
 * together with its spot colors. WriteJDF appends one Run per call under the RunList with ID
 * out_Page, and SaveJDF then marks that RunList available and writes the document to the path
 * supplied by the operator. The IOper overload of WritePage reports progress first, then turns any
 * failure into an alert instead of throwing.
 */
using System.Xml;
using PageInfo = Beldevo.Brabetra.JTP.Norm;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.JTP.Norm
{
    public static partial class CompleteOper
    {
        //写JDF
        public static void WriteJDF(XmlDocument doc, PageInfo.PDFPage page, int colorMode)
        {
            // The document must already hold a RunList with ID out_Page; the query takes the first
            // match anywhere below the current node.
            XmlElement runList = (XmlElement)doc.SelectSingleNode(".//RunList[@ID = 'out_Page']");

            FillJDF(doc, runList, page, colorMode);
        }

        //保存JDF
        public static void SaveJDF(XmlDocument doc, IOper oper)
        {
            XmlElement runList = (XmlElement)doc.SelectSingleNode(".//RunList[@ID = 'out_Page']");
            // The status is set only when saving, after all pages have been appended.
            runList.SetAttribute("Status", "available");

            string jdfPath;
            ((IOper2)oper).GetJDFile(out jdfPath);
            // jdfPath comes from the cast above, so oper must also implement IOper2.
            doc.Save(jdfPath);
        }

        //向JDF文档中填充子节点
        private static void FillJDF(XmlDocument doc, XmlNode node, PDFPage item, int colorMode)
        {
            //<Run>
            XmlElement el1 = doc.CreateElement("Run");
            // Builds the nesting Run > RunSeparation > LayoutElement > FileSpec.
            XmlElement el2 = doc.CreateElement("RunSeparation");
            XmlElement el3 = doc.CreateElement("FileSpec");
            XmlElement el4 = doc.CreateElement("LayoutElement");

            el3.SetAttribute("FileName", item.PDFPath);
            el3.SetAttribute("PDFVersion", item.PDFVesion.ToString());
            el3.SetAttribute("ColorMode", colorMode.ToString());
            el4.SetAttribute("ClipPath", item.ClipPath);
            el4.SetAttribute("FZ_PageNo", item.PageNo.ToString());

            el4.AppendChild(el3);
            el2.AppendChild(el4);
            el1.AppendChild(el2);
            node.AppendChild(el1);
        }

        //写信息
        public static void WritePage(IJobRes oper, PDFPage page)
        {
            // CropBox must hold at least four values, which are passed on in order.
            float[] cropBox = page.CropBox; //页码裁切区域
            int piPageID;
            //插入页 
            oper.WritePage(page.PDLPath, (uint)page.PageNo, page.PDFPath, (uint)page.FileSize, cropBox[0], cropBox[1], cropBox[2], cropBox[3], page.ColorInfo, out piPageID);
            //加专色
            for (int i = 0; i < page.SpotColorNmber; i++)
            {
                // Channel values from 0 to 255 are scaled to the range 0 to 1, so 255 gives 1.0
                // and 128 about 0.502.
                oper.AddSpecialColor(page.SpotColorNames[i], piPageID, page.SpotColorValues[i, 0] / 255f, page.SpotColorValues[i, 1] / 255f, page.SpotColorValues[i, 2] / 255f, page.SpotColorValues[i, 3] / 255f);
            }
        }

        //向引擎发送页
        public static void WritePage(IOper oper, PDFPage page)
        {
            string message = string.Format(Resource.FinishAPage, page.PDLPath, page.SepNo);
            oper.ReportOpInfo(Resource.JTP_Name, message, (byte)BarState.Message);
            try {
                // The catch takes every exception, including a failed cast to IJobRes, and reports
                // it as an alert naming the PDF path.
                WritePage((IJobRes)oper, page);
            } catch{
                message = string.Format(Resource.SendPage_Fail, page.PDFPath);
                oper.ReportOpInfo(Resource.JTP_Name, message, (byte)BarState.Alert);
            }
        }
    }
}
