/*
 * Base types for input-wrapping filters. WrapInputV lets a filter try its own Wrap and, when
 * called through IWrapInput, fall through to the next filter until one accepts. WrapInputV2 fixes
 * the ordinal given to its constructor. WrapDivideV splits a work item into a divided input and
 * joins the host's IWrapInputV chain when the host starts. WrapInput2 passes every call on to
 * Next.
 */
using System;

namespace Beldevo.Workflow.Process
{
    #region new impl
    [Serializable]
    public abstract class WrapInputV : ChainedFilter<IWrapInputV>, IWrapInputV, IWrapInput
    {
        public virtual bool Acceptable(Type inputType)
        { throw new NotImplementedException(); }
        public abstract bool Wrap(object input, IEnqueue call);

        bool IWrapInput.Acceptable(Type inputType)
        {
            if (Acceptable(inputType))
                return true;
            if (Next == null)
                return false;
            return Next.Acceptable(inputType);
        }

        /// <summary>
        /// The first filter that returns true stops the walk; reaching the end of the chain without
        /// a taker returns false.
        /// </summary>
        bool IWrapInput.Wrap(object input, IEnqueue call)
        {
            if (Wrap(input, call))
                return true;
            return Next == null ? false : Next.Wrap(input, call);
        }

    }
    [Serializable]
    public abstract class WrapInputV2 : WrapInputV
    {
        private int _ordinal;
        protected WrapInputV2(int ordinal) { _ordinal = ordinal; }
        public override int Ordinal { get { return _ordinal; } }
    }

    [Serializable]
    public abstract class WrapDivideV : WrapInputV, IPlugin, IPluginInit
    {
        protected abstract IDividedInput Divide(IWorkItem item);
        public override bool Wrap(object input, IEnqueue call)
        {
            var work = input as IWorkItem;
            if (work != null)
            {
                var inp = Divide(work);
                if (inp != null)
                {
                    // An input already present on the work item is kept; the divided input is
                    // stored only when that slot is empty.
                    if (work.Input == null)
                        work.Input = inp;
                    // Returning true after starting the division tells the chain that this input
                    // is handled, so later filters are not tried.
                    inp.StartDivide(Host);
                    return true;
                }
            }
            return false;
        }

        public IProcessHost Host { get; set; }
        public void Initiate(IProcessHost host)
        {
            Host = host;
            // Joining the chain is deferred to the Starting event, and the handler runs whenever
            // that event fires rather than once at initiation.
            host.Starting += (o, a) => PluginHelper.Filters(host).Chain<IWrapInputV>(this);
        }

        public void Shutdown(IProcessHost host)
        { Host = null; }

        public void Install(IPlugSite site)
        { site.RegisterActSink(this); }

        public void Uninstall(IPlugSite site)
        { }
    }


    public abstract class WrapInput2 : IWrapInput
    {
        public IWrapInput Next { get; set; }

        public virtual bool Acceptable(Type inputType)
        {
            return Next != null && Next.Acceptable(inputType);
        }
        public virtual bool Wrap(object input, IEnqueue call)
        {
            if (Next == null)
                return false;
            return Next.Wrap(input, call);
        }

    }
    #endregion
}
