/*
 * Plugin that adds a parameter filter to the filter chain once the process host starts. The filter
 * takes the default async abort object from the trap COM interface of the current host's resource
 * and sets it on the item's PDF parameters.
 */
using System;
using Beldevo.Brabetra.JTP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource.Trap;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    [Serializable]
    public class PIDefaultAsyncAbort : IPlugin,IPluginInit
    {
        private class ParamFilter : Filter
        {
            public override int Ordinal
            {
                get
                {
                    return -7;
                }
            }
            /// <summary>
            /// Assumes the context holds a SimpleHost whose resource implements IResInstTrap, and
            /// that param.param is a PDFParam; otherwise the casts throw. Base Param runs only
            /// after the abort is set.
            /// </summary>
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                var host = ctx.Find<SimpleHost>();
                var face = ((IResInstTrap)host.ResComHost).COM_TrapFace;
                var para = (PDFParam)param.param;
                para.SetAbort(face.DefaultAsyncAbort(), item);
                base.Param(item, ctx, ref param);
            }

        }
        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            host.Starting += (sender, args) =>
            {
                FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new ParamFilter());
            };
        }

        #endregion
        #region IPlugin 成员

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
        #endregion
    }
}
