using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// 备份中的一行 Nodes
    /// </summary>
    [DataContract]
    public class NodeBK
    {
        [DataMember]
        public int ID;
        [DataMember]
        public int JobID;
        [DataMember]
        public int NodeID;
        [DataMember]
        public string Alias;
        [DataMember]
        public Nullable<int> JtpID;
        [DataMember]
        public int NodeType;
        [DataMember]
        public string BBox;
        [DataMember]
        public int Status;
        [DataMember]
        public System.Xml.Linq.XElement Tag;
    }
}
