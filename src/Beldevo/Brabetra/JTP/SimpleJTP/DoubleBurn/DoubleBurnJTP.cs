using System;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Collections;
using Beldevo.PDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.DoubleBurn
{
    /// <summary>
    /// 双联输出 JTP(类型 20): 一个工艺(065 提交的一对页面)的各页叠印(双联)在一页上, 输出 NodeID_OutputName.pdf
    /// (DoubleBurnParams 的 OutputName), 由 028 的 WriteDoubelBurnPDF 写为页面
    /// </summary>
    public class DoubleBurnJTP : SimpleJTP
    {
        protected override void Init()
        {
            Slave = ProcessingExAct.Activate();
            Processing.ResourceBasedV(Slave);
            Slave.Install(new FailSafe());
            Slave.Install(new ProcessingEntry());
            Slave.Install(new PIDividedDoubleBurn());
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
            base.RunOP(iOper, Resource.Running_On, Resource.DoubleBurn, Resource.Param_Error);
        }
    }

    /// <summary>双联输出的参数: 工艺 JDF 输入的页面(in_Page, 按次序), 输出名</summary>
    [Serializable]
    public class PDFParam : BasePDFParam
    {
        public Tuple<string, int>[] Pages { get; private set; }

        public override void ParseParam()
        {
            Pages = Oper.Jdf.SelectNodes(".//RunList[@ID='in_Page']//LayoutElement").Cast<XmlElement>()
                .Select(o => Tuple.Create(((XmlElement)o.SelectSingleNode("FileSpec")).GetAttribute("FileName"), o.JDFInt("FZ_PageNo", 1))).ToArray();
        }

        public override PDFFile Dest()
        {
            var burn = (XmlElement)Oper.Root.SelectSingleNode(".//DoubleBurnParams");
            string name = string.Join("_", NodeID, Path.ChangeExtension(burn.GetAttribute("OutputName"), null)) + ".pdf";
            return PDFFile.Create(Path.Combine(ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID), name), new int[0]);
        }
    }

    /// <summary>双联: 各页依次放在第一页大小的一页上</summary>
    public class DoubleBurnProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        public DoubleBurnProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            param = (PDFParam)item.param;
            param.ParseParam();
        }

        public int Process()
        {
            var pages = ((PDFParam)param).Pages;
            if (pages.Length == 0 || !pages.All(o => CheckFileExist(o.Item1)))
                return ErrorReturn;
            try
            {
                Load(LoadDllType.MergeDll);
                var box = new _t_rect_pdf();
                PageInfo.Open(pages[0].Item1);
                try
                {
                    ((IPageInfoObj2)PageInfo.GetPageInfo(pages[0].Item2)).GetCropBox(ref box);
                }
                finally
                {
                    PageInfo.Close();
                }
                float[] bbox = { box.llx, box.lly, box.urx, box.ury };
                PDFMerge.Create(param.DestPathName);
                IMergedSheet sheet = PDFMerge.CreateSheet(bbox);
                foreach (var page in pages)
                    sheet.Place(page.Item1, page.Item2, bbox, new float[] { 1, 0, 0, 1, 0, 0 }, 0);
                sheet.FinishSheet();
                PDFMerge.Close();
                ReportMsg(string.Format(Resource.DoubleBurn_Suc, param.DestPathName), MessageType.Info);
            }
            catch (Exception)
            {
                ReportMsg(string.Format(Resource.File_NotPDF, pages[0].Item1), MessageType.Error);
                return ErrorReturn;
            }
            return FinishPDFFile(param.Destination) ? NoErrorReturn : ErrorReturn;
        }
    }

    /// <summary>工作项的执行参数</summary>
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

    /// <summary>双联的处理</summary>
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            return new DoubleBurnProc(hold, ref item).Process();
        }
    }
}
