using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Beldevo.Workflow.Process.RIP.Ticket;

namespace Beldevo.Brabetra.JTP.Screen.JDF
{
    /// <summary>
    /// 由工艺 JDF 生成 RIP 票据(RipDict)的各部分
    /// </summary>
    public static class TicketJDF
    {
        static readonly RipDictKey[] ProcessColors = { RipDictKey.Cyan, RipDictKey.Magenta, RipDictKey.Yellow, RipDictKey.Black };

        static XmlElement Find(XmlDocument doc, string xpath)
        {
            return (XmlElement)doc.DocumentElement.SelectSingleNode(xpath);
        }

        static string Attr(XmlElement e, string name, string defVal)
        {
            return e == null || !e.HasAttribute(name) ? defVal : e.GetAttribute(name);
        }

        static float[] Floats(string text)
        {
            return text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(o => float.Parse(o, CultureInfo.InvariantCulture)).ToArray();
        }

        public static bool PropBool(XmlElement e, string name)
        {
            return e != null && e.JDFBool(name);
        }

        /// <summary>元素的整数属性; 没有元素或属性时为 0</summary>
        public static int PropInt(XmlElement e, string name)
        {
            return e == null ? 0 : e.JDFInt(name, 0);
        }

        /// <summary>
        /// 设备: 分辨率(RenderingResolution, 缺省 72), 位深(ColorantDepth, 缺省 1), 颜色模式与分色次序
        /// (ColorantControl), 输出专色
        /// </summary>
        public static Hashtable DeviceDict(XmlDocument doc)
        {
            var render = Find(doc, ".//RenderingParams");
            var resolution = Find(doc, ".//RenderingParams/RenderingResolution");
            var colorant = Find(doc, ".//ColorantControl");
            RipColorMode mode;
            if (!Enum.TryParse(Attr(colorant, "ProcessColorModel", "DeviceCMYK"), out mode))
            {
                mode = RipColorMode.DeviceCMYK;
            }
            var order = doc.DocumentElement.SelectNodes(".//ColorantControl/ColorantOrder/SeparationSpec").Cast<XmlElement>()
                .Select(o => o.GetAttribute("SeparationName")).ToList();
            var device = new Hashtable();
            device[RipDictKey.HWResolution] = Floats(Attr(resolution, "Resolution", "72 72"));
            device[RipDictKey.BitsPerPixel] = render == null ? 1 : render.JDFInt("ColorantDepth", 1);
            device[RipDictKey.ProcessColorModel] = mode;
            device[RipDictKey.Colorant] = mode == RipColorMode.DeviceGray ? new[] { RipDictKey.Gray } : ProcessColors;
            device[RipDictKey.SeparationOrder] = order.Count > 0 ? order.Cast<object>().ToArray()
                : ((RipDictKey[])device[RipDictKey.Colorant]).Cast<object>().ToArray();
            device[RipDictKey.SpotSeparation] = 1;
            device[RipDictKey.SpotSeparationControlTable] = new Hashtable();
            return device;
        }

        /// <summary>
        /// RIP 主机的设置: 旋转与缩放(ImageSetterParams)
        /// </summary>
        public static Hashtable GetRipDict(XmlDocument doc)
        {
            var setter = Find(doc, ".//ImageSetterParams");
            var host = new Hashtable();
            host[RipDictKey.Rotation] = setter == null ? 0 : setter.JDFInt("FZ_Rotation", 0);
            host[RipDictKey.Scale] = new float[] { 1, 1 };
            return host;
        }

        /// <summary>
        /// 网屏: 所有分色的网点(ScreenSelector 中 Separation 为空者)
        /// </summary>
        public static Hashtable GetScreenDict(XmlDocument doc)
        {
            var screen = new Hashtable();
            var all = AllScreenInfo(doc).FirstOrDefault(o => o.Pane == string.Empty);
            screen[RipDictKey.Type] = all.Type ?? "custom";
            screen[RipDictKey.Frequency] = all.Frequency;
            screen[RipDictKey.Angle] = all.Angle;
            screen[RipDictKey.HalftoneLevels] = all.GrayLevel;
            return screen;
        }

        /// <summary>
        /// 方正(Beldevo)项: 页面颜色(叠印、笔画调整、品质、墨量限制)与渲染对象(光栅、颜色名、网点形状)
        /// </summary>
        public static void FillBeldevoDict(XmlDocument doc, IDictionary dict)
        {
            var render = Find(doc, ".//RenderingParams");
            var colorant = Find(doc, ".//ColorantControl");
            var screen = Find(doc, ".//ScreeningParams");
            var colors = new Hashtable();
            if (render != null && render.HasAttribute("FZ_OverPrintType"))
            {
                colors["OverPrintType"] = render.JDFInt("FZ_OverPrintType");
            }
            colors["StrokeAdjust"] = PropBool(render, "FZ_StrokeAdjust");
            colors["OverrideJobDefinedOverPrint"] = PropBool(render, "FZ_OverrideJobDefinedOverPrint");
            colors["OverrideJobStrokeAdjust"] = PropBool(render, "FZ_OverrideJobStrokeAdjust");
            colors["ShadingQuality"] = render == null ? 0 : render.JDFInt("FZ_ShadingQuality");
            colors["ImageQuality"] = render == null ? 0 : render.JDFInt("FZ_ImageQuality");
            colors[RipDictKey.InkLimit] = Floats(Attr(colorant, "FZ_InkLimit", "400"));
            dict[RipDictKey.PageColors] = colors;

            var raster = new Hashtable();
            raster[RipStrKey.OtherSpotsInJob] = PropBool(screen, "FZ_OutputOtherSpots") ? 1 : 0;
            var objects = new Hashtable();
            objects[RipDictKey.Raster] = raster;
            objects[RipDictKey.ColorantNames] = ProcessColors.Select(o => (object)o.ToString()).ToArray();
            objects[RipDictKey.DotShape] = Floats(Attr(screen, "FZ_DotShape", "0"));
            dict[RipDictKey.RenderObject] = objects;
        }

        /// <summary>
        /// 各分色的网点(ScreenSelector; SpotColorSelector 的专色), Separation 为空者适用于所有分色
        /// </summary>
        public static List<ScreenInfo> AllScreenInfo(XmlDocument doc)
        {
            var list = doc.DocumentElement.SelectNodes(".//ScreeningParams/ScreenSelector").Cast<XmlElement>()
                .Select(e => Screen(e, string.Empty)).ToList();
            list.AddRange(doc.DocumentElement.SelectNodes(".//ScreeningParams/SpotColorSelector").Cast<XmlElement>()
                .Select(e => Screen(e, "spot")));
            return list;
        }

        static ScreenInfo Screen(XmlElement e, string prefix)
        {
            return new ScreenInfo
            {
                Pane = e.GetAttribute(prefix.Length == 0 ? "Separation" : "spotSeparation"),
                Type = e.GetAttribute(prefix + "ScreeningFamily"),
                Angle = e.JDFFloat(prefix + "Angle"),
                Frequency = (int)e.JDFFloat(prefix + "Frequency"),
                GrayLevel = e.JDFInt(prefix + "FZ_GrayscaleLevel"),
                FMPointSize = e.JDFFloat(prefix + "FZ_FrequencyPointSize"),
                DotSizeHD = e.JDFFloat(prefix + "FZ_HighDensityDotSize"),
                DotSizeLD = e.JDFFloat(prefix + "FZ_LowDensityDotSize"),
            };
        }

        /// <summary>
        /// 版面的票据(/Sheet): 版面框, 其上各页的文件、页码(从 1 起)与变换
        /// </summary>
        public static Hashtable SheetDict(ISheetFace face)
        {
            var sheet = new Hashtable();
            sheet["BBox"] = face.BBox;
            sheet[RipDictKey.PageNumber] = 1;
            sheet["Pages"] = face.Pages.Select(p =>
            {
                var page = new Hashtable();
                page[RipDictKey.FileName] = p.PathName.ValidName();
                page[RipDictKey.PageNumber] = p.PageNo + 1;
                page[RipDictKey.CTM] = p.CTM;
                return (object)page;
            }).ToArray();
            return sheet;
        }
    }
}
