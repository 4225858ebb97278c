/*
 * Adds a proof-line check to IJP printing and a layout wrapper for divided work. At host start the
 * plugin appends a Filter. Its Init0 inspects each work item's TIFF page and may fire an error
 * message into the context before the base filter runs. WrapLayout is a separate input wrapper
 * that turns divided items with a TiffLayout origin into generic IJP input.
 */
using Beldevo.Color.IJP;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using System;

namespace Beldevo.Brabetra.JTP.Proof.Print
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
        #region RIPFilter
        private class Filter : IJPFilter
        {
            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                var info = item.StepDict().Find<OperItem>();
                var origin = DivideHelper.FindOrigin<IDocItem>(item);
                var docData = ExecHelper.DocItemData<ITiffPage>(item);
                // The error fires only when three things hold: the item carries TIFF page data,
                // the page has no plate for the named proof colour, and
                // ParseProofLine.CheckLineExist returns true for the operation's JDF. Items
                // without TIFF data skip the check entirely.
                if (docData != null && (!docData.HasColor("PROOF200402041614")
                     && ParseProofLine.CheckLineExist(info.Jdf)))
                {
                    ctx.Fire(new PrintMsgArgs()
                    {
                        Message = string.Format(Resource.NoProofLineOut, docData.SourceFile),
                        MsgType = Beldevo.Color.IJP.MessageType.Error
                    });
                }    
                base.Init0(item, ctx);
            }
        }
        #endregion
    }

    [Serializable]
    public class WrapLayout: WrapInputV
    {
        public override int Ordinal
        {
            get { return 128; }
        }
        public override bool Wrap(object input, IEnqueue call)
        {
            // For anything that is not a divided item with a TiffLayout origin, Wrap returns false
            // and leaves the input untouched. A match takes the layout's caption, gets a new
            // GenericIJP input and is enqueued.
            var w = input as IDividedWorkItem;
            if (w == null) return false;
            var layout = w.Origin as TiffLayout;
            if (layout == null) return false;
            w.Caption = layout.Caption;
            w.Input = new GenericIJP();
            call.Enqueue(w);
            return true;
        }
    }
}
