/*
 * Warns during RIP when a sheet's JDF has no proof line. On install the plugin registers itself.
 * When the process host starts, it appends a Filter to the host's filter chain. That filter
 * appends a Participant to each RIP's participant chain, and the participant checks the
 * operation's JDF before the RIP parameters are passed on.
 */
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using System;

namespace Beldevo.Brabetra.JTP.Print.RIP
{
    [Serializable]
    public class PICheckProofLine : IPlugin, IPluginInit
    {
        #region IPlugin 成员
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                var filters = host.Filters();
                FilterChain.Chain(filters, new Filter());
            };
        }
        public void Shutdown(IProcessHost host)
        {

        }
        #endregion
        #region IPluginInit 成员
        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }
        public void Uninstall(IPlugSite site)
        {

        }
        #endregion
        #region CheckRIP

        private class Participant : RipParticipant
        {
            public override int Ordinal
            {
                get { return 13; }
            }
            public override void RipParam(ContextDict context, ref Beldevo.RIP.RipItem item)
            {
                var ripInfo = context.Find<Screen.Plugin.IRipWorkInfo>();
                // The check only reports: it logs the message under "print" with level 1.
                // base.RipParam still runs afterwards, so ripping goes ahead either way.
                if(!Brabetra.JTP.Print.JDF.PrintJDF.CheckLineExistInSheet(ripInfo.Oper.Jdf))
                {
                    var message = string.Format(Resource.NoProofLineOut, ripInfo.Sheet.FaceName);
                    ripInfo.Oper.Report("print", message, 1);
                }
                base.RipParam(context, ref item);
            }
        }
        #endregion
        #region RIPFilter
        private class Filter : RipFilter
        {
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                return FilterChain.Chain(base.Init(rip, item, context), new Participant());
            }
        }
        #endregion
    }
}
