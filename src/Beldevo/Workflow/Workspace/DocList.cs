/*
 * Holds documents keyed by name in a SortedList, so they are kept in name order, and takes a lock
 * on the list for lookups, copies and changes. Add, Remove, Rename, Clear and Overwrite change the
 * list; Add, Remove, Rename and Clear also call Update, and Clear does so only when something was
 * removed. Documents that are removed, replaced or cleared are destroyed, and each Destroy call
 * runs outside the lock.
 */
using System;
using System.Collections.Generic;
using Beldevo.Contexting;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Workflow.Workspace
{
    /// <summary>
    /// 节点集
    /// </summary>
    [Serializable]
    [PersistAttribute]
    public class DocList : PersistHost
    {
        SortedList<string, IDocument> _list = new SortedList<string, IDocument>();

        public IList<IDocument> Documents
        {
            // Values is a live view of the list, not a copy, and reading it takes no lock;
            // Snapshot gives a copy.
            get { return  _list.Values; }
        }

        public object SyncRoot
        {
            get { return _list; }
        }

        public IDocument this[string name]
        {
            get
            {
                lock (SyncRoot)
                {
                    IDocument doc;
                    // A missing name yields null.
                    _list.TryGetValue(name, out doc);
                    return doc;
                }
            }
        }

        public IDocument[] Snapshot()
        {
            IDocument[] res;
            lock (SyncRoot)
            {
                res = new IDocument[_list.Count];
                _list.Values.CopyTo(res, 0);
            }
            return res;
        }

        public bool IsExist(string name)
        {
            lock (SyncRoot)
            {
                return _list.ContainsKey(name);
            }
        }

        public void Add(IDocument doc)
        {
            lock (SyncRoot)
            {
                // SortedList.Add throws ArgumentException on a duplicate name, leaving the list
                // unchanged and skipping Update.
                _list.Add(doc.Name, doc);
            }
            Update();
        }

        [Updating]
        public void Overwrite(IDocument doc)
        {
            string name = doc.Name;
            IDocument ord;
            lock (SyncRoot)
            {
                _list.TryGetValue(name, out ord);
                // The indexer adds or replaces, so Overwrite never fails on a duplicate name; any
                // document it displaces is destroyed below.
                _list[name] = doc;
            }
            if (ord != null)
                ord.Destroy();
        }

        public void Remove(string name)
        {
            IDocument doc=null;
            lock (SyncRoot)
            {
                // A missing name does nothing. A document that is found is destroyed before it is
                // removed, so it can still be found by name while Destroy runs.
                _list.TryGetValue(name, out doc);
                if (doc == null)
                    return;
            }
            doc.Destroy();
            lock (SyncRoot)
            {
                _list.Remove(name);
            }
            
            Update();
        }

        public void Rename(string name,string newName)
        {
            lock (SyncRoot)
            {
                IDocument doc;
                _list.TryGetValue(name, out doc);
                if (doc != null)
                {
                    // Adding first means an existing newName throws before the old key is removed,
                    // leaving the list unchanged; a missing name does nothing.
                    _list.Add(newName, doc);
                    _list.Remove(name);
                    doc.Name = newName;
                    Update();
                }
            }
        }

        [WatchUpdate]
        public void Clear()
        {
            IDocument[] docs;
            lock (SyncRoot)
            {
                //先复制
                docs = Snapshot();
                //再清空
                _list.Clear();
            }
            // An empty list changes nothing, so neither Update nor any Destroy runs.
            if (docs.Length > 0)
            {
                Update();
                //复制的逐一销毁
                foreach (IDocument doc in docs)
                    doc.Destroy();
            }
        }
    }
}
