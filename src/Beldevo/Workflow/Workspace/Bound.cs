using System;
using System.Collections;
using System.Collections.Generic;
using Beldevo.Ghost;
using Beldevo.Contexting;
using System.IO;

namespace Beldevo.Workflow.Workspace
{
    /// <summary>
    /// bound of workspace
    /// </summary>
    [Serializable, Beldevo.Contexting.Persist]
    public class Bound : PersistHost, IBound
    {
        /// <summary>
        /// Called after activate
        /// </summary>
        protected override void Activated()
        {
            // Collections are created only for a new bound; when loading, these fields come from
            // persisted state.
            if (!Persist.IsLoad)
            {
                _docs = new DocList();
                _execs = new ExecList();
                _product = new Dictionary<Type, DocList>();
            }
        }

        private Hashtable _prop = new Hashtable(16);

        /// <summary>
        /// Properties of bound (copy of original properties)
        /// </summary>
        public IDictionary Property
        {
            get
            {
                IDictionary res;
                // The clone is taken under the lock, giving callers a shallow snapshot whose edits
                // never reach the bound.
                lock (_prop.SyncRoot) res = (IDictionary)_prop.Clone();
                return res;
            }
        }
        /// <summary>
        /// The name of workspace
        /// </summary>
        public string Name { get {lock (this) return _name;} 
            [Updating]set {lock (this) _name = value;}}
        private string _name;

        /// <summary>
        /// the path for workspace data
        /// </summary>
        public string DataPath { get { lock (this) return _path; } 
            // The directory is created before the path is stored, so a failing CreateDirectory
            // leaves the old path in place.
            [Updating]set { Directory.CreateDirectory(value);lock (this) _path = value; } }
        private string _path;
        /// <summary>
        /// Time of last access to the workspace
        /// </summary>
        public DateTime LastAccess { get { lock (this) return _lastAccess; } 
            [Updating]set { lock (this) _lastAccess = value; } }
        private DateTime _lastAccess;
        /// <summary>
        /// Get/Set a property by key
        /// </summary>
        public object this[object key]
        {
            get { lock (_prop.SyncRoot) return _prop[key]; }
            [Updating]set { lock (_prop.SyncRoot) _prop[key] = value; }
        }

        private DocList _docs;
        /// <summary>
        /// Documents in the bound
        /// </summary>
        public DocList Documents { get { return _docs; } }
        private ExecList _execs;
        /// <summary>
        /// Executions in the bound
        /// </summary>
        public ExecList Executions {get{return _execs;}}

        private Dictionary<Type, DocList> _product;
        /// <summary>
        /// Document collection by product type
        /// </summary>
        /// <param name="productType">Type of product document element</param>
        /// <returns>Documents by type</returns>
        [WatchUpdate]
        public DocList Products(Type productType)
        {
            // Lists are created lazily per product type; later calls for that type return the same
            // list, and Update runs only when a list is added.
            lock (_product)
            {
                if (_product.ContainsKey(productType)) return _product[productType];
                var list = new DocList();
                _product[productType] = list;
                Update();
                return list;
            }
        }

        private void ClearProducts()
        {
            DocList[] ld;
            lock (_product)
            {
                // Lists are copied under the lock and cleared outside it, so DocList.Clear never
                // runs while _product is locked.
                ld = new DocList[_product.Count];
                _product.Values.CopyTo(ld, 0);
            }
            foreach(var dl in ld) dl.Clear();
            lock (_product) _product.Clear();
        }
        /// <summary>
        /// Destroy data of bund, including directory of data path
        /// </summary>
        [Updating]
        public bool Destroy()
        {
            try
            {
                
                // Lists are emptied before the data directory is deleted; any exception makes the
                // result false, and a missing directory counts as success.
                ClearProducts();
                _docs.Clear();
                if (!Directory.Exists(DataPath)) return true;
                Directory.Delete(DataPath, true);
            } catch { return false; }
            return true;
        }
    }
    /// <summary>
    /// helper for ibound
    /// </summary>
    public static class BoundHelper
    {
        /// <summary>
        /// Expire time, same with bound[boundkey.expiration]
        /// </summary>
        public static DateTime ExpireTime(this IBound bound)
        {
            // Unboxing throws if the key is absent (null) or holds a non-DateTime value.
            return (DateTime)bound[BoundKey.Expiration];
        }
        /// <summary>
        /// Created time   Bound[boundkey.createtime]
        /// </summary>
        public static DateTime CreateTime(this IBound bound)
        {
            return (DateTime)bound[BoundKey.CreateTime];
        }
    }
}
