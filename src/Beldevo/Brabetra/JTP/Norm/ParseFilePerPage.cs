using System.Xml;
using System.Windows.Forms;

using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// 判断pdf是以文件文档方式还是以页面方式解析
    /// </summary>
    public class ParseFilePerPage
    {
        /// <summary>
        /// 根据规整作业单判断pdf是以文件文档方式还是以页面方式解析
        /// </summary>
        /// <param name="doc"></param>
        /// <returns>true:以文件文档方式解析；false:以页面方式解析</returns>
        public static bool IsFilePerPage (XmlDocument doc ) {
            // The first ThinPDFParams element anywhere in the ticket decides, through JDFBool on
            // its FilePerPage value with true as the second argument.
            XmlElement elem = doc.SelectSingleNode(".//ThinPDFParams") as XmlElement;
            return elem.JDFBool("FilePerPage", true);
        }
    }
}
