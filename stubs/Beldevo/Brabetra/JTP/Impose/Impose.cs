// Stand-in for the maker's imposition (SimpleJTP.Impose: ImposeJTP, the JTP of types 9/69, and
// BookletImpose, which 017's BookletImposeCom wraps), which stands nowhere here. ImposeJTP lays the pages
// of its process JDF (in_Page) in order on sheets of its template's size (the first page of the first PDF
// of FZ_TemplateList), as many side by side as fit, and writes them as the JDF's out_Layout (Signature /
// Sheet / Surface / ContentObject), which 003's IReadImposeOutput reads back into Surface rows.
// BookletImpose lays a JDF's pages in booklet order (sheet by sheet, front and back, two pages a side) on
// the paper size given, writes the layout into the JDF and the sheets as <jobPath>\<node>_Booklet.pdf.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.PDF;
using Beldevo.Workflow.Process;
using PdfSharp.Pdf.IO;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Impose
{
    /// <summary>拼版 JTP: 一个工艺一个工作项, 其页面依次拼在模板大小的版面上</summary>
    public class ImposeJTP : SimpleJTP
    {
        protected override void Init()
        {
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedDoubleBurn());
            Slave.Install(new PIImpose());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void RunOP(IOper iOper)
        {
            base.RunOP(iOper, Resource.Running_On, Resource.Impose, Resource.Param_Error);
        }
    }

    /// <summary>拼版的处理及其参数(工艺本身)</summary>
    [Serializable]
    public class PIImpose : IPlugin, IPluginInit
    {
        private class ImposeFilter : InitFilter
        {
            public override void Init(IWorkItem item, ContextDict ctx)
            {
                ctx[typeof(ISimpleProc)] = new ImposeProc();
                base.Init(item, ctx);
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                param.param = item.StepDict().Find<OperItem>();
                base.Param(item, ctx, ref param);
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(PluginHelper.Filters(host), new ImposeFilter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }

    /// <summary>拼版: 版面写进工艺 JDF(out_Layout), 服务器由之读回版面</summary>
    public class ImposeProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            var oper = (OperItem)item.param;
            var template = (XmlElement)oper.Root.SelectSingleNode(".//FZ_TemplateList/FileSpec");
            float[] size;
            using (var doc = PdfReader.Open(template.GetAttribute("FileName"), PdfDocumentOpenMode.Import))
                size = new[] { (float)doc.Pages[0].Width.Point, (float)doc.Pages[0].Height.Point };
            var pages = Imposition.Pages(oper.Jdf);
            if (pages.Count == 0)
            {
                item.cb.ReportMsg(Resource.Impose_NoPage, MessageType.Error);
                return 1;
            }
            int across = Math.Max(1, (int)(size[0] / pages.Max(o => o.Width)));
            var surfaces = Enumerable.Range(0, (pages.Count + across - 1) / across)
                .Select(s => Enumerable.Range(s * across, Math.Min(across, pages.Count - s * across)).ToArray()).ToList();
            Imposition.WriteLayout(oper.Jdf, size, surfaces.Select((o, i) => Tuple.Create(i + 1, "Front", o)), pages);
            oper.Jdf.Save(oper.JDFile);
            item.cb.ReportMsg(string.Format(Resource.Impose_Suc, surfaces.Count), MessageType.Info);
            return 0;
        }
    }

    /// <summary>
    /// 骑马订拼版: 页面按骑马订的次序(每张纸正反两面, 每面两页)拼在给定的纸张上
    /// </summary>
    public class BookletImpose
    {
        private string _machine;

        public bool Initial(string machineName)
        {
            _machine = machineName;
            return true;
        }

        /// <summary>0; 1 where the JDF has no pages (no sheet written)</summary>
        public int Run(string jdfPath, string jobPath, string templatePath, int jobID, int nodeID, int nodeRowID, float paperWidth, float paperHeight)
        {
            var jdf = new XmlDocument();
            jdf.Load(jdfPath);
            var pages = Imposition.Pages(jdf);
            if (pages.Count == 0)
                return 1;
            int count = (pages.Count + 3) / 4 * 4;
            Func<int, int> page = n => n < pages.Count ? n : -1;
            var surfaces = new List<Tuple<int, string, int[]>>();
            for (int s = 0; s < count / 4; s++)
            {
                surfaces.Add(Tuple.Create(s + 1, "Front", new[] { page(count - 1 - 2 * s), page(2 * s) }));
                surfaces.Add(Tuple.Create(s + 1, "Back", new[] { page(2 * s + 1), page(count - 2 - 2 * s) }));
            }
            float[] size = { paperWidth, paperHeight };
            Imposition.WriteLayout(jdf, size, surfaces, pages);
            jdf.Save(jdfPath);
            var merging = new PDFMergingClass();
            merging.Create(Path.Combine(jobPath, nodeID + "_Booklet.pdf"));
            foreach (var surface in surfaces)
            {
                IMergedSheet sheet = merging.CreateSheet(new[] { 0, 0, paperWidth, paperHeight });
                for (int i = 0; i < surface.Item3.Length; i++)
                    if (surface.Item3[i] >= 0)
                        sheet.Place(pages[surface.Item3[i]].File, pages[surface.Item3[i]].PageNo, null, Imposition.Cell(i, pages[surface.Item3[i]]), 0);
                sheet.FinishSheet();
            }
            merging.Close();
            return 0;
        }
    }

    /// <summary>The pages of a JDF and the layout of surfaces of them.</summary>
    internal static class Imposition
    {
        public class Page
        {
            public int Ord;
            public string File;
            public int PageNo;
            public float Width, Height;
        }

        /// <summary>the pages of in_Page: a LayoutElement's FZ_PageNo, else all pages of its file</summary>
        public static List<Page> Pages(XmlDocument jdf)
        {
            var pages = new List<Page>();
            foreach (XmlElement e in jdf.SelectNodes(".//RunList[@ID='in_Page']//LayoutElement"))
            {
                string file = ((XmlElement)e.SelectSingleNode("FileSpec")).GetAttribute("FileName");
                if (file.Length == 0)
                    continue;
                using (var doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                {
                    int from = e.HasAttribute("FZ_PageNo") ? e.JDFInt("FZ_PageNo", 1) : 1;
                    int to = e.HasAttribute("FZ_PageNo") ? from : doc.PageCount;
                    for (int n = from; n <= to; n++)
                        pages.Add(new Page { Ord = pages.Count, File = file, PageNo = n, Width = (float)doc.Pages[n - 1].Width.Point, Height = (float)doc.Pages[n - 1].Height.Point });
                }
            }
            return pages;
        }

        /// <summary>the CTM of the page in cell i of a row</summary>
        public static float[] Cell(int i, Page page)
        {
            return new[] { 1f, 0, 0, 1, i * page.Width, 0 };
        }

        /// <summary>out_Layout: a Signature1, a Sheet per surface's sheet, the surfaces (sheet, side, pages of the row)</summary>
        public static void WriteLayout(XmlDocument jdf, float[] size, IEnumerable<Tuple<int, string, int[]>> surfaces, List<Page> pages)
        {
            var layout = (XmlElement)jdf.SelectSingleNode(".//Layout[@ID='out_Layout']");
            if (layout == null)
            {
                layout = (XmlElement)jdf.SelectSingleNode("/JDF/ResourcePool").AppendChild(jdf.CreateElement("Layout"));
                layout.SetAttribute("ID", "out_Layout");
                var link = (XmlElement)jdf.SelectSingleNode("/JDF/JDF/ResourceLinkPool").AppendChild(jdf.CreateElement("LayoutLink"));
                link.SetAttribute("rRef", "out_Layout");
                link.SetAttribute("Usage", "output");
            }
            layout.SetAttribute("Status", "available");
            var signature = (XmlElement)layout.AppendChild(jdf.CreateElement("Signature"));
            signature.SetAttribute("Name", "Signature1");
            foreach (var surface in surfaces)
            {
                string sheetName = "Sheet" + surface.Item1;
                var sheet = (XmlElement)signature.SelectSingleNode("Sheet[@Name='" + sheetName + "']");
                if (sheet == null)
                {
                    sheet = (XmlElement)signature.AppendChild(jdf.CreateElement("Sheet"));
                    sheet.SetAttribute("Name", sheetName);
                }
                var face = (XmlElement)sheet.AppendChild(jdf.CreateElement("Surface"));
                face.SetAttribute("Side", surface.Item2);
                face.SetAttribute("SurfaceContentsBox", Floats(new[] { 0, 0, size[0], size[1] }));
                for (int i = 0; i < surface.Item3.Length; i++)
                {
                    if (surface.Item3[i] < 0)
                        continue;
                    Page page = pages[surface.Item3[i]];
                    float[] ctm = Cell(i, page);
                    var content = (XmlElement)face.AppendChild(jdf.CreateElement("ContentObject"));
                    content.SetAttribute("Ord", page.Ord.ToString());
                    content.SetAttribute("CTM", Floats(ctm));
                    content.SetAttribute("ClipBox", Floats(new[] { ctm[4], ctm[5], ctm[4] + page.Width, ctm[5] + page.Height }));
                }
            }
        }

        private static string Floats(float[] values)
        {
            return string.Join(" ", values.Select(o => o.ToString(CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
