/*
 * Defines contracts for managing stores within a job: adding, deleting, updating, listing, finding
 * by name or ID, and verifying. The replies carry one StoreInfo, an array of them, or a
 * verification flag.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// StoreInfo is [Serializable] rather than a data contract, so every field goes on the wire. It
    /// is not a ServerReturn, so it travels only inside RetStoreInfo and RetStoreListInfo.
    /// </summary>
    [Serializable]
    public class StoreInfo
    {
        public Int32 StoreID;         // 图像编号   
        public Int32 JobID;           //作业编号
        public String Path;           // 图像路径
        public String Name;           // Store名称
        public String Creator;
        public String Description;
        public DateTime CreateTime;         //创建时间

        public Byte Index;             // Index 字段, 提供预定义的分类信息(如终审图, 胶片图, 页版图等)
    }

    [DataContract]
    public class AddStoreReq : ClientRequest
    {
        /// <summary>
        /// AddStoreReq carries no StoreID, Path, CreateTime or Index; the client supplies only the
        /// job, name, creator and description.
        /// </summary>
        [DataMember]
        public Int32 JobID;
        [DataMember]
        public String Name;
        [DataMember]
        public String Creator;
        [DataMember]
        public String Description;
    }

    
    [DataContract]
    public class DeleteStoreReq : ClientRequest
    {
        [DataMember]
        public Int32 StoreID;
    }


    [DataContract]
    public class UpdateStoreReq : ClientRequest
    {
        /// <summary>
        /// For an existing store, only Description and Index can be sent; name and path are not
        /// members of this request.
        /// </summary>
        [DataMember]
        public Int32 StoreID;
        [DataMember]
        public String Description;
        [DataMember]
        public Byte Index;
    }

    [DataContract]
    public class GetStoreListReq : ClientRequest
    {
        [DataMember]
        public Int32 JobID;
    }

    [DataContract]
    public class FindStoreByNameReq : ClientRequest
    {
        [DataMember]
        public Int32 JobID;
        [DataMember]
        public String Name;
    }

    [DataContract]
    public class FindStoreByIDReq : ClientRequest
    {
        [DataMember]
        public Int32 StoreID;
    }

    [DataContract]
    public class VerifyStoreReq : ClientRequest
    {
        [DataMember]
        public Int32 StoreID;
    }
     
     [DataContract]
    public class RetVerifyStore: ServerReturn
    {
        [DataMember]
        public Boolean VerifyResult;
    }

    [DataContract]
    public class RetStoreInfo : ServerReturn
    {
        [DataMember]
        public StoreInfo Info;
    }
    
    [DataContract]
    public class RetStoreListInfo : ServerReturn
    {
        [DataMember]
        public StoreInfo[] Infos;
    }

}
