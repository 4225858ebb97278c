/*
 * Defines a zip request naming a node, process, job, input resource and path, answered by a reply
 * whose ZipOk flag reports the outcome.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    #region Zip
    [DataContract]
    public class ZipRequest : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int ProcID;
        [DataMember]
        public int JobID;
        [DataMember]
        public int ResIn;
        [DataMember]
        public String PathName;
    }

    [DataContract]
    public class RetZipRequest : ServerReturn
    {
        [DataMember]
        public bool ZipOk;
    }
    #endregion
}
