/*
 * Defines requests for copying pages to a destination node, including a preliminary step whose
 * reply returns an int array named Overwrites. It also defines a request to commit a node's
 * resources automatically for a user.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class PreCopyPage : ClientRequest
    {
        [DataMember]
        public int DestNodeID;
        [DataMember]
        public int[] PageIDs;
    }

    [DataContract]
    public class RetPreCopyPage : ServerReturn
    {
        [DataMember]
        public int[] Overwrites;
    }

    [DataContract]
    public class CopyPage : ClientRequest
    {
        [DataMember]
        public int DestNodeID;
        [DataMember]
        public int[] PageIDs;
    }

    [DataContract]
    public class StoreAutoCommit : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int UserID;
        [DataMember]
        public int[] ResID;
    }
}
