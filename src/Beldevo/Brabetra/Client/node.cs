/*
 * Data contracts for listing the nodes of a job, reading a node's NodeInfo, and changing a node's
 * position, alias, JTP, named properties or abort state, plus a process state query. NodeInfo is a
 * [Serializable] class rather than a data contract. When it travels inside RetNodeInfo, every
 * field is serialized, not an opt-in subset.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [Serializable]
    public class NodeInfo
    {
        /// <summary>
        /// Every field here, including IsPMPSpecial, is serialized under its own name, so renaming
        /// or removing one changes the wire format of RetNodeInfo.
        /// </summary>
        public int NodeID;
        public int NodeType;
        public int JtpID;
        public string Alias;
        public bool Hold;
        public int JobID;
        public int JobNodeID;
        public float[] BBox;
        public int Status;
        public int[] Parents;

        public bool IsPMPSpecial;
    }

    [DataContract]
    public class GetNodeList : ClientRequest
    {
        [DataMember]
        public int JobID;
    }
    [DataContract]
    public class RetNodeList : ServerReturn
    {
        [DataMember]
        public int[] NodeIDs;
    }
    [DataContract]
    public class GetNodeInfo : ClientRequest
    {
        [DataMember]
        public int NodeID;
    }
    [DataContract]
    public class RetNodeInfo : ServerReturn
    {
        [DataMember]
        public NodeInfo Info;
    }
    [DataContract]
    public class PositionNode : ClientRequest
    {
        [DataMember]
        public int NodeID;
        /// <summary>
        /// Same float[] shape as NodeInfo.BBox, and its length is not checked by this contract.
        /// </summary>
        [DataMember]
        public float[] BBox;
    }
    [DataContract]
    public class RenameNode : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public string Alias;
    }
    [DataContract]
    public class SetNodeJTP : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int JTPID;
    }

    [DataContract]
    public class SetNodeProp : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public string Name;
        [DataMember]
        public string Value;
    }

    [DataContract]
    public class GetNodeProp : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public string Name;
    }

    [DataContract]
    public class AbortNode : ClientRequest
    {
        [DataMember]
        public int NodeID;

        [DataMember]
        public AbortType nAbortType;
    }

    [DataContract]
    public class GetNodeID : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int JTPID;
    }

    [DataContract]
    public class GetProcessState : ClientRequest
    {
        [DataMember]
        public int JobID;

        [DataMember]
        public int ProcessID;

        [DataMember]
        public int Type;
    }

    [DataContract]
    public class RetProcessState : ServerReturn
    {
        [DataMember]
        public byte FinishTag;

        /// <summary>
        /// Each tag is a byte rather than a bool, so values other than 0 and 1 can travel.
        /// </summary>
        [DataMember]
        public byte CancleTag;

        [DataMember]
        public byte ErrorTag;
    }
}
