/*
 * Defines contracts for page separations: fetching a resource's separation details and merging
 * separation PDFs into an output file.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Beldevo.Brabetra.Client;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// SepInfoResult uses [Serializable] rather than [DataContract], so the serializer writes all
    /// of its fields without needing DataMember marks.
    /// </summary>
    [Serializable]
    public class SepInfoResult
    {
        public Int32 Min;			    //序数
        public Int32 Max;			    //版数
        public String PdlFile;	        //分色版文件名
        public String[] Colors;
    }

    [DataContract]
    public class GetSepInfo : ClientRequest
    {
        [DataMember]
        public Int32 PageResID = 0;		//要分色版的菲林资源ID
    }

    [DataContract]
    public class RetSepInfo : ServerReturn
    {
        [DataMember]
        public SepInfoResult Info;
    }

    [DataContract]
    public class MergeSepPDF : ClientRequest
    {
        /// <summary>
        /// The initializer runs only when the sender constructs the object. A received instance
        /// still reads 0 if the member is absent, because that is the int default.
        /// </summary>
        [DataMember]
        public Int32 PageResID = 0;		// 要合并的菲林资源ID
        [DataMember]
        public String PdlFile;			// 分色版文件名
        [DataMember]
        public String DstFile;			// 输出文件名称
        [DataMember]
        public Int32 Head;	            // 序数
        [DataMember]
        public Int32 Tail;				// 版数
        [DataMember]
        public Int32 Step;			    // 增步
        [DataMember]
        public Int32 Group;			    // 合版步数
        [DataMember]
        public String SepList;	        // 色版名列表 注：亮金银, 黑, 白
        [DataMember]
        public String PlaceHolder;	    // 合版占位符描述信息(38,459)-(58,529),(2,1)
    }
    
}
