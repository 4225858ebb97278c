/*
 * Reads preview settings from a JDF job ticket: the thumbnail zoom, whether preview generation is
 * requested, and whether pages are merged into one PDF.
 */
namespace Beldevo.Brabetra.JTP.Norm
{
    using Beldevo.Brabetra;
    using Beldevo.Brabetra.JTP;
    using System;
    using System.Xml;

    internal class GetNormPrevPara
    {
        private IOper _iOper;
        private XmlDocument _doc;

        public GetNormPrevPara(IOper iOper, XmlDocument doc)
        {
            this._iOper = iOper;
            this._doc = doc;
        }

        /// <summary>
        /// Follows the rRef of the PSToPDFConversionParamsLink to the element with that ID and
        /// turns its FZ_ThumbResolution into a percentage of 72 dpi. A value of 144 gives 200,
        /// while a missing or non-numeric value falls back to 72 and gives 100.
        /// </summary>
        public int GetZoom()
        {
            int num = 72;
            XmlElement element = (XmlElement)this._doc.SelectSingleNode("//ResourceLinkPool/PSToPDFConversionParamsLink");
            string attribute = element.GetAttribute("rRef");
            string xpath = "//*[@ID=\"" + attribute + "\"]";
            XmlElement element2 = (XmlElement)this._doc.SelectSingleNode(xpath);
            try
            {
                string s = element2.GetAttribute("FZ_ThumbResolution");
                num = Convert.ToInt32(s);
            }
            catch (Exception)
            {
                num = 72;
            }
            return ((num * 100) / 72);
        }

        /// <summary>
        /// True only when the root's JDF child lists PreviewGeneration in its Types; any exception
        /// gives false.
        /// </summary>
        public bool GeneratePreview(int nJTPID)
        {
            bool flag = false;
            try
            {
                XmlElement element = (XmlElement)this._doc.DocumentElement.SelectSingleNode("JDF");
                if (element.GetAttribute("Types").IndexOf("PreviewGeneration") >= 0)
                {
                    flag = true;
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        public bool BmergedMultiPagePdf()
        {
            return !((XmlElement)this._doc.DocumentElement.SelectSingleNode(".//ThinPDFParams"))
                .JDFBool("FilePerPage");
        }
    }
}
