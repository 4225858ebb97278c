using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Collections;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFModify
{
    /// <summary>
    /// 修边/出血 JTP(类型 22): 逐个 PDF 文件按其预览图的内容框修去白边或加出血(060 的 IClip), 预览图随之裁切
    /// </summary>
    public class PDFModifyJTP : SimpleJTP
    {
        protected override void Init()
        {
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedPDFFile());
            Slave.Install(new PIProcInitial<PDFProc>());
            Slave.Install(new PIMsgReporter());
            Slave.Install(new PISimpleprocMsg());
            Slave.Install(new PIWorkItem());
            Slave.Install(new PIProcParam());
            FilterChain.InstallFilter<IWrapInputV, WrapConsumer>(Slave);
            FilterChain.InstallFilter<IWrapInputV, WrapProgress>(Slave);
        }

        protected override void RunOP(IOper iOper)
        {
            base.RunOP(iOper, Resource.Running_On, Resource.ProcessorName, Resource.Param_Error);
        }
    }

    /// <summary>
    /// 修边/出血的参数(JDF 的 MarginRealmParams, 毫米): FZ_Mode(Margin 修边, 否则出血), FZ_Margin 与 FZ_Bleed
    /// (上 下 左 右), FZ_Size(成品宽 高), FZ_StartPosEnable 与 FZ_StartPos(按开始位置定边距, 0-8), FZ_OddEven(单双页出血对调)
    /// </summary>
    [Serializable]
    public class PDFParam : BasePDFParam
    {
        public bool IsMargin { get; private set; }
        public bool IsCheckBox { get; private set; }
        public int StartPos { get; private set; }
        public bool IsOdd { get; private set; }
        public float[] MarginSize { get; set; }
        public float[] BleedSize { get; set; }
        public float[] SpecifySize { get; set; }

        public override void ParseParam()
        {
            var e = (XmlElement)Oper.Root.SelectSingleNode(".//MarginRealmParams");
            IsMargin = e.GetAttribute("FZ_Mode") == "Margin";
            IsCheckBox = e.JDFBool("FZ_StartPosEnable");
            StartPos = e.JDFInt("FZ_StartPos");
            IsOdd = e.JDFBool("FZ_OddEven");
            MarginSize = e.JDFFloatArray("FZ_Margin");
            BleedSize = e.JDFFloatArray("FZ_Bleed");
            SpecifySize = e.JDFFloatArray("FZ_Size");
        }

        public override PDFFile Dest()
        {
            string name = string.Join("_", NodeID, Path.ChangeExtension(SourceFileName, null));
            string folder = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID);
            string[] parts = name.Split('_');
            if (parts.Any(SimplizedFileName.IsPageNumber))
                name = string.Join("_", parts.Select(o => SimplizedFileName.IsPageNumber(o) ? "PDFModify_" + o : o).ToArray());
            else
                name += "_PDFModify";
            return PDFFile.Create(Path.Combine(folder, name + ".pdf"), Source.Pages);
        }
    }

    /// <summary>
    /// 一张预览图(_Pre.jpg): 其宽高与内容(非白色像素)的外框, 单位像素, y 向上
    /// </summary>
    public class DoImage
    {
        private readonly int _top, _bottom, _left, _right;

        public DoImage(string jpgFile)
        {
            using (var file = File.OpenRead(jpgFile))
            using (var image = new Bitmap(file))
            {
                Width = image.Width;
                Height = image.Height;
                _left = image.Width;
                _bottom = image.Height;
                for (int y = 0; y < image.Height; y++)
                    for (int x = 0; x < image.Width; x++)
                    {
                        if (image.GetPixel(x, y).GetBrightness() > 0.95f)
                            continue;
                        int up = image.Height - y;
                        _left = Math.Min(_left, x);
                        _right = Math.Max(_right, x + 1);
                        _bottom = Math.Min(_bottom, up - 1);
                        _top = Math.Max(_top, up);
                    }
            }
        }

        public float Width { get; private set; }

        public float Height { get; private set; }

        /// <summary>内容框; 没有内容时左大于右、下大于上</summary>
        public void GetCoreBox(out float top, out float bottom, out float left, out float right)
        {
            top = _top;
            bottom = _bottom;
            left = _left;
            right = _right;
        }
    }

    /// <summary>工作项的执行参数: 其 PDF 文件</summary>
    [Serializable]
    public class PIProcParam : IPlugin, IPluginInit
    {
        private class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get { return -8; }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                param.param = new PDFParam
                {
                    Oper = item.StepDict().Find<OperItem>(),
                    Source = item.FindOrigin<PDFFile>(),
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

    /// <summary>修边/出血的处理</summary>
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            return new PDFModifyProc(hold, ref item).Process();
        }
    }
}
