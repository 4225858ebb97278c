/*
 * Defines contracts for clipping. They create a clip node in a job and clip an X, Y, Width, Height
 * region of a resource into a named destination file for a node. They also attach resource IDs to
 * a node and check whether a destination file already exists.
 */
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class CreateClipNode : ClientRequest
    {
        [DataMember]
        public int JobID;
    }

    [DataContract]
    public class RetCreateClipNode : ServerReturn
    {
        [DataMember]
        public int NodeID;
    }

    [DataContract]
    public class DoClip : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int ResID;
        [DataMember]
        public string DesFileName;
        [DataMember]
        public float X;
        [DataMember]
        public float Y;
        [DataMember]
        public float Width;
        [DataMember]
        public float Height;
    }

    [DataContract]
    public class RetDoClip : ServerReturn
    {
        /// <summary>
        /// Result and FileExist are plain ints, so the contract itself puts no limit on what value
        /// comes back.
        /// </summary>
        [DataMember]
        public int Result;
    }

    [DataContract]
    public class WriteRefIn : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int[] ResID;
    }

    [DataContract]
    public class CheckExist : ClientRequest
    {
        [DataMember]
        public int SrcResID;
        [DataMember]
        public int NodeID;
        [DataMember]
        public string DesFileName;
    }

    [DataContract]
    public class RetCheckExist : ServerReturn
    {
        [DataMember]
        public int FileExist;
    }
}
