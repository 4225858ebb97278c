/*
 * Forwards every IFeedingProvider call to the provider in Next. A subclass overrides only the
 * calls it wants to change and passes the rest through unchanged.
 */
using Beldevo.FeedDot;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process.IJP
{
    public abstract class FeedProviderInject : IFeedingProvider
    {
        /// <summary>
        /// Must be set before any call, because every default member calls into it directly.
        /// </summary>
        public IFeedingProvider Next { get; set; }

        public virtual void DotProp(out ImageProperty prop)
        {
            Next.DotProp(out prop);
        }

        public virtual string[] Colors()
        {
             return Next.Colors();
        }

        public virtual object WrapFeed(string color, object next,
            IFeedDotUtils utils)
        {
             return Next.WrapFeed(color, next, utils);
        }

    }
}
