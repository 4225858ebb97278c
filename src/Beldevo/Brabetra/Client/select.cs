/*
 * Data contracts for a store of job resources. They cover adding resource IDs with the storing
 * user, deleting entries by StoreResourceID, emptying or listing a store, and looking up a single
 * job resource by ID. FindStoreRes sends resource IDs and gets back an Overwrites array.
 * StoreResourceInfo is [Serializable], so all its fields travel inside RetListStoreRes.
 * RetFindJobResByID carries the same Status, ResID, Type, Version and ParentID fields flat as its
 * own data members.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [Serializable]
    public class StoreResourceInfo
    {
        /// <summary>
        /// StoreResourceID identifies the store entry itself, distinct from ResID, and is the key
        /// DeleteStoreRes takes.
        /// </summary>
        public int StoreResourceID;
        public int JobID;
        public int StoreID;
        public int ResID;
        public string FileName;
        public string FilePath;
        /// <summary>
        /// FileSize is a long, so sizes above 2 GB fit.
        /// </summary>
        public long FileSize;
        public string SimplifiedName;
        public DateTime ModifiedTime;
        public float Width;
        public float Height;
        public string StoredUser;
        public DateTime StoredTime;
        public int StoredCount;
        public int Status;
        public int Type;
        public DateTime Version;
        public int ParentID;
    }

    [DataContract]
    public class AddStoreRes : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int StoreID;
        [DataMember]
        public int[] ResID;
        [DataMember]
        public string StoredUser;
    }
    [DataContract]
    public class DeleteStoreRes : ClientRequest
    {
        /// <summary>
        /// Deletion is by entry ID alone, with no JobID or StoreID to scope it.
        /// </summary>
        [DataMember]
        public int[] StoreResourceID;
    }
    [DataContract]
    public class EmptyStoreRes : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int StoreID;
    }
    [DataContract]
    public class FindStoreRes : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int StoreID;
        [DataMember]
        public int[] ResID;
    }
    [DataContract]
    public class ListStoreRes : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int StoreID;
    }
    [DataContract]
    public class RetListStoreRes : ServerReturn
    {
        [DataMember]
        public StoreResourceInfo[] StoreResources;
    }
    [DataContract]
    public class RetFindStoreRes : ServerReturn
    {
        [DataMember]
        public int[] Overwrites;
    }
    [DataContract]
    public class FindJobResByID : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int ResID;
    }
    [DataContract]
    public class RetFindJobResByID : ServerReturn
    {
        [DataMember]
        public int Status;
        [DataMember]
        public int ResID;
        [DataMember]
        public int Type;
        [DataMember]
        public DateTime Version;
        [DataMember]
        public int ParentID;
    }
}
