/*
 * Defines the document adapters that divided inputs read from, plus the event arguments that carry
 * the index of a newly available element. FixedDocAdapter holds a fixed set of elements and counts
 * as complete from the start. DefaultDocAdapter grows as producers store elements with Ready, or
 * with ReadyNoFire followed by FireReady, and it ends with Complete. Subscribers to Available get
 * one call per ready index and a final call with null arguments meaning the document is complete;
 * anyone who subscribes after completion gets that null call at once.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    ///  Event arguments for available document element
    /// </summary>
    public class DocItemAvailArgs : EventArgs
    {
        public readonly int Index;
        public DocItemAvailArgs(int inx) { Index = inx; }
    }

    /// <summary>
    /// Fixed content adapter for the doc not producable
    /// </summary>
    [Serializable]
    public struct FixedDocAdapter : IDocAdapter
    {
        /// <summary>
        /// The doc elements
        /// </summary>
        private IDocItem[] _item;

        private string _name;
        public static FixedDocAdapter Init(string name, System.Collections.IList items) 
        {
            IDocItem[] a;
            lock (items.SyncRoot)
            {
                a = new IDocItem[items.Count];
                // Copying under the list's SyncRoot takes a snapshot, so later changes to the list
                // do not reach the adapter.
                items.CopyTo(a, 0);
            }
            return Init(name, a);
        }
        public static FixedDocAdapter Init(string name, params IDocItem[] items) 
        {
            FixedDocAdapter rt;
            rt._name = name;
            // The params array is stored as given, so later writes to that array show through.
            rt._item = items;
            return rt;
        }
        #region IDocAdapter 成员

        public string DocumentName
        {
            get { return _name; }
            set { _name = value; }
        }

        public IDocItem this[int inx]
        {
            get { return _item[inx]; }
        }

        public bool IsReady(int inx)
        {
            // Fixed content counts as ready at every index below Count.
            return inx < Count;
        }

        public int Count
        {
            get { return _item.Length; }
        }

        public bool Completed
        {
            get { return true; }
        }

        public event EventHandler<DocItemAvailArgs> Available
        {
            // The content is already complete, so the handler is called at once with null and
            // never stored; removing a handler has nothing to undo.
            add { value(this, null); }
            remove { }
        }

        #endregion
    }

    /// <summary>
    /// Default doc adapter
    /// </summary>
    [Serializable, Ghost.Persist]
    public class DefaultDocAdapter : Platformed<IDocAdapter2>, IDocAdapter2
    {
        /// <summary>
        /// Activate a default adapter instance
        /// </summary>
        /// <param name="name">name of adapter</param>
        /// <returns>a reference to IDocAdapter2</returns>
        public static IDocAdapter2 Activate ( string name)
        {
            return DefaultDocAdapterAct.Activate(name, null);
        }
        /// <summary>
        /// Activate a default adapter instance
        /// </summary>
        /// <param name="name">name of adapter</param>
        /// <param name="defItem">the default item of missing element</param>
        /// <returns>a reference to IDocAdapter2</returns>
        public static IDocAdapter2 Activate(string name, IDocItem defItem)
        {
            return DefaultDocAdapterAct.Activate(name, defItem);
        }
        /// <summary>
        /// Constructor of DefaultDocAdapter
        /// </summary>
        /// <param name="name">name of doc</param>
        /// <param name="defItem">the default item of missing element</param>
        [BornSave]
        public DefaultDocAdapter(string name, IDocItem defItem): base()
        {
            _name = name;
            // defItem is handed to the list as its default for missing elements.
            _list = new DefaultList<IDocItem>(6, defItem);
        }

        private DefaultList<IDocItem> _list;
        private string _name;
        /// <summary>
        /// get the lock object
        /// </summary>
        public object SyncRoot { get { return _list; } }
        /// <summary>
        /// idocadapter2.ready
        /// </summary>
        [Updating]
        public void Ready(int inx, IDocItem item)
        {
            ReadyNoFire(inx, item);
            FireReady(inx);
        }
        /// <summary>
        /// Marked non-serialized, so subscribers are not carried across serialization.
        /// </summary>
        [NonSerialized]
        private EventHandler<DocItemAvailArgs> _avail;
        private EventHandler<DocItemAvailArgs> Avail
        {
            get { lock (this) return _avail; }
        }
        private void FireAvailable(DocItemAvailArgs e)
        {
            var handler = Avail;
            // The handler is invoked outside the lock, with This as the sender.
            if (handler != null) handler(this.This, e);
        }
        #region IDocAdapter2 成员
        /// <summary>
        /// idocadapter2.complete
        /// </summary>
        [Updating]
        public void Complete()
        {
            EventHandler<DocItemAvailArgs> handler;
            lock (this)
            {
                // Completion happens only once; a second call does nothing.
                if (_complete) return;
                _complete = true;
                handler = _avail;
                if (handler == null) return;
                // The handlers are cleared so a completed document lets go of its subscribers, and
                // they are invoked outside the lock.
                _avail = null;
            }
            handler(this.This, null);
        }
        /// <summary>
        /// idocadapter2.readynofire
        /// </summary>
        [Updating]
        public void ReadyNoFire(int inx, IDocItem item)
        {
            lock (SyncRoot)
            {
                // Each index can be written only once. Storing null leaves the slot not ready,
                // since IsReady tests for null.
                if (IsReady(inx)) throw new NotSupportedException("Overwriting not supported");
                _list[inx] = item;
            }
        }
        /// <summary>
        /// idocadapter2.fireready
        /// </summary>
        public void FireReady(int inx)
        {
            FireAvailable(new DocItemAvailArgs(inx));
        }
        /// <summary>
        /// idocadapter2.fireready
        /// </summary>
        /// <param name="count">is number of fire</param>
        public void FireReady(int inx, int count)
        {
            // Fires indexes inx through inx+count-1; for example, FireReady(4, 3) fires 4, 5 and
            // 6. A count of zero or less fires nothing.
            for (int c = 0; c < count; c++)
                FireReady(inx + c);
        }
        #endregion
        #region IDocAdapter 成员

        public string DocumentName
        {
            get { return _name; }
        }

        public IDocItem this[int inx]
        {
            get { lock (SyncRoot) return _list[inx]; }
        }

        public bool IsReady(int inx)
        {
            lock (SyncRoot) return inx < _list.Count && _list[inx] != null;
        }

        public int Count
        {
            get { lock (SyncRoot) return _list.Count; }
        }

        /// <summary>
        /// Completion state and handlers are guarded by this instance, while element data is
        /// guarded by the list.
        /// </summary>
        public bool Completed { get { lock (this) return _complete; } }
        private bool _complete;
        /// <summary>
        /// When a doc item became available
        /// </summary>
        public event EventHandler<DocItemAvailArgs> Available
        {
            add
            {
                lock (this)
                    if (!_complete) { _avail += value; return; }
                // A subscriber that arrives late is called outside the lock with null, the
                // completion signal.
                value(This, null);
            }
            remove { lock(this) _avail -= value; }
        }

        #endregion
    }
}
