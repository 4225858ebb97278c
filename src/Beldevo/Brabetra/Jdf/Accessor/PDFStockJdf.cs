/*
 * Serializes page and PDF file resources into JDF XML. Each WriteJDF extension creates a child
 * element under the given list through ResourceAccessor.CreateElement and stamps identifying
 * attributes on it.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    public static class JDFAccessorExtension
    {
        public static void WriteJDF(this PageFile obj, XmlElement list)
        {
            PagePDFInfo info = obj.CopyInfo();

            // A zero SubPageType switches the list's ResType to Page. SetAttribute replaces any
            // value a caller set earlier, such as the Surface set by the page handler.
            if (info.SubPageType == 0)
            {
                list.SetAttribute("ResType", "Page");
            }

            XmlElement node = ResourceAccessor.CreateElement(list, obj.PathName, info.SepColor, obj);

            string box = String.Join(" ", info.BBox.Select(f => f.ToString()).ToArray<string>());
            System.Diagnostics.Debug.WriteLine("PagePDFAccessor: before ClipPath:" + box);

            // The box is reformatted with the invariant culture so the ClipPath numbers always use
            // '.' as the decimal separator, e.g. 0, 0, 595.5, 842 becomes "0 0 595.5 842". The
            // first string exists only for the debug trace.
            box = String.Join(" ", info.BBox.Select(f => f.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray<string>());
            node.SetAttribute("ClipPath", box);

            System.Diagnostics.Debug.WriteLine("PagePDFAccessor: after ClipPath:" + box);
            node.SetAttribute("FZ_PageNo", obj.PageNo.ToString());
            node.SetAttribute("ResID", obj.ID.ToString());
            node.SetAttribute("ResType", obj.ResType.ToString());
        }

        public static void WriteJDF(this PDFFile obj, XmlElement list)
        {
            XmlElement newNode = ResourceAccessor.CreateElement(list, obj.PathName);
            newNode.SetAttribute("ResID", obj.ID.ToString());
        }
    }
}
