/*
 * Defines a request naming a job and a resource file path, and another naming a job and an integer
 * resource type.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class NodeResInfo : ClientRequest 
    { 
        [DataMember]
        public int JobID { get; set; }
        [DataMember]
        public string ResFilePath { get; set; }
    }

    [DataContract]
    public class DelRestoreRes : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int ResType;
    }
}
