using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Screen.Plugin
{
    /// <summary>
    /// 按 JDF 切分工艺为版面(一页一面: in_Page 的各页); 各版面加网的产品(RipProductArgs)交给工艺
    /// </summary>
    [Serializable]
    public class PIDivideOperJDF : IPlugin, IPluginInit
    {
        [NonSerialized]
        EventHandler<RipProductArgs> _productCall;

        internal class JDF2FaceList : IDivideOper<IDocItem>
        {
            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                var pages = oper.Root.SelectNodes(".//RunList[@ID='in_Page']//LayoutElement").Cast<XmlElement>()
                    .Select(e => Page(e, null)).ToList();
                return pages.Select(p => (IDocItem)ProductItemAct.Activate(Face(oper, string.Format("{0}_p{1:D4}",
                    Path.GetFileNameWithoutExtension(p.PathName), p.PageNo + 1), p.BBox, p)));
            }
        }

        /// <summary>
        /// in_Page 的一页(LayoutElement): 文件、页码(从 0 起)、页框; 放置(ContentObject)给出变换与裁切
        /// </summary>
        public static SheetPage Page(XmlElement layout, XmlElement content)
        {
            var page = new SheetPage
            {
                IsDoc = true,
                PathName = ((XmlElement)layout.SelectSingleNode("FileSpec")).GetAttribute("FileName"),
                PageNo = layout.JDFInt("FZ_PageNo", 1) - 1,
                BBox = layout.JDFFloatArray("ClipPath"),
                SepList = layout.SelectNodes("SeparationSpec").Cast<XmlElement>().Select(e => e.GetAttribute("SeparationName")).ToArray(),
            };
            page.CTM = content == null ? new float[] { 1, 0, 0, 1, 0, 0 } : content.JDFFloatArray("CTM");
            page.ClipBox = content == null ? page.BBox : content.JDFFloatArray("ClipBox");
            return page;
        }

        /// <summary>
        /// 版面及其专色(IJobRes 的专色表)
        /// </summary>
        public static SheetFace Face(OperItem oper, string name, float[] bbox, params SheetPage[] pages)
        {
            var spots = oper.JobRes.get_spotList(string.Join("|", pages.Select(p => p.PathName).Distinct().ToArray()));
            return new SheetFace { FaceName = name, SideName = "Front", BBox = bbox, Pages = pages, SpotList = spots.GetSpots() };
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => PluginHelper.Feature(PluginHelper.Filters(host), (IDivideOper<IDocItem>)new JDF2FaceList());
            _productCall = (o, a) =>
            {
                if (a.Result == ItemStatus.Succeed && a.Work is IDividedWorkItem && ((IDividedWorkItem)a.Work).DivideIndex is int)
                    host.Signal.Raise(new Product121Args { Product = a.Product, Work = a.Work });
            };
            host.Signal.Connect(_productCall);
        }

        public void Shutdown(IProcessHost host)
        {
            host.Signal.Disconnect(_productCall);
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }

    /// <summary>
    /// 放版: 按页切分(PIDivideOperJDF)的 JDF 有版式(Layout 的 Surface)时按版式切分, 一个 Surface 一个版面,
    /// 其 ContentObject 按 Ord 放置 in_Page 的页; 其它切分(打印的 PIDivideOperSimple)自己放版; 安装工艺的
    /// 切分(DivideOper121)
    /// </summary>
    [Serializable]
    public class PIDivideLayout : IPlugin, IPluginInit
    {
        class Layout2FaceList : IDivideOper<IDocItem>
        {
            public IDivideOper<IDocItem> Next;

            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                var surfaces = oper.Root.SelectNodes(".//Layout//Surface").Cast<XmlElement>().ToList();
                if (surfaces.Count == 0 || !(Next is PIDivideOperJDF.JDF2FaceList))
                    return Next.Divide(item, oper);
                var layouts = oper.Root.SelectNodes(".//RunList[@ID='in_Page']//LayoutElement").Cast<XmlElement>().ToList();
                return surfaces.Select(s =>
                {
                    var pages = s.SelectNodes("ContentObject").Cast<XmlElement>()
                        .Select(c => PIDivideOperJDF.Page(layouts[c.JDFInt("Ord")], c)).ToArray();
                    var face = PIDivideOperJDF.Face(oper, s.GetAttribute("Name"), s.JDFFloatArray("SurfaceContentsBox"), pages);
                    face.SideName = s.GetAttribute("Side");
                    return (IDocItem)ProductItemAct.Activate(face);
                }).ToList();
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = PluginHelper.Filters(host);
                var next = PluginHelper.Find<IDivideOper<IDocItem>>(filters);
                PluginHelper.Remove<IDivideOper<IDocItem>>(filters);
                PluginHelper.Feature(filters, (IDivideOper<IDocItem>)new Layout2FaceList { Next = next });
            };
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Install(new DivideOper121<IDocItem>(WrapOrder.DivLayout));
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }

    /// <summary>
    /// 预分色的版面按分色切开: 每个分色一个版面(该分色所在的页)
    /// </summary>
    [Serializable]
    public class DividePresep : WrapDivideV
    {
        public override int Ordinal
        {
            get { return WrapOrder.DivPresep; }
        }

        protected override IDividedInput Divide(IWorkItem item)
        {
            ISheetFace face;
            if (!item.DocItemData(out face) || !face.IsSep() || face.Pages.Length != 1)
                return null;
            var page = face.Pages[0];
            var works = page.SepList.Select(sep =>
            {
                var one = new SheetPage
                {
                    IsDoc = true, PathName = page.PathName, PageNo = page.SepPageNo(sep), BBox = page.BBox,
                    ClipBox = page.ClipBox, CTM = page.CTM, SepList = new string[0],
                };
                var sepFace = new SheetFace
                {
                    FaceName = string.Format("{0}_{1}", face.FaceName, sep), SideName = face.SideName, BBox = face.BBox,
                    Pages = new[] { one }, SpotList = face.SpotList,
                };
                return (IDividedWorkItem)DividedWorkV.Activate(item, sep, ProductItemAct.Activate(sepFace));
            }).ToArray();
            return new DividedInputListV(item, works);
        }
    }
}
