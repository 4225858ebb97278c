/*
 * Collects document items in arrival order and raises Available with each new item's index.
 * Completion is counted, not flagged: a hold counter starts at 1, Hold adds one and Release takes
 * one away. The Release that brings the counter to zero sends subscribers a null argument and then
 * clears them. A handler added after that point is called at once with null, so late subscribers
 * still learn of completion. The item list and the event are guarded by separate locks: the list
 * itself and the adapter instance.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using System.Threading;


namespace Beldevo.Brabetra.JTP
{
    public interface IChaosAdapter : IDocAdapter
    {
        int Ready(IDocItem item);
        void Hold();
        void Release();
    }

    [Serializable]
    public class ChaosAdapter : IChaosAdapter
    {
        private List<IDocItem> _list;
        private string _name;
        /// <summary>
        /// Because _avail is NonSerialized, a deserialized adapter starts with no subscribers.
        /// </summary>
        [NonSerialized]
        private EventHandler<DocItemAvailArgs> _avail;

        // Start not complete within hold
        private int _hold = 1;

        public ChaosAdapter(string name)
        {
            _name = name;
            _list = new List<IDocItem>(6);
        }

        public IDocAdapter This { get { return this; } }

        public Object SyncRoot { get { return _list; } }

        /// <summary>
        /// Copies the delegate under the lock and invokes it outside, so handlers run without
        /// holding the lock; a null argument marks completion and detaches every handler before
        /// they are called.
        /// </summary>
        private void FireAvailable(DocItemAvailArgs e)
        {
            EventHandler<DocItemAvailArgs> del;
            lock (this)
            {
                del = _avail;
                if (del == null)
                    return;
                if (e == null)
                    _avail = null;
            }
            del(This, e);
        }

        /// <summary>
        /// The index is the count before the add; for example, with two items already stored, the
        /// new one gets index 2.
        /// </summary>
        public int Ready(IDocItem item)
        {
            int inx;
            lock (SyncRoot)
            {
                inx = _list.Count;
                _list.Add(item);
            }
            FireAvailable(new DocItemAvailArgs(inx));
            return inx;
        }

        public void Hold()
        {
            Interlocked.Increment(ref _hold);
        }

        public void Release()
        {
            if (Interlocked.Decrement(ref _hold) == 0)
                FireAvailable(null);
        }

        #region  IDocAdapter Members

        public string DocumentName { get { return _name; } }

        public IDocItem this[int inx]
        {
            get
            {
                IDocItem item;
                lock (SyncRoot)
                {
                    item = _list[inx];
                }
                return item;
            }
        }

        public bool IsReady(int inx)
        {
            return inx < Count;
        }

        public int Count
        {
            get
            {
                int count;
                lock (SyncRoot)
                {
                    count = _list.Count;
                }
                return count;
            }
        }

        public bool Completed { get { return _hold == 0; } }

        public event EventHandler<DocItemAvailArgs> Available
        {
            add
            {
                lock (this)
                {
                    if (!Completed)
                    {
                        _avail += value;
                        return;
                    }
                }
                value(This, null);
            }
            remove
            {
                lock (this)
                {
                    _avail -= value;
                }
            }
        }

        #endregion


    }
}
