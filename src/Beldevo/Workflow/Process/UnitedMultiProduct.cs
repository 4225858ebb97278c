/*
 * UnitedProduct<T> keeps one product per divided part in a MultiProduct and gives the
 * UnitedProduct base each part's document adapter through PartDoc. UniteMonitor waits until an
 * exec item has completed and its united adapter signals completion, then calls its IUniteMonitor
 * callback once with the item and that adapter. It registers for load notification, so after a
 * reload Loaded reattaches the status handler and resumes monitoring if the item has already
 * completed.
 */
using System;
using Beldevo.Ghost;
using Beldevo.Contexting;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    [MethodProxy]
    [Beldevo.Ghost.Persist]
    public class UnitedProduct<T> :UnitedProduct, IMultiProduct<T>
        where T:IProductWithDA
    {
        /// <summary>
        /// Per-part products, created with MultiProduct's default capacity of 6.
        /// </summary>
        MultiProduct<T> _inner = new MultiProduct<T>();

        [BornSave]
        public UnitedProduct(IWorkItem item)
            : base(item)
        { }

        protected override IDocAdapter PartDoc(int inx)
        {
            // A part index past Count yields null, which AppendDoc treats as having no further
            // part to copy yet.
            if (inx >= Count)
                return null;
            return this[inx].Adapter;
        }

        public T this[int inx]
        {
            get { return _inner[inx]; }
            [Updating]
            set { _inner[inx] = value; }
        }

        public int Count
        {
            get { return _inner.Count; }
        }

        public T[] Snapshot()
        {
            return _inner.Snapshot();
        }
    }

    /// <summary>
    /// 监视工作项完成，返回总产品适配器
    /// </summary>
    [Serializable]
    public class UniteMonitor : ILoadNotify<IWorkItem>
    {
        private IUniteMonitor _call;

        public static void Monitor(IExecItem item, IUniteMonitor call)
        {
            UniteMonitor mon = new UniteMonitor();
            // The callback is cleared when it fires, which limits it to one call.
            mon._call = call;
            ((ILoadFiring<IWorkItem>)item).Register(mon);
            item.StatusChanged += mon.Item_StatusChanged;
        }

        public static IDocAdapter Product(IWorkItem item)
        {
            IExecItem item2 = (IExecItem)item;
            // The item must be an IExecItem whose product is an IUnitedProduct; both casts throw
            // otherwise.
            return ((IUnitedProduct)ExecHelper.Product(item2)).UnitedAdapter;
        }

        private void Fire(IWorkItem input)
        {
            IUniteMonitor call;
            // Taking and clearing the callback under the lock makes the status path and the
            // Receptor path race safely: whichever comes second finds null and returns.
            lock (this)
            {
                call = _call;
                _call = null;
            }
            if (call == null)
                return;
            ((ILoadFiring<IWorkItem>)input).Unregister(this);

            call.United(input, Product(input));
        }

        private void Monitor(IWorkItem item)
        {
            IDocAdapter adapter = Product(item);
            // With no united adapter, which happens when no part ever started, the callback fires
            // at once with a null adapter.
            if (adapter == null)
            {
                Fire(item);
            }
            else
            {
                // The receptor calls Fire only on the null-args document-complete signal.
                adapter.Available += Receptor.Create(this, item);
            }
        }

        #region ILoadNotify<IWorkItem> 成员

        public void Loaded(IWorkItem source)
        {
            source.StatusChanged += Item_StatusChanged;
            // Items that have not completed are left to Item_StatusChanged.
            if (!WorkItem.IsCompleted(source))
                return;
            Monitor(source);
        }

        #endregion

        #region private

        private void Item_StatusChanged(IWorkItem item, ItemStatusChangedArgs args)
        {
            // This checks the item's current Status rather than the status carried in args.
            if (WorkItem.IsCompleted(item.Status))
                Monitor(item);
        }

        /// <summary>
        /// Binds the work item to the handler, because the Available event passes only a sender and
        /// args.
        /// </summary>
        private class Receptor
        {
            private UniteMonitor _outer;
            private IWorkItem _input;

            public static EventHandler<DocItemAvailArgs> Create(UniteMonitor outer, IWorkItem input)
            {
                Receptor rec = new Receptor(outer, input);
                return new EventHandler<DocItemAvailArgs>(rec.DocReady);
            }

            private Receptor(UniteMonitor outer, IWorkItem input)
            {
                _outer = outer;
                _input = input;
            }
            private void DocReady(object source, DocItemAvailArgs e)
            {
                if (e == null)
                {
                    _outer.Fire(_input);
                }
            }
        }
        #endregion
    }
}
