/*
 * Contracts for PMP normalizer output: a request naming a ResID, JobID and NodeID, and a reply
 * carrying a list of resource IDs and a separate list of strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class GetPMPNormalizerOut : ClientRequest
    {
        [DataMember]
        public int ResID;

        [DataMember]
        public int JobID;
        [DataMember]
        public int NodeID;

    }

    [DataContract]
    public class RetPMPNormalizerOut : ServerReturn
    {
        [DataMember]
        public List<int> ResID;

        [DataMember]
        public List<string> ResList;
    }
}
