using System;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    /// <summary>工作项的执行参数: 文件、节墨票据、回调</summary>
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
                ContextDict step = item.StepDict();
                var p = new PDFInkParam
                {
                    Oper = step.Find<OperItem>(),
                    Source = item.FindOrigin<PDFFile>(),
                    DividedIndex = (int)((IDividedWorkItem)item).DivideIndex,
                };
                p.SetProcCB(param.cb);
                p.SetTicket((string)step[typeof(PDFInkTicketBuilder)]);
                p.ParseParam();
                param.param = p;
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

    /// <summary>由工艺 JDF 的 PDFInkParams 生成节墨票据(PDFInkTicketBuilder), 放入工艺参数</summary>
    [Serializable]
    public class WrapTicket : WrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
                return false;
            item.StepParam().Add(typeof(PDFInkTicketBuilder), PDFInkTicketBuilder.BuildTicketFromXML(((OperItem)item.Origin).Jdf));
            return false;
        }
    }

    /// <summary>PDF 油墨的处理</summary>
    public class PDFProc : ISimpleProc
    {
        public int Process(SimpleHost hold, ref SimpleProcItem item)
        {
            return new PDFInkProc(hold, ref item).Process();
        }
    }
}
