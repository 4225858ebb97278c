/*
 * Builds singly linked chains of filters ordered by Ordinal and keeps the chain's head in an
 * IFeatures registry under the filter's type. Chain and Unchain on a head return the head after
 * the change, which may be a new one. The IFeatures overloads look up the stored head and apply
 * the change while locking the registry object. They re-register the result only when the head
 * moved, because changes further down the chain alter it in place. FilterWrapper plugins wait
 * until the host raises Starting before inserting their filter into the host's Filters registry.
 */
using System;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// 嵌套多Filter串联调用链
    /// </summary>
    [Serializable]
    public abstract class ChainedFilter<T> : IChainedFilter<T> where T : class
    {
        /// <summary>
        /// Position in a chain; lower values sit nearer the head.
        /// </summary>
        public abstract int Ordinal { get; }

        private T _next = null;

        public T Next { get { return _next; } }

        public void SetNext(T next)
        {
            // Writes take the filter's own lock, while Next is read without it.
            lock (this) _next = next;
        }
    }

    public static class FilterChain
    {
        public static T Chain<T>(this T chain, T filter) where T : class, IChainedFilter<T>
        {
            // A null filter leaves the chain as it is, and a null chain makes the filter the whole
            // chain.
            if (filter == null) return chain;

            if (chain == null) {
                return filter;
            }

            // A filter whose Ordinal is strictly lower than the head's becomes the new head. Equal
            // ordinals fall through and are placed after the existing ones.
            if (chain.Ordinal > filter.Ordinal) {
                filter.SetNext(chain);
                return filter;
            }

            // Walks to the first node whose successor has a higher Ordinal, or to the tail, and
            // links the filter in there. Example: with ordinals 1, 5, 9 and a new filter of 5, the
            // walk passes 1, stops at 5 because 9 > 5, and gives 1, 5, 5, 9.
            var e = chain;
            while (true) {
                var next = e.Next;

                if (next == null) {
                    e.SetNext(filter);
                    break;
                }

                if (next.Ordinal > filter.Ordinal) {
                    filter.SetNext(next);
                    e.SetNext(filter);
                    break;
                }

                e = next;
            }

            return chain;
        }

        public static T Unchain<T>(this T chain, T filter) where T : class, IChainedFilter<T>
        {
            if (filter == null) return chain;
            if (chain == null) return chain;

            // Removing the head returns its successor as the new head and clears the removed
            // filter's link.
            if (chain == filter) {
                chain = chain.Next;
                filter.SetNext(default(T));
                return chain;
            }

            var e = chain;
            while (true) {
                var next = e.Next;
                // A filter that is not in the chain leaves the chain unchanged.
                if (next == null) break;
                if (next == filter) {
                    e.SetNext(next.Next);
                    // The removed filter's Next is cleared so it no longer points into the chain.
                    next.SetNext(default(T));
                    break;
                }

                e = next;
            }

            return chain;
        }

        public static void Chain<T>(this IFeatures feat, T plugin) where T : class, IChainedFilter<T>
        {
            // Locking feat makes Chain and Unchain on the same registry run one at a time,
            // covering the find, change and re-register steps together.
            lock (feat) {
                var chain = PluginHelper.Find<T>(feat);
                if (chain == null) { PluginHelper.Feature(feat, plugin); return; }
                plugin = chain.Chain(plugin);
                // Only a changed head is stored again under typeof(T), and the old entry is
                // removed first so the new one can be added.
                if (plugin != chain) { PluginHelper.Remove<T>(feat); PluginHelper.Feature(feat, plugin); }
            }
        }

        public static void Chain<T>(this IFeatures feat, IChainedFilter<T> plugin) where T : class, IChainedFilter<T>
        {
            // Casts the interface reference back to T, which throws InvalidCastException if plugin
            // is not a T.
            Chain(feat, (T)plugin);
        }

        public static void Unchain<T>(this IFeatures feat, T plugin) where T : class, IChainedFilter<T>
        {
            lock (feat) {
                var chain = PluginHelper.Find<T>(feat);
                if (chain == null) return;
                plugin = chain.Unchain(plugin);
                if (plugin != chain) { PluginHelper.Remove<T>(feat); PluginHelper.Feature(feat, plugin); }
            }
        }

        public static void InstallFilter<T>(this IProcessHost host, T filter) where T : class, IChainedFilter<T>
        {
            // The wrapper is installed now, but the filter joins the chain only when Starting
            // fires.
            host.Install(new FilterWrapper<T>(filter));
        }

        public static void InstallFilter<T, Class>(this IProcessHost host)
            where T : class, IChainedFilter<T>
            where Class : class, T, new()
        {
            host.Install(new FilterWrapper<T, Class>());
        }

        [Serializable]
        internal class FilterWrapper<T> : IPlugin, IPluginInit where T : class, IChainedFilter<T>
        {
            private T _filter;

            public FilterWrapper(T filter)
            {
                _filter = filter;
            }

            public void Initiate(IProcessHost host)
            {
                // 串联chain在host初始化完成之后才开始，以免异常导致状态不一致
                host.Starting += delegate(object o, EventArgs a)
                {
                    // Runs at Starting, so by then host.Filters() needs a TransientFilters that is
                    // installed and initiated.
                    FilterChain.Chain<T>(host.Filters(), _filter);
                };
            }

            public void Shutdown(IProcessHost host) { }

            public void Install(IPlugSite site)
            {
                site.RegisterActSink(this);
            }

            public void Uninstall(IPlugSite site) { }
        }

        [Serializable]
        internal class FilterWrapper<T, C> : IPlugin, IPluginInit
            where T : class, IChainedFilter<T>
            where C : class, T, new()
        {
            public void Initiate(IProcessHost host)
            {
                host.Starting += delegate(object o, EventArgs a)
                {
                    // A new C is created each time Starting fires.
                    FilterChain.Chain<T>(host.Filters(), new C());
                };
            }

            public void Shutdown(IProcessHost host) { }

            public void Install(IPlugSite site)
            {
                site.RegisterActSink(this);
            }

            public void Uninstall(IPlugSite site) { }
        }
    }
}
