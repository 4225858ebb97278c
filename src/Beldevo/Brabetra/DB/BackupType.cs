using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// Backup form of a store row. On restore, StoreID is the old key in the store map and JobID is
    /// remapped. Name, Creator and Description are trimmed, so they must be non-null. Index is cast
    /// to byte, so 300 becomes 44 when unchecked.
    /// </summary>
    [DataContract]
    public class StoreBK
    {
        /// <summary>
        /// 备盘位目录ID
        /// </summary>
        [DataMember]
        public int StoreID;

        /// <summary>
        /// 作业ID
        /// </summary>
        [DataMember]
        public int JobID;

        /// <summary>
        /// 路径
        /// </summary>
        [DataMember]
        public string Path;

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// 创建者
        /// </summary>
        [DataMember]
        public string Creator;

        /// <summary>
        /// 创建时间
        /// </summary>
        [DataMember]
        public DateTime CreateTime;

        /// <summary>
        /// 介绍
        /// </summary>
        [DataMember]
        public string Description;

        /// <summary>
        /// 备盘位序号
        /// </summary>
        [DataMember]
        public int Index;
    }

    /// <summary>
    /// Backup form of a stored resource. On restore, StoreID and JobID are remapped. A ResID that
    /// is not in the resource map is kept as it is. StoredUser must be non-null. StoredCount is
    /// cast to short, so 40000 becomes -25536 when unchecked.
    /// </summary>
    [DataContract]
    public class StoreResBK
    {
        /// <summary>
        /// 备盘任务ID
        /// </summary>
        [DataMember]
        public int StoreResourceID;

        /// <summary>
        /// 作业ID
        /// </summary>
        [DataMember]
        public int JobID;

        /// <summary>
        /// 备盘位目录ID
        /// </summary>
        [DataMember]
        public int StoreID;

        /// <summary>
        /// 资源ID
        /// </summary>
        [DataMember]
        public int ResID;

        /// <summary>
        /// 备盘用户名
        /// </summary>
        [DataMember]
        public string StoredUser;
        /// <summary>
        /// 备盘时间
        /// </summary>
        [DataMember]
        public DateTime StoredTime;

        /// <summary>
        /// 备盘次数
        /// </summary>
        [DataMember]
        public int StoredCount;
    }
}
