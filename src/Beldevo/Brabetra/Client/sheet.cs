/*
 * Data contracts for page, surface and dot resource details, and for editing them: spot colors,
 * page type, part, color mode, creep, page status queries and marks. RetResDetail returns an array
 * typed as the abstract ResInfoDetail. The KnownType list on that base is what lets
 * DataContractSerializer write and read the five concrete detail classes through it. SpotClient is
 * [Serializable], so all its fields travel inside ModifySpot.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// Fields serialize under their lowercase names, so renaming any of them changes the ModifySpot
    /// wire format.
    /// </summary>
    [Serializable]
    public class SpotClient
    {
        public string name;
        public bool output;
        public float angle;
        public float c;
        public float m;
        public float y;
        public float k;
    }

    [DataContract]
    public class ModifySpot : ClientRequest
    {
        [DataMember]
        public int ResID;
        [DataMember]
        public bool UpdateAll;
        [DataMember]
        public int Usage;
        [DataMember]
        public string CatName;

        /// <summary>
        /// Both arrays use SpotClient, so one shape serves spots in the page and special colors
        /// alike.
        /// </summary>
        [DataMember]
        public SpotClient[] SpotInPage;
        [DataMember]
        public SpotClient[] SpecialColor;
    }

    [DataContract]
    public class GetResDetail : ClientRequest
    {
        [DataMember]
        public int[] ResID;
    }

    /// <summary>
    /// Leaving a detail class off this list makes serializing an instance of it through
    /// ResInfoDetail fail with a SerializationException, so a new subclass needs its own KnownType
    /// line here.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PagePDFDetail))]
    [KnownType(typeof(SurfaceDetail))]
    [KnownType(typeof(DotPageDetail))]
    [KnownType(typeof(SrcFileDetail))]
    [KnownType(typeof(DotFileDetail))]

    public abstract class ResInfoDetail
    {
        [DataMember]
        public int JobID;
    }
    [DataContract]
    public class SrcFileDetail : ResInfoDetail
    {
        [DataMember]
        public string PathName;
    }
    [DataContract]
    public class PagePDFDetail : ResInfoDetail
    {
        [DataMember]
        public string PathName;
        [DataMember]//0 为原始 PDF，其它为 PML 结果
        public int PageNo;

        [DataMember]//原始页码
        public int OrgPageNo;

        [DataMember]
        public int TypeCode;//规定：奇数为内文，偶数为封面
        [DataMember]
        public int TypePageNo;
        [DataMember]
        public int PageFlags;
        [DataMember]
        public string SrcFileName;
        [DataMember]
        public string PartName;
        [DataMember]
        public string ReplacedByName;
        [DataMember]
        public int ColorMode;
        [DataMember]
        public int Creep;
    }

    [DataContract]
    public class SetPageType : ClientRequest
    {
        [DataMember]
        public int TypeCode;
        [DataMember]
        public int StartPageNo;
        [DataMember]
        public int[] PageResID;
    }
    [DataContract]
    public class SetPart : ClientRequest
    {
        [DataMember]
        public string PartName;
        [DataMember]
        public int[] PageResID;
    }
    [DataContract]
    public class ChangeColor : ClientRequest
    {
        [DataMember]
        public int[] ResID;
        [DataMember]
        public int ColorMode;//2->normal 1->Gray
    }
    [DataContract]
    public class ChangeCreep : ClientRequest
    {
        [DataMember]
        public int[] ResID;
        [DataMember]
        public int Creep;
    }
    [DataContract]
    public class GetPagePreflyStatus : ClientRequest
    {
        [DataMember]
        public int[] ResID;
    }
    [DataContract]
    public class RetPagePreflyStatus : ServerReturn
    {
        [DataMember]
        public int[] Status;
    }

    [DataContract]
    public class SurfaceDetail : ResInfoDetail
    {
        [DataMember]
        public int SigNo;
        [DataMember]
        public int SheetNo;
        [DataMember]
        public bool isBack;
        [DataMember]
        public string PathName;
        [DataMember]
        public string DisplayName;
        [DataMember]
        public string ReplacedByName;
        [DataMember]//对应的 PDF(包括自定义页)文件，只有自动生成的 surface 中该字段有输出
        public int PdfResID;
    }

    [DataContract]
    public class DotFileDetail : ResInfoDetail
    {
        [DataMember]//DotReflect 文件
        public string PathName;
        [DataMember]//CMYK 的颜色数据，0.0f~100.0f
        public string Color;
    }
    [DataContract]
    public class DotPageDetail : ResInfoDetail
    {
        [DataMember]//0 为原始 PDF，其它为 PML 结果
        public string PageName;
        /// <summary>
        /// One color string per entry, unlike DotFileDetail, which carries a single string.
        /// </summary>
        [DataMember]//CMYK 的颜色数据，0.0f~100.0f
        public string[] Colors;
        /// <summary>
        /// At 300 dpi, for example, this would be 300 / 25.4 ≈ 11.81 pixels per millimetre.
        /// </summary>
        [DataMember]//单位：像素/毫米
        public float ResX;
        [DataMember]
        public float ResY;
        /// <summary>
        /// BBox is a string here, unlike the float[] BBox in NodeInfo and PositionNode.
        /// </summary>
        [DataMember]
        public string BBox;
        [DataMember]
        public bool isInner;
        [DataMember]//0 表示以 blocks 输入，1 表示以 spots 输入
        public int DisplayType;
        [DataMember]
        public string[] DisplayName;
    }


    [DataContract]
    public class RetResDetail : ServerReturn
    {
        /// <summary>
        /// Each element may be any of the five detail classes, so a reader must check the runtime
        /// type, for example PagePDFDetail, to reach its extra fields.
        /// </summary>
        [DataMember]
        public ResInfoDetail[] Info;
    }

    [DataContract]
    public class AddMark : ClientRequest
    {
        [DataMember]
        public int ResID;
        [DataMember]
        public string MarkName;
    }

    [DataContract]
    public class DeleteMark : ClientRequest
    {
        /// <summary>
        /// Deletion takes the mark's own resource ID, while AddMark takes a ResID and a name.
        /// </summary>
        [DataMember]
        public int MarkResID;
    }
    [DataContract]
    public class GetMarkID : ClientRequest
    {
        [DataMember]
        public string MarkFileName;
    }
}
