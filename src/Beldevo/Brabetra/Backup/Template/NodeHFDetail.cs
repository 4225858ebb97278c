using System;
using System.Runtime.Serialization;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Template
{
    /// <summary>
    /// 热文件夹（HotFolder, 节点类型 -1）的节点参数
    /// </summary>
    [DataContract]
    public class NodeHFDetail : NodeDetail
    {
        [DataMember]
        public string[] Paths;
        [DataMember]
        public bool IncludeSubDir;
        [DataMember]
        public string[] Filters;
        [DataMember]
        public int Priority = 50;
        [DataMember]
        public string PostProcess;
    }
}
