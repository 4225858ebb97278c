/*
 * Defines requests that link or unlink a parent and child node within a job, each carrying Head
 * and Tail values. It also defines requests that save or fetch lines for a StartID to EndID range
 * in a job, with the fetched text returned as one string in RetLineInfo.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    #region NodeChain
    [DataContract]
    public class NodeChain : ClientRequest
    {
        [DataMember]
        public int ParentID;
        [DataMember]
        public int ChildID;
        [DataMember]
        public int Head;
        [DataMember]
        public int Tail;
        [DataMember]
        public int JobID;
    }
    #endregion

    #region NodeChainBreak
    /// <summary>
    /// NodeChainBreak has exactly the same members as NodeChain. It is serialized under its own
    /// type name, so the two requests stay distinguishable on the wire.
    /// </summary>
    [DataContract]
    public class NodeChainBreak : ClientRequest
    {
        [DataMember]
        public int ParentID;
        [DataMember]
        public int ChildID;
        [DataMember]
        public int Head;
        [DataMember]
        public int Tail;
        [DataMember]
        public int JobID;
    }
    #endregion

    #region SaveProcLine
    [DataContract]
    public class SaveLine : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int StartID;
        [DataMember]
        public int EndID;
        [DataMember]
        public string[] Content;
    }
    #endregion

    #region GetProcLine
    [DataContract]
    public class GetLine : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int StartID;
        [DataMember]
        public int EndID;
    }

    [DataContract]
    public class RetLineInfo : ServerReturn
    {
        [DataMember]
        public string RetStr;
    }
    #endregion
}
