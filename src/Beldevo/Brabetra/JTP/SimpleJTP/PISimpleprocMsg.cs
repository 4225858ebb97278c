/*
 * Plugin that chains a MsgFilter at host start-up. During the parameter step the filter copies the
 * IProcCB found in the context into the simple-process parameter. When the context has none, it
 * creates a FakeProcCB, whose Progress and ReportMsg do nothing, and stores it in the context
 * first.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [Serializable]
    public class PISimpleprocMsg : IPlugin, IPluginInit
    {
        #region Define class

        /// <summary>
        /// Null-object callback: it keeps whatever Next and Oper are assigned but ignores progress
        /// and messages.
        /// </summary>
        public class FakeProcCB : IProcCB
        {
            #region IProcCB 成员

            IProcCB next;

            OperItem operItem;

            public IProcCB Next
            {
                get { return next; }
                set { next = value; }
            }

            public OperItem Oper
            {
                get { return operItem; }
                set { operItem = value; }
            }

            public void Progress(float val)
            {
            }

            public void ReportMsg(string msg, MessageType type)
            {
            }
            #endregion
        }



        class MsgFilter : Filter
        {
            public override int Ordinal
            {
                // Returns -8, lower than the base Filter's 0 and equal to the WorkItemFilter's
                // value.
                get { return -8; }
            }
            public override void Param(IWorkItem item, ContextDict ctx, ref SimpleProcItem param)
            {
                IProcCB cb = (IProcCB)ctx[typeof(IProcCB)];
                if (cb == null)
                {
                    cb = new FakeProcCB();
                    // Storing the substitute in ctx means any filter that reads
                    // ctx[typeof(IProcCB)] after this Param has run gets the same non-null object.
                    ctx[typeof(IProcCB)] = cb;//表示程序中没有这个类型
                }
                // The parameter carries the callback before it is passed on, so later filters see
                // param.cb set.
                param.cb = cb;
                base.Param(item, ctx, ref param);
            }
        }
        #endregion

        #region IPlugin 成员



        public void Initiate(IProcessHost host)
        {
            host.Starting += delegate(Object o, EventArgs a)
            {                
                FilterChain.Chain<IFilter>(PluginHelper.Filters(host), new MsgFilter());
            };
        }

        public void Shutdown(IProcessHost host)
        {
            
        }

        #endregion

        #region IPlugin 成员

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
