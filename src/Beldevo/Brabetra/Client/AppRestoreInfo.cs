/*
 * Holds the request and reply contracts for saving a job to a directory and for restoring a job
 * from a resource file or from a skeleton file, plus a request naming a marks path. Every class
 * derives from ClientRequest or ServerReturn and carries its own [DataContract]. That attribute is
 * what lets the base type's known-type scan find the class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class BackupingJob : ClientRequest
    {
        [DataMember]
        public int JobID { get; set; }
        [DataMember]
        public string saveDir { get; set; }
    }

    [DataContract]
    public class BackupRet : ServerReturn
    {
        /// <summary>
        /// FileName is a char array, not a string. Sucessed here and Successed in RestoreRet are
        /// each sent under that exact spelling, so renaming either one breaks the match with the
        /// peer.
        /// </summary>
        [DataMember]
        public char[] FileName { get; set; }
        [DataMember]
        public bool Sucessed { get; set; }
    }

    [DataContract]
    public class BackupMarks : ClientRequest
    {
        [DataMember]
        public String path { get; set; }
    }

    [DataContract]
    public class RestoringJob : ClientRequest
    {
        [DataMember]
        public int JobID { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public int ProductInfo { get; set; }
        [DataMember]
        public string ResFilePath { get; set; }
        [DataMember]
        public List<int[]> NodeJTPMap { get; set; }
        [DataMember]
        public int OldJObID { get; set; }
    }

    [DataContract]
    public class Restore46Job : ClientRequest
    {
        [DataMember]
        public int JobID { get; set; }
        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public int ProductInfo { get; set; }
        [DataMember]
        public string SkeletonFile { get; set; }
        [DataMember]
        public List<int[]> NodeJTPMap { get; set; }
    }

    [DataContract]
    public class RestoreRet : ServerReturn
    {
        [DataMember]
        public bool Successed { get; set; }
    }
}
