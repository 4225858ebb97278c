/*
 * Defines queries for a page's colours by path and page number, and for page, surface and dot-file
 * details by resource ID; the replies carry file metadata. Surface replies nest ContentInfo
 * entries. ContentInfo has no protocol base class, so the known-type scan never lists it, and it
 * travels only as elements of RetSurfaceInfo.Contents.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    [DataContract]
    public class GetPageColors : ClientRequest
    {
        /// <summary>
        /// GetPageColors identifies a page by file path and page number, while the other three
        /// requests here take only a resource ID.
        /// </summary>
        [DataMember]
        public String PathName;
        [DataMember]
        public Int32 PageNo;
    }

    [DataContract]
    public class GetPageInfo : ClientRequest
    {
        [DataMember]
        public Int32 ResID;
    }

    [DataContract]
    public class GetSurfaceInfo : ClientRequest
    {
        [DataMember]
        public Int32 ResID;
    }

    [DataContract]
    public class GetDotFileInfo : ClientRequest
    {
        [DataMember]
        public Int32 ResID;
    }

    #region 返回值
    [DataContract]
    public class RetPageInfo : ServerReturn
    {
        [DataMember]
        public String PathName;
        [DataMember]
        public String PDLFile;
        [DataMember]
        public Int32 PageNo;
        [DataMember]
        public Int32 FileSize;
        /// <summary>
        /// LastUpdate is a DateTime here and in RetDotFileInfo. It is a string in ContentInfo and
        /// RetSurfaceInfo, where it carries whatever text the sender put in.
        /// </summary>
        [DataMember]
        public System.DateTime LastUpdate;
        /// <summary>
        /// BBox is a float array here but a single string in RetDotFileInfo.
        /// </summary>
        [DataMember]
        public float[] BBox;
        [DataMember]
        public string[] SepColor;
        [DataMember]
        public Int32 SpotUsage;
        /// <summary>
        /// DataContractSerializer writes the dictionary as a list of key and value pairs, each spot
        /// name paired with a float array.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.Dictionary<string, float[]> Spots;
        [DataMember]
        public String PDFVersion;
    }

    [DataContract]
    public class ContentInfo
    {
        [DataMember]
        public bool IsBlank;
        [DataMember]
        public String FileName;
        [DataMember]
        public float Width;
        [DataMember]
        public float Height;
        [DataMember]
        public int FileSize;
        [DataMember]
        public String LastUpdate;
        [DataMember]
        public int PageNo;
    }

    [DataContract]
    public class RetSurfaceInfo : ServerReturn
    {
        [DataMember]
        public String SurfacePath;
        [DataMember]
        public Int32 Side;
        [DataMember]
        public float Width;
        [DataMember]
        public float Height;
        [DataMember]
        public String LastUpdate;
        [DataMember]
        public ContentInfo[] Contents;
    }

    [DataContract]
    public class RetDotFileInfo : ServerReturn
    {
        [DataMember]
        public String PathName;
        [DataMember]
        public System.DateTime LastUpdate;
        [DataMember]
        public String SeparationName;
        [DataMember]
        public float ResolutionX;
        [DataMember]
        public float ResolutionY;
        [DataMember]
        public int Width;
        [DataMember]
        public int Height;
        [DataMember]
        public String BBox;
        /// <summary>
        /// FileSize is Int64 here but Int32 in RetPageInfo and ContentInfo, which caps those two at
        /// 2,147,483,647.
        /// </summary>
        [DataMember]
        public Int64 FileSize;
        [DataMember]
        public String ScreeningFamily;
        [DataMember]
        public float Angle;
        [DataMember]
        public int Frequency;
        [DataMember]
        public int GrayscaleLevel;
        [DataMember]
        public float FrequencyPointSize;
        [DataMember]
        public String TransferCurveSet;
        [DataMember]
        public String TuneCurveSet;
        [DataMember]
        public String IntendedCurveSet;
        [DataMember]
        public String DotGainCurveSet;
    }
    #endregion
}
