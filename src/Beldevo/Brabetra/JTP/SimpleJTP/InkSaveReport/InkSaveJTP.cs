using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport
{
    /// <summary>
    /// 节墨报告 JTP: 每页点文件(in_Dot)不节墨重新 RIP, 比较节墨前后的墨量, 写入 InkSaveReport 表
    /// </summary>
    public class InkSaveJTP : SimpleJTP
    {
        /// <summary>加密狗号, 给 RIP 的 Load</summary>
        public static uint Dongle;

        protected override void Init()
        {
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedDot());
            Slave.Install(new PIProcInitial<PDFProc>());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            Slave.Install(new PIProcParam());
            Slave.Install(new PITimeInfo());
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void AddSlave(string host)
        {
            Dongle = DongleID;
            base.AddSlave(host);
        }

        protected override void RunOP(IOper iOper)
        {
            base.RunOP(iOper, Resource.Running_On, Resource.RIP, Resource.Param_Error);
        }
    }

    /// <summary>
    /// 一页的点文件(工艺 JDF 的 in_Dot 中同一 JobNo 的 FileSpec): 所在目录的作业文件名(点文件名去掉 _颜色),
    /// 各颜色及其资源号, 点阵大小、分辨率与页面大小(ClipPath, 点)
    /// </summary>
    [Serializable]
    public class InkSaveDot : PdlFile
    {
        public InkSaveDot(IList<XmlElement> specs)
            : base(specs[0].GetAttribute("FileName"))
        {
            var first = specs[0];
            ColorSeparation = string.Join("|", specs.Select(o => o.GetAttribute("SeparationName")).ToArray());
            ColorMap = specs.ToDictionary(o => o.GetAttribute("SeparationName"), o => o.GetAttribute("ResID"));
            string stem = Path.GetFileNameWithoutExtension(FileName);
            string suffix = "_" + first.GetAttribute("SeparationName");
            SourceFile = stem.EndsWith(suffix) ? stem.Substring(0, stem.Length - suffix.Length) : stem;
            PageNum = first.JDFInt("JobNo") + 1;
            TiffWidth = first.JDFInt("Width");
            TiffHeight = first.JDFInt("Height");
            BBox = first.GetAttribute("ClipPath");
            float width;
            float.TryParse(BBox.Split(' ')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out width);
            Resolution = width > 0 ? (int)Math.Round(TiffWidth * 72 / width) : 72;
            srcJobName = first.GetAttribute("srcJobName");
            SrcResID = first.GetAttribute("SrcResID");
        }

        public string FullFileName
        {
            get { return PathName; }
        }

        public string ColorSeparation { get; private set; }
        public Dictionary<string, string> ColorMap { get; private set; }
        public string SourceFile { get; private set; }
        public int PageNum { get; private set; }
        public int TiffWidth { get; private set; }
        public int TiffHeight { get; private set; }
        public int Resolution { get; private set; }
        public string BBox { get; private set; }
        public string srcJobName { get; private set; }
        public string SrcResID { get; private set; }
    }

    /// <summary>节墨报告的执行参数: 一页的点文件</summary>
    [Serializable]
    public class InkSaveParam : BaseParam<InkSaveDot>
    {
        public override void ParseParam()
        {
        }

        /// <summary>结果写入数据库, 没有输出文件</summary>
        public override InkSaveDot Dest()
        {
            return Source;
        }

        public override string SourcePathName
        {
            get { return Source.PathName; }
        }

        public override string SourceFileName
        {
            get { return Source.FileName; }
        }

        public override string DestPathName
        {
            get { return Source.PathName; }
        }

        public override string DestFileName
        {
            get { return Source.FileName; }
        }
    }

    /// <summary>节墨报告的简单过程基类: 执行参数 param 是一页的点文件</summary>
    public abstract class SimpleProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        protected new InkSaveParam param;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
        }
    }

    /// <summary>一页的节墨报告: 节墨与不节墨的 CMYK 墨量</summary>
    public class InkSaveinfo
    {
        public string filename;
        public string ResName;
        public string ResID;
        public string SrcResID;
        public string op_time;
        public float ink_C, ink_M, ink_Y, ink_K;
        public float noink_C, noink_M, noink_Y, noink_K;
    }

    public partial class InkSaveProc
    {
        private string _srcfilename;
        private string _desfilename;
        private string _jobfile;
        private string _machinename;
        private string _ticketfile;
        private string[] _colorcomit;
        private Dictionary<string, string> _dicmap;
        private Beldevo.Workflow.Resource.RIP.CMSModule _cms;
        private Beldevo.RIP.IRipFace m_ripcom;

        public InkSaveProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            param = (InkSaveParam)item.param;
            _srcfilename = param.Source.SourceFile;
        }

        /// <summary>点阵文件(TIFF)的墨量, 0 到 1; 不能读取时 -1</summary>
        private float CalTiffData(string path)
        {
            return loadInkData(path, Path.GetFileNameWithoutExtension(path));
        }

        private partial class Reporter
        {
            /// <summary>RIP 的消息(参数, 消息码)</summary>
            public Action<string, uint> Report;
        }
    }

    /// <summary>
    /// 节墨报告的产物: 一页点文件的来源(其点文件页 SrcResID, 没有时其第一个点文件)的资源号, 由 028 的
    /// FlowSurface(输出报表)流向下游
    /// </summary>
    [Serializable]
    public class ResIDItem : IDocItem
    {
        private readonly int _id;

        public ResIDItem(int id)
        {
            _id = id;
        }

        public Type ItemType
        {
            get { return typeof(int); }
        }

        public object ItemData
        {
            get { return _id; }
        }

        public IDocItem Product
        {
            get { return this; }
        }

        public IProperties Tags
        {
            get { return null; }
        }

        public bool Invalid
        {
            get { return false; }
        }

        public bool Outdated
        {
            get { return false; }
        }

        public void Destroy()
        {
        }

        public IDocItem Latest()
        {
            return this;
        }
    }

    /// <summary>工作项的执行参数: 其一页的点文件; 处理结束时交出其产物(ResIDItem)</summary>
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit
    {
        private class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                var dot = item.FindOrigin<InkSaveDot>();
                int id;
                if (!int.TryParse(dot.SrcResID, out id))
                    id = int.Parse(dot.ColorMap.Values.First());
                ctx.Find<SimpleHost>().Host.Signal.Raise(new Product121Args { Product = new ResIDItem(id), Work = item });
                base.Finish(item, ctx, result);
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                param.param = new InkSaveParam
                {
                    Oper = item.StepDict().Find<OperItem>(),
                    Source = item.FindOrigin<InkSaveDot>(),
                    DividedIndex = (int)((IDividedWorkItem)item).DivideIndex,
                };
                base.Param(item, ctx, ref param);
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain(PluginHelper.Filters(host), new ParamFilter());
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

    /// <summary>按工艺 JDF 的 in_Dot 把工艺拆为页, 一页(同一 JobNo 的点文件)一个工作项</summary>
    [Serializable]
    public class PIDividedDot : IPlugin, IPluginInit
    {
        private class JDF2DotList : IDivideOper<IDocItem>
        {
            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                return oper.Jdf.SelectNodes(".//RunList[@ID='in_Dot']//FileSpec").Cast<XmlElement>()
                    .GroupBy(o => o.GetAttribute("JobNo"))
                    .Select(o => (IDocItem)new InkSaveDot(o.ToList())).ToList();
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => PluginHelper.Feature(PluginHelper.Filters(host), (IDivideOper<IDocItem>)new JDF2DotList());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Install(new DivideOper121<IDocItem>(0));
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }

    /// <summary>节墨报告的处理</summary>
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            return new InkSaveProc(hold, ref item).Process();
        }
    }
}
