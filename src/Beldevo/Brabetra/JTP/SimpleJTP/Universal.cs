/*
 * Data model for merging PDF pages: MergePage describes one placed page, MergeFace groups pages
 * into a face, and MergeSig groups faces. IMerge collects pages, faces, signatures and resource
 * indexes, together with the destination PDF and an integer merge type. MergeType names four
 * output layouts, from one PDF per page to one multi-page PDF per signature, plus alias members.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// One page placed into the merged output. ClipBox, CTM and BBox are float arrays whose lengths
    /// are not checked here.
    /// </summary>
    [Serializable]
    public class MergePage
    {
        /// <summary>PDF文件绝对路径</summary>
        public string PathName { get; set; }

        /// <summary>文件的第几页</summary>
        public int PageNumber { get; set; }

        /// <summary>页面次序号，ps5拼大版的次序号</summary>
        public int Ord { get; set; }

        /// <summary>true为有内容的页</summary>
        public bool IsDoc { get; set; }

        /// <summary>边线页</summary>
        public bool IsMark
        {
            // Computed from IsDoc rather than stored, so a page is always exactly one of content
            // or mark, and setting IsDoc flips IsMark.
            get
            {
                return !IsDoc;
            }
        }

        /// <summary>对应2010版ps5：PageOrigOnMedia;对应2011之后版本：LockOrg</summary>
        public int bLockOrg { get; set; }

        /// <summary>文件的剪裁框</summary>
        public float[] ClipBox { get; set; }

        /// <summary>文件中定位信息</summary>
        public float[] CTM { get; set; }

        /// <summary>文件在版心中的位置</summary>
        public float[] BBox { get; set; }

        /// <summary>是否可以分离，版心中的阅读环</summary>
        public bool IsSep { get; set; }
    }

    /// <summary>
    /// A face that groups its pages. ResIndex points into the IMerge page collection, while ResID
    /// is a separate ID set after paging.
    /// </summary>
    [Serializable]
    public class MergeFace
    {
        /// <summary>存在于IMerge pages集合中的索引</summary>
        public int ResIndex { get; set; }

        /// <summary>小面名称</summary>
        public string FaceName { get; set; }

        /// <summary>大面名称</summary>
        public string SideName { get; set; }

        /// <summary>boundingBox</summary>
        public float[] BBox { get; set; }

        /// <summary>小面中的内容</summary>
        public MergePage[] Pages { get; set; }

        /// <summary>分页后的对象ID</summary>
        public int ResID { get; set; }
    }

    /// <summary>
    /// Top level of the hierarchy: a named signature that holds its faces.
    /// </summary>
    [Serializable]
    public class MergeSig
    {

        /// <summary>整料名称</summary>
        public string SigName { get; set; }

        /// <summary>整料中的小面信息</summary>
        public MergeFace[] Faces { get; set; }

    }
}

/* 合并类型区分： */
namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    /// <summary>
    ///合并类型区分 
    /// </summary>
    public enum MergeType
    {
        /// <summary>非内嵌 每页一个PDF</summary>
        SinglePDFToMultiPDF,
        /// <summary> 导引到单PDF</summary>
        SheetToSinglePDF,
        /// <summary>生成多个多页PDF（每大面一个）</summary>
        SheetToMultiPDF,
        /// <summary>生成多个多页PDF（每整料一个）</summary>
        SheetToMultiPDFPerSig,
        // 013 的名称
        PAGE = SinglePDFToMultiPDF, SURFACE = SheetToSinglePDF, SHEET = SheetToMultiPDF, PERSIG = SheetToMultiPDFPerSig
    }

    /// <summary>
    ///合并接口
    /// </summary>
    public interface IMerge
    {
        /// <summary>文件页</summary>
        MergePage[] Pages { get; set; }
        /// <summary>小面</summary>
        MergeFace[] Faces { get; set; }
        /// <summary>整料集合</summary>
        MergeSig[] Sigs { get; set; }

        /// <summary>对应输入PDF 级数</summary>
        int[] ResIndex { get; set; }

        /// <summary>目的PDF</summary>
        string DestPathName { get; set; }

        /// <summary>目的PDF页</summary>
        int DestPDFDocNumber { get; set; }

        /// <summary>合并类型</summary>
        int nMergeType { get; set; }

        /// <summary>添加页</summary>
        void AddPage(MergePage page);

        /// <summary>添加小面</summary>
        void AddFace(MergeFace face);

        /// <summary>添加整料</summary>
        void AddSig(MergeSig sig);

        /// <summary>添加页对应的文件</summary>
        void AddRes(int index);

        /// <summary> SinglePDFPerEachPage 的情况下，thumbnail生成对应的文件名</summary>
        string GetChildDestPathName(int index);
    }
}
