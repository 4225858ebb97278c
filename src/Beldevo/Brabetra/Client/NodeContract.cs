/*
 * Defines request and reply pairs for three operations: committing a node's resources for a user,
 * which returns a process ID; checking whether a resource name exists; and turning a UNC path into
 * a local path.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Beldevo.Brabetra.Client
{
    #region Commit
    [DataContract]
    public class NodeCommit : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int UserID;
        [DataMember]
        public int[] ResID;
    }

    [DataContract]
    public class RetNodeCommit : ServerReturn
    {
        [DataMember]
        public int ProcID;
    }
    #endregion

    #region ResNameExists
    [DataContract]
    public class ResNameExists : ClientRequest
    {
        [DataMember]
        public String resName;
    }

    [DataContract]
    public class RetResNameExits : ServerReturn
    {
        /// <summary>
        /// The answer is an int ID, not a bool. RetResNameExits goes on the wire under that exact
        /// spelling.
        /// </summary>
        [DataMember]
        public int ID;
    }
    #endregion

    #region PathLocal
    [DataContract]
    public class PathLocal : ClientRequest
    {
        [DataMember]
        public String UncPath;
    }

    [DataContract]
    public class RetPathLocal : ServerReturn
    {
        [DataMember]
        public String LocalPath;
    }
    #endregion
}
