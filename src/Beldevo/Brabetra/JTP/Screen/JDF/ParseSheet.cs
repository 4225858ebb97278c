using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.Screen.Plugin;

namespace Beldevo.Brabetra.JTP.Screen.JDF
{
    /// <summary>
    /// 工艺 JDF 的版面: 有版式(Layout 的 Surface)时一个 Surface 一个版面, 否则 in_Page 的一页一个版面
    /// (名为 "文件名_p页码"); 专色由 RIP 从页面得知
    /// </summary>
    public class ParseSheet
    {
        readonly XmlDocument _jdf;

        /// <summary>工艺的 JDF(jdfFile: 其文件; 版面由 JDF 得知)</summary>
        public ParseSheet(XmlDocument jdf, string jdfFile)
        {
            _jdf = jdf;
        }

        public IEnumerable<SheetFace> FaceList()
        {
            var root = _jdf.DocumentElement;
            var layouts = root.SelectNodes(".//RunList[@ID='in_Page']//LayoutElement").Cast<XmlElement>().ToList();
            var surfaces = root.SelectNodes(".//Layout//Surface").Cast<XmlElement>().ToList();
            if (surfaces.Count > 0)
            {
                return surfaces.Select(s => new SheetFace
                {
                    FaceName = s.GetAttribute("Name"),
                    SideName = s.GetAttribute("Side"),
                    BBox = s.JDFFloatArray("SurfaceContentsBox"),
                    Pages = s.SelectNodes("ContentObject").Cast<XmlElement>()
                        .Select(c => PIDivideOperJDF.Page(layouts[c.JDFInt("Ord")], c)).ToArray(),
                }).ToList();
            }
            return layouts.Select(e =>
            {
                var page = PIDivideOperJDF.Page(e, null);
                return new SheetFace
                {
                    FaceName = string.Format("{0}_p{1:D4}", Path.GetFileNameWithoutExtension(page.PathName), page.PageNo + 1),
                    SideName = "Front",
                    BBox = page.BBox,
                    Pages = new[] { page },
                };
            }).ToList();
        }
    }
}
