/*
 * Runs one work item through the host's filter. It builds a fresh context holding this SimpleHost,
 * then calls the filter's Init and Param steps, the processor and the filter's Finish step in that
 * order. Any exception from these steps goes to the filter's Broken step, and the item is then
 * completed as Broken.
 */
using System;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    public class Consumer : IConsumer
    {
        /*处理工单*/
        public void Consume(SimpleHost hold, IWorkItem item)
        {
            //准备加工器
            var filter = PluginHelper.RequestFilter<IFilter>(hold.Host); //获取过滤筛
            var ctx = new ContextDict(6); /*新的执行环境*/
            ctx[typeof(SimpleHost)] = hold;
            try
            {
                var procItem = default(SimpleProcItem);
                // Init and Param run before the processor lookup because the processor is read
                // from the context they fill. Param also fills procItem by reference, which is
                // then handed to Process.
                filter.Init(item, ctx);
                filter.Param(item, ctx, ref procItem);

                // The processor is looked up by the ISimpleProc type key. If no earlier step
                // stored one there, the failure ends up in the catch below, like any other error.
                var proc = (ISimpleProc)ctx[typeof(ISimpleProc)];
                filter.Finish(item, ctx, proc.Process(hold, ref procItem));

            }
            catch (Exception exp) { filter.Broken(item, ctx, exp); item.Complete(ItemStatus.Broken); }
            
        }
    }
}
