/*
 * Serializable detail for a PDF page: size, bounding box, separations, version, color mode, type
 * and spot colors, plus a free-form dictionary of extra values. TypeInfo and ExtInfos are created
 * on first read, so callers never see them null, even when they are absent from the serialized
 * data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    [DataContract]
    public class PagePDFInfo : ResDetail
    {
        [DataMember]
        public int FileSize { get; set; }

        [DataMember]
        public float[] BBox { get; set; }

        /// <summary>
        /// True when any separation colors are listed; SepColor must not be null.
        /// </summary>
        public bool isPreSeparated { get { return SepColor.Length > 0; } }
        [DataMember]
        public string[] SepColor { get; set; }

        [DataMember]
        public int PDFVersion { get; set; }

        [DataMember]
        public int SpotUsage { get; set; }

        [DataMember]
        public int ColorMode { get; set; }

        private PageTypeInfo _typeInfo;
        [DataMember]
        public PageTypeInfo TypeInfo
        {
            get
            {
                if (_typeInfo == null) _typeInfo = new PageTypeInfo();
                return _typeInfo;
            }
            set
            {
                _typeInfo = value;
            }
        }

        [DataMember]
        public int SubPageType { get; set; }

        [DataMember]
        public Dictionary<string, float[]> Spots { get; set; }
        public void AddSpot(string name, float c, float m, float y, float k)
        {
            // Spots must already exist. A repeated name replaces the earlier values, which are
            // stored in c, m, y, k order.
            Spots[name] = new float[] { c, m, y, k };
        }

        [DataMember]
        public string[] DotColors { get; set; }

        private Dictionary<string, object> _extInfos;
        [DataMember]
        public Dictionary<string, object> ExtInfos
        {
            get
            {
                if (_extInfos == null)
                {
                    _extInfos = new Dictionary<string, object>();
                }
                return _extInfos;
            }
            set
            {
                _extInfos = value;
            }
        }

    }
}
