/*
 * Holds the pixel size, resolution and a few flags for one page, and derives a bounding box and
 * resolution string from them. Only the fields marked as data members are serialized; BBox and
 * Resolution are recomputed on every read.
 */
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Xml.Serialization;

namespace Beldevo.Brabetra.Stock {
    [System.Runtime.Serialization.DataContract]
    public class DotFilePageInfo : ResDetail {
        private int width;
        private int height;
        private float resX;
        private float resY;
        private string aCurve;
        private bool isInner;

        /// <summary>
        /// New instances start with IsInner set to true; the other fields keep their zero or null
        /// defaults.
        /// </summary>
        public DotFilePageInfo() {
            this.IsInner = true;
        }

        [System.Runtime.Serialization.DataMember]
        public int Width {
            get { return width; }
            set { width = value; }
        }

        [System.Runtime.Serialization.DataMember]
        public int Height {
            get { return height; }
            set { height = value; }
        }

        [System.Runtime.Serialization.DataMember]
        public float ResX {
            get { return resX; }
            set { resX = value; }
        }

        [System.Runtime.Serialization.DataMember]
        public float ResY {
            get { return resY; }
            set { resY = value; }
        }

        /// <summary>
        /// Converts pixels to points at 72 per inch, e.g. width 2400 at ResX 300 gives 8 inches, so
        /// 576. Invariant culture keeps '.' as the decimal separator on any locale.
        /// </summary>
        public string BBox {
            get { return string.Format(CultureInfo.InvariantCulture, "{0} {1}"
                , width / resX * 72, height / resY * 72); }
        }

        /// <summary>
        /// The casts truncate, so 299.9 is written as 299.
        /// </summary>
        public string Resolution {
            get { return string.Format(CultureInfo.InvariantCulture, "{0} {1}"
                , (int)resX, (int)resY); }
        }

        [System.Runtime.Serialization.DataMember]
        public string AntiCurve {
            get { return aCurve; }
            set { aCurve = value; }
        }

        [System.Runtime.Serialization.DataMember]
        public bool IsInner {
            get { return isInner; }
            set { isInner = value; }
        }
    }
}
