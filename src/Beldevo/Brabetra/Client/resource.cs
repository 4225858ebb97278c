/*
 * Data contracts for reading and editing a node's input and output resources, adding source and
 * INX files, querying a job's resources by type, and fetching back info, plus generic single-value
 * replies such as RetInt and RetStrList. ResInfo is [Serializable], so every one of its fields
 * travels inside RetResInfo. ResTypeCode gathers integer resource type constants. The Type and
 * ResType fields here are plain ints, not that class.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class GetNodeInput : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public ResSortType SortType;
        [DataMember]
        public bool Descent;
    }
    [DataContract]
    public class SetNodeInput : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int[] Input;
    }
    [DataContract]
    public class GetNodeOutput : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public ResSortType SortType;
        [DataMember]
        public bool Descent;
    }

    [Serializable]
    public class ResInfo
    {
        public int ResID;
        public int Type;
        public DateTime Version;
        public int ParentID;
        public int Status;
    }
    [DataContract]
    public class RetResInfo : ServerReturn
    {
        [DataMember]
        public ResInfo[] Info;
    }

    [DataContract]
    public class RetResID : ServerReturn
    {
        [DataMember]
        public int ResID;
    }

    [DataContract]
    public class RetString : ServerReturn
    {
        [DataMember]
        public string Value;
    }

    [DataContract]
    public class RetInt : ServerReturn
    {
        [DataMember]
        public int Value;
    }

    [DataContract]
    public class RetIntList : ServerReturn
    {
        [DataMember]
        public int[] Value;
    }
    [DataContract]
    public class RetStrList : ServerReturn
    {
        [DataMember]
        public string[] Value;
    }

    /// <summary>
    /// No fields of its own, so only whatever ClientRequest carries is sent.
    /// </summary>
    [DataContract]
    public class GetBlankID : ClientRequest
    {
    }

    [DataContract]
    public class AddSrcFile : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public string[] PathName;
    }

    /// <summary>
    /// Constants are compiled into every caller, so changing a value requires those callers to be
    /// rebuilt too. The codes are not contiguous: 5, 6 and 9 through 11 are not assigned in this
    /// class.
    /// </summary>
    public class ResTypeCode
    {
        public const int FilePDL = 1;//文件
        public const int PagePDF = 2;//页
        public const int PagePDFInFile = 3;//文件中的页

        public const int FilePDF = 4;
        public const int INX = 7;
        public const int LayoutSurface = 8;
        public const int PageDot = 12;
        public const int DotFile = 13;

        public const int CustomMarkPDF =161;
    }
    [DataContract]
    public class GetResInfo : ClientRequest
    {
        [DataMember]
        public int JobID;
        [DataMember]
        public int ResType;
        [DataMember]
        public ResSortType SortType;
        [DataMember]
        public bool Descent;
    }

    [DataContract]
    public class RemoveNodeInput : ClientRequest
    {
        [DataMember]
        public int NodeID;
        [DataMember]
        public int[] ResID;
    }

    [DataContract]
    public class GetBackInfo : ClientRequest
    {
        [DataMember]
        public string jtPath;
    }

    [DataContract]
    public class Office2PSInfo : ClientRequest
    {
        [DataMember]
        public string strOfficeFile;
        [DataMember]
        public string strTmpFileName;
        [DataMember]
        public string strPrinterName;
    }

    [DataContract]
    public class AddInxFile : ClientRequest
    {
        /// <summary>
        /// Unlike most requests here, these members are lowercase, so they serialize as jobID,
        /// nodeID, name and path, and the receiving side must match that casing exactly.
        /// </summary>
        [DataMember]
        public int jobID;
        [DataMember]
        public int nodeID;
        [DataMember]
        public string name;
        [DataMember]
        public string path;
    }


    [DataContract]
    public class RetBackInfo : ServerReturn
    {
        /// <summary>
        /// Both values arrive as strings; createTime is not a DateTime, so any parsing is up to the
        /// reader.
        /// </summary>
        [DataMember]
        public string creator;
        [DataMember]
        public string createTime;
    }
}
