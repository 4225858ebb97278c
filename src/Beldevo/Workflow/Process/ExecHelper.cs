/*
 * Extension helpers for the execution model. They copy a document adapter's items into a new
 * document of references, and walk from an execution item up through its step and execution to
 * reach shared slots such as the bound context, the log and a product. They also read typed data
 * from a work item's origin. OrderedMonitor hands a document's items to a callback in index order
 * as each becomes ready, then signals completion with index -1.
 */
using System;
using System.Linq;
using Beldevo.Ghost;
using System.Threading;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Workspace;
namespace Beldevo.Workflow.Process
{
    public static class ExecHelper
    {
        /// <summary>
        /// Reads Count once and then each index, so items added afterwards are not included.
        /// </summary>
        public static IDocItem[] Snapshot(this IDocAdapter doc)
        {
            IDocItem[] items = new IDocItem[doc.Count];

            for (int i = 0; i < items.Length; i++)
            {
                items[i] = doc[i];
            }

            return items;
        }

        /// <summary>
        /// Each entry wraps items[i].Product with a fresh tag set and that product's current stamp;
        /// the copy gets an empty DataPath.
        /// </summary>
        public static DocumentImp CopyRef(IDocItem[] items, string name)
        {
            DocumentImp doc = new DocumentImp();

            for (int i = 0; i < items.Length; i++)
            {
                doc[i] = new RefItem(items[i]);
            }

            doc.Name = name;

            doc.DataPath = string.Empty;

            return doc;
        }

        public static DocumentImp CopyRef(IDocAdapter doc)
        {
            return CopyRef(Snapshot(doc), doc.DocumentName);
        }

        #region Bound

        public static IBound Bound(this IExecItem item)
        {
            return item.Step.Bound();
        }

        /// <summary>
        /// ORs together the statuses of the step's items. Aggregate has no seed, so it throws
        /// InvalidOperationException when the step has no items.
        /// </summary>
        public static ItemStatus Status(this IExecStep step)
        {
            return step.Item.Select(w => w.Status).Aggregate((s1, s2) => s1 | s2);
        }

        public static IBound Bound(this IExecStep step)
        {
            return step.Parent.Bound();
        }

        public static IBound Bound(this IExecution exec)
        {
            return (IBound)(((IMapLike)exec).GetSlot(typeof(IBound)));
        }

        #endregion

        #region Log

        public static IExecLog Log(this IExecItem item)
        {
            return ((IMapLike)item).SlotAs<IExecLog>();
        }

        public static void SetLog(this IExecItem item, IExecLog log)
        {
            ((IMapLike)item).SetSlotAs(log);
        }

        #endregion

        #region Product

        /// <summary>
        /// The key is a value of a private enum, so code outside this class cannot name it or clash
        /// with this slot.
        /// </summary>
        public static void SetProduct(this IExecItem item, object product)
        {
            ((IMapLike)item).SetSlot(ExecItemKey.Product, product);
        }

        public static object Product(this IExecItem item)
        {
            return ((IMapLike)item).GetSlot(ExecItemKey.Product);
        }

        private enum ExecItemKey
        {
            Product
        }

        #endregion

        public static int[] Successor(this IExecItem item)
        {
            return item.Step.Successor();
        }

        /// <summary>
        /// Returns the node indices downstream of this step in the execution's tree; ChainStep uses
        /// them to index the execution.
        /// </summary>
        public static int[] Successor(this IExecStep step)
        {
            return step.Parent.Tree.Downstream(step.NodeID);
        }

        public static void OrderedFinish(this IDocAdapter doc, Action<IDocAdapter, int> act)
        {
            OrderedMonitor.Monitor(doc, act);
        }

        public static T DocItemData<T>(this IWorkItem item)
        {
            T d;

            item.DocItemData(out d);

            return d;
        }

        /// <summary>
        /// Matches only when ItemType equals typeof(T) exactly, not a base type or interface of it.
        /// Otherwise val is default(T) and the result is false.
        /// </summary>
        public static bool DocItemData<T>(this IWorkItem item, out T val)
        {
            IDocItem doc = item.Origin as IDocItem;

            if (doc != null && doc.ItemType == typeof(T))
            {
                val = (T)doc.ItemData;

                return true;
            }

            val = default(T);

            return false;
        }

        public static T FindDocData<T>(this IWorkItem item)
        {
            IDocItem doc = item.FindOrigin<IDocItem>();

            if (doc.ItemType == typeof(T))
            {
                return (T)doc.ItemData;
            }

            return default(T);
        }

        private class OrderedMonitor
        {
            private Action<IDocAdapter, int> _act;

            private int _inx;

            /// <summary>
            /// Starts at index 0 and checks straight after subscribing, so items that were ready
            /// before the subscription are not missed.
            /// </summary>
            public static void Monitor(IDocAdapter doc, Action<IDocAdapter, int> act)
            {
                OrderedMonitor om = new OrderedMonitor();

                om._act = act;

                doc.Available += om.DocAvail;

                om.CheckAvail(doc);
            }

            private void DocAvail(object sender, DocItemAvailArgs args)
            {
                CheckAvail((IDocAdapter)sender);
            }

            /// <summary>
            /// Setting _inx to -1 lets only one thread run the loop; a call arriving meanwhile
            /// returns at once. Ready items go to the callback in order, outside the lock. When the
            /// next item is not ready, the check is repeated under the lock, because an Available
            /// event raised while _inx was -1 returned early. If the document is not completed, the
            /// next index is stored for a later event. Otherwise act gets -1 and _inx stays -1, so
            /// that happens at most once. Example: items 0 and 1 ready and item 2 pending give
            /// act(0), act(1) and then _inx = 2.
            /// </summary>
            private void CheckAvail(IDocAdapter doc)
            {
                int inx;

                lock (this)
                {
                    if (this._inx < 0) return;

                    inx = this._inx;

                    this._inx = -1;
                }

                while (true)
                {
                    if (doc.IsReady(inx))
                    {
                        _act(doc, inx++);

                        continue;
                    }

                    lock (this)
                    {
                        if (doc.IsReady(inx)) continue;

                        if (!doc.Completed)
                        {
                            _inx = inx;

                            return;
                        }

                        if (doc.IsReady(inx)) continue;

                        _act(doc, -1);
                    }

                    return;
                }
            }
        }
    }
}
