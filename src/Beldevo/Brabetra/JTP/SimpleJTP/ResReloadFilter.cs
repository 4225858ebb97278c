/*
 * Adds a filter to the processing chain that reloads the COM host resource instance whenever a
 * work item breaks. The filter is chained when the host raises Starting. It takes the resource
 * from the SimpleHost that Consumer stores in each execution context. PDFProductArgs is a plain
 * event payload carrying a product, its work item and the resulting status.
 */
using System;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Interop;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [Serializable]
    public class PIResReload : IPlugin, IPluginInit
    {
        public class ResReloadFilter : Filter
        {
            public override void Broken(IWorkItem item, ContextDict ctx, Exception exp)
            {
                // Find relies on Consumer having stored the SimpleHost in the context under its
                // own type before any filter step runs.
                IResInst res = ctx.Find<SimpleHost>().ResComHost;
                res.Reload();
            } 
        }
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new ResReloadFilter());
            };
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
    [Serializable]
    public class PDFProductArgs : EventArgs
    {
        IDocItem _product;
        IWorkItem _work;
        ItemStatus _result;
        

        public IDocItem Product { get { return _product; } set { _product = value; } }
        public IWorkItem Work { get { return _work; } set { _work = value; } }
        public ItemStatus Result { get { return _result; } set { _result = value; } }

    }
}
