/*
 * Attaches one document item to another under a key in the host item's Tags table, wrapping it in
 * an ItemHolder. CheckIn stores a plain reference, while ChainIn marks the holder so that
 * ItemDestroy on the holder also destroys the attached item. CheckOut looks the attached item up
 * by key, and Destroy looks it up and destroys it. The holder forwards ItemUpdated and ItemDestroy
 * to the attached item's data when that data implements IDocItemProperty. ItemAttachHelper exposes
 * the same operations as extension methods on IDocItem.
 */
using System;
using Beldevo.PlatformServices;

using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Document
{
    /// <summary>
    /// 持有人
    /// </summary>
    [Serializable]
    public sealed class ItemHolder : IDocItemProperty
    {
        /// <summary>
        /// The attached item, set once in the constructor and read by every notification.
        /// </summary>
        private IDocItem _item;
        /// <summary>
        /// True for derivates added through ChainIn; ItemDestroy then destroys _item as well.
        /// </summary>
        private bool _chain;

        public static void CheckIn(IDocItem item, IDocItem prop)
        {
            // The key defaults to the attached item's ItemType, so a second item of the same type
            // checked in without a key replaces the first one's holder.
            CheckIn(item, prop.ItemType, prop);
        }

        public static void CheckIn(IDocItem item, object key, IDocItem prop)
        {
            // Assigning through the indexer replaces any holder already under this key without
            // destroying the item it held.
            item.Tags[key] = new ItemHolder(prop, false);
        }

        public static void ChainIn(IDocItem item, IDocItem prop)
        {
            ChainIn(item, prop.ItemType, prop);
        }

        public static void ChainIn(IDocItem item, object key, IDocItem prop)
        {
            item.Tags[key] = new ItemHolder(prop, true);
        }

        public static IDocItem CheckOut(IDocItem item, object key)
        {
            // A null entry yields null; an entry holding anything other than an ItemHolder makes
            // this cast throw InvalidCastException.
            ItemHolder holder = (ItemHolder)item.Tags[key];
            if (holder != null)
                return holder._item;
            return null;
        }

        public static IDocItem Destroy(IDocItem item, object key)
        {
            // Only the attached item is destroyed; its holder stays in Tags under the key.
            IDocItem item2 = CheckOut(item, key);
            if (item2 != null)
                item2.Destroy();
            return item2;
        }

        private ItemHolder(IDocItem item, bool chain)
        {
            _item = item;
            _chain = chain;
        }

        private IDocItemProperty AsProperty
        {
            // The as-cast yields null when the item's data does not implement IDocItemProperty,
            // and both notifications are then skipped.
            get { return _item.ItemData as IDocItemProperty; }
        }

        void IDocItemProperty.ItemUpdated(IDocItem item)
        {
            IDocItemProperty prop = AsProperty;
            if (prop != null)
                prop.ItemUpdated(item);
        }

        void IDocItemProperty.ItemDestroy(IDocItem item)
        {
            IDocItemProperty prop = AsProperty;
            if (prop != null)
                prop.ItemDestroy(item);
            // The chained destroy runs after forwarding, so the attached item's data is notified
            // before its own item is destroyed.
            if (_chain)
                _item.Destroy();
        }
    }

    /// <summary>
    /// 节点的持有人帮助
    /// </summary>
    public static class ItemAttachHelper
    {
        /// <summary>
        /// 挂载引用项
        /// </summary>
        public static void AttachRefItem(this IDocItem item, IDocItem refItem)
        {
            ItemHolder.CheckIn(item, refItem);
        }
        /// <summary>
        /// 挂载引用项
        /// </summary>
        public static void AttachRefItem(this IDocItem item, object key, IDocItem refItem)
        {
            ItemHolder.CheckIn(item, key, refItem);
        }
        /// <summary>
        /// 挂载衍生项
        /// </summary>
        public static void AttachDerivate(this IDocItem item, IDocItem refItem)
        {
            ItemHolder.ChainIn(item, refItem);
        }
        /// <summary>
        /// 挂载衍生项
        /// </summary>
        public static void AttachDerivate(this IDocItem item, object key, IDocItem refItem)
        {
            ItemHolder.ChainIn(item, key, refItem);
        }
        /// <summary>
        /// 寻找附属节点
        /// </summary>
        public static IDocItem FindAttached(this IDocItem item, object key)
        {
            return ItemHolder.CheckOut(item, key);
        }
    }
}
