/*
 * Data contracts to poll an asynchronous operation by Guid, destroy a job, and move files listed
 * by string ID to a new path.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class RetAsyncOP : ServerReturn
    {
        [DataMember]
        public Guid ID;
        /// <summary>
        /// Nullable, so a reply can carry no result at all, serialized as nil, which a plain 0
        /// could not express.
        /// </summary>
        [DataMember]
        public int? Result;
        [DataMember]
        public int Progress;
    }
    [DataContract]
    public class PollAsyncOP : ClientRequest
    {
        [DataMember]
        public Guid ID;
    }

    [DataContract]
    public class DestroyJob : ClientRequest
    {
        [DataMember]
        public int JobID;
    }

    [DataContract]
    public class HFFileMoveRequest : ClientRequest
    {
        [DataMember]
        public string[] strID;
        [DataMember]
        public string strNewPath;
    }

    [DataContract]
    public class RetHFFileMove : ServerReturn
    {
        [DataMember]
        public int Value;
    }
}
