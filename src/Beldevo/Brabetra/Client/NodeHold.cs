/*
 * Defines a request that sets a node's Hold flag on behalf of a given user.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Beldevo.Brabetra.Client
{
    #region NodeHold
    [DataContract]
    public class NodeHold : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public bool Hold;
        [DataMember]
        public int UserID;
    }
    #endregion
}
