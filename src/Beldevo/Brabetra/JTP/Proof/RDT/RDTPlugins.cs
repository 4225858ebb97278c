using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Color;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    /// <summary>
    /// 按 JDF 的 TIFF 列表(in_Page 的各 FileSpec, 以 JobNo 分页: ParseTIFList)切分工艺, 一页一项; 各页的
    /// 分色由 RDT 资源处理(IRDTProc)
    /// </summary>
    [Serializable]
    public class PIDivideTIFList : IPlugin, IPluginInit
    {
        class JDF2TiffList : IDivideOper<IDocItem>
        {
            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                return new ParseTIFList().Parse(oper).Where(o => o.Colors.Length > 0)
                    .Select(o => (IDocItem)ProductItemAct.Activate((IDocData)o)).ToList();
            }
        }

        class HoldProc : IRDTProc
        {
            public int Process(IWorkItem item, RDTHold hold, ref RDTItem param)
            {
                return hold.RDT.Process(ref param);
            }
        }

        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get { return -40; }
            }

            public override void Init(IWorkItem item, ContextDict ctx)
            {
                ctx[typeof(IRDTProc)] = new HoldProc();
                base.Init(item, ctx);
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                PluginHelper.Feature(PluginHelper.Filters(host), (IDivideOper<IDocItem>)new JDF2TiffList());
                FilterChain.Chain<IRDTFilter>(host.Filters(), new Filter());
            };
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

    /// <summary>
    /// RDT 的失败报告给工艺
    /// </summary>
    [Serializable]
    public class PIReportMsg : IPlugin, IPluginInit
    {
        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get { return -31; }
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                if (result != 0)
                    item.StepDict().Find<OperItem>().Report("RDT", string.Format("{0}: RDT {1}", item.Caption, result), 2);
                base.Finish(item, ctx, result);
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                item.StepDict().Find<OperItem>().Report("RDT", string.Format("{0}: {1}", item.Caption, exp.Message), 2);
                base.Broken(item, ctx, exp);
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain<IRDTFilter>(host.Filters(), new Filter());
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
}

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    using System;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Process.ProofColor;

    /// <summary>
    /// 色彩数据文件处理的失败报告给工艺
    /// </summary>
    [Serializable]
    public class PIReportMsg : IPlugin, IPluginInit
    {
        class Filter : ProofColorFilter
        {
            public override int Ordinal
            {
                get { return -31; }
            }

            public override void Finish(IWorkItem item, ContextDict ctx, int result)
            {
                if (result != 0)
                    item.StepDict().Find<OperItem>().Report("Proof", string.Format("{0}: ProofColor {1}", item.Caption, result), 2);
                base.Finish(item, ctx, result);
            }

            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                item.StepDict().Find<OperItem>().Report("Proof", string.Format("{0}: {1}", item.Caption, exp.Message), 2);
                base.Broken(item, ctx, exp);
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) => FilterChain.Chain<IProofColorFilter>(host.Filters(), new Filter());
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
}
