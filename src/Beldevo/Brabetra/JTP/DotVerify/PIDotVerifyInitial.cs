/*
 * Adds a RIP filter that, for each divided work item, puts the stored RIP dictionary for that
 * item's page and parameter index into the RIP context and chains a participant that reports the
 * RIP outcome to the work item. The filter joins the host's filter chain when the host raises
 * Starting. Installing the plugin registers it as an act sink and also installs a PIBrokenWatch.
 * After a non-zero result or an exception, the participant reloads the RIP held in the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Screen.Workflow;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public class PIDotVerifyInitial : IPlugin,IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (object o, EventArgs a) =>
                PluginHelper.Filters(host).Chain(new Filter());
        }
        public void Shutdown(IProcessHost host)
        { }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Install(new PIBrokenWatch());
        }

        public void Uninstall(IPlugSite site)
        { }
        private class Participant : RipParticipant
        {
            private IWorkItem _work;
            public Participant(IWorkItem work)
            {
                _work = work;
            }
            public override int Ordinal
            {
                get
                {
                    return -128;
                }
            }
            public override void PostRip(ContextDict context, int result)
            {
                base.PostRip(context, result);
                // The work item is completed with the raw RIP result before any reload: 0 goes
                // through as is, and so does any other code.
                _work.Complete(result);

                if (result == 0)
                {
                    return;
                }
                // The reload runs only on a non-zero result.
                context.Find<RipHold>().Rip.Reload();
            }

            public override void Broken(ContextDict context, Exception e)
            {
                // The finally block makes the reload run even if the base handler or Complete(-1)
                // throws. A broken RIP always completes the item with -1.
                try
                {
                    base.Broken(context, e);

                    _work.Complete(-1);
                }
                finally
                {
                    context.Find<RipHold>().Rip.Reload();
                }
            }
        }
        private class Filter : RipFilter
        {
            public override int Ordinal
            {
                get
                {
                    return -128;
                }
            }
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                // The divide index is reread as a RIPDictIndex whose PageIndex and ParamIndex
                // drive the lookup below. The cast needs the item to be an IDividedWorkItem.
                RIPDictIndex idx = (RIPDictIndex)(((IDividedWorkItem)item).DivideIndex);
                ISheetFace face = item.FindOrigin<IDocItem>().ItemData as ISheetFace;
                SheetPage page = face.Contents().First();
                String strPathName = page.PathName;

                // The InfoStore map is taken from the item's step dictionary by its type and
                // indexed by the first page's path name. A missing entry throws.
                Dictionary<String, InfoStore> InfoDict = (Dictionary<String, InfoStore>)(item.StepDict()[typeof(Dictionary<String, InfoStore>)]);

                context[typeof(IRipWorkInfo)] = new RipWorkInfo(item);
                // Each Init call stores a new Guid in the context.
                context[typeof(Guid)] = Guid.NewGuid();

                // The stored raw dictionary is passed through CloneDict before it is placed in the
                // context.
                context[typeof(RipDict)] = Beldevo.Workflow.Process.RIP.DictString.CloneDict(InfoDict[strPathName].GetRIPDict(idx.PageIndex, idx.ParamIndex).RawDict);

                return base.Init(rip, item, context).Chain(new Participant(item));
            }
        }
    }
}
