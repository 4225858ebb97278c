/*
 * Models an object placed on a surface, either content or a mark. Its serialized fields name a
 * page resource and its placement, while its PDF details come from the page resource set on Page
 * and are copied once into a cache.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Globalization;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// Surface中的对象信息
    /// </summary>
    [DataContract, KnownType(typeof(ContentObj)), KnownType(typeof(MarkObj))]
    public abstract class PlaceObj
    {
        private PagePDFInfo _pdfInfo;

        /// <summary>
        /// 页面资源ID
        /// </summary>
        [DataMember]
        public int ResID { get; set; }

        /// <summary>
        /// PDF的Box
        /// </summary>
        [DataMember]
        public string ClipBox { get; set; }

        /// <summary>
        /// 对象的矩阵, 即放在Surface里的位置
        /// </summary>
        [DataMember]
        public string CTM { get; set; }

        /// <summary>
        /// 是否标记
        /// </summary>
        [DataMember]
        public bool isMark { get; set; }

        /// <summary>
        /// Page is not a data member, so after deserialization it must be assigned before PDFInfo,
        /// PathName or PageNo is used.
        /// </summary>
        public PageFile Page { get; set; }

        public PagePDFInfo PDFInfo
        {
            get
            {
                // The lock makes concurrent first reads share one copy; later reads return the
                // cache even if Page has changed.
                lock (this)
                {
                    if (_pdfInfo != null)
                        return _pdfInfo;
                    _pdfInfo = Page.CopyInfo();
                    return _pdfInfo;
                }
            }
        }
        public string PathName
        {
            get { return Page.PathName; }
        }

        public float[] BBox
        {
            get { return PDFInfo.BBox; }
        }

        public string BBoxString()
        {
            // Invariant culture keeps a dot as the decimal separator, so 0, 0, 595.5, 842 becomes
            // 0 0 595.5 842.
            return String.Join(" ", BBox.Select(o => o.ToString(NumberFormatInfo.InvariantInfo)).ToArray());
        }

        public int PageNo
        {
            get { return Page.PageNo; }
        }

        public virtual string[] Separation { get { return PDFInfo.SepColor; } }

    }

    /// <summary>
    /// 内容
    /// </summary>
    [DataContract]
    public class ContentObj : PlaceObj
    { }

    /// <summary>
    /// 标记
    /// </summary>
    [DataContract]
    public class MarkObj : PlaceObj
    {
        public MarkObj()
        {
            // Deserialization does not run this constructor, so a deserialized mark takes isMark
            // from the data.
            isMark = true;
        }
    }
}
