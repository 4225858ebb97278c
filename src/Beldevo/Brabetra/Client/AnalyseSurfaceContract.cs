/*
 * Defines a request to analyse a named surface, identified by resource, node, job and
 * node-within-job numbers, and a reply carrying an integer result and a list of page IDs.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class AnalyseSurface : ClientRequest
    {
        [DataMember]
        public int ResID = 0;
        [DataMember]
        public int NodeID;
        [DataMember]
        public int JobID;
        [DataMember]
        public int NodeIDInJob;
        [DataMember]
        public string SurfaceName;
    }

    [DataContract]
    public class RetAnalyseSurface : ServerReturn
    {
        [DataMember]
        public int Result;
        [DataMember]
        public int[] PageIDList;
    }
}
