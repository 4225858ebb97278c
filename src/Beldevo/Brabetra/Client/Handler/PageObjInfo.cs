/*
 * Carries what is known about one image placed on a page: the image-library record ID and name,
 * the page number, whether it is a custom watermark, its transform matrix, rotation, bounding and
 * clip boxes, its size and position, the page's own position, and an order number. All members are
 * unchecked get/set pairs over private fields, so values are stored exactly as given.
 */
namespace  Beldevo.Brabetra.Client.Handler
{
    class PageObjInfo
    {
        /// <summary>
        /// 图片大字典一条记录ID
        /// </summary>
        private int ikey;
        public int ResID
        {
            get { return ikey; }
            set { ikey = value; }
        }
        /// <summary>
        /// 页码
        /// </summary>
        private int iPageNo;
        public int PageNo
        {
            get { return iPageNo; }
            set { iPageNo = value; }
        }

        /// <summary>
        /// 图片名
        /// </summary>
        private string sPicName;
        public string ResName
        {
            get { return sPicName; }
            set { sPicName = value; }
        }
        /// <summary>
        /// 水印类型
        /// </summary>
        private bool bType;
        public bool IsCustomMark
        {
            get { return bType; }
            set { bType = value; }
        }
        /// <summary>
        /// 仿射变换矩阵 ctm
        /// </summary>
        private float[] fMtric;
        /// <summary>
        /// The setter keeps the caller's array reference and the getter hands back that same array,
        /// so changes made through either side show up in this object. No length is enforced, and
        /// the value is null until set.
        /// </summary>
        public float[] CTM
        {
            get { return fMtric; }
            set { fMtric = value; }
        }

        /// <summary>
        /// 图片旋转角度
        /// </summary>
        private int iRotate;
        /// <summary>
        /// Kept as a raw int with no range enforced, so negative values or values of 360 and above
        /// are stored unchanged.
        /// </summary>
        public int Rotate
        {
            get { return iRotate; }
            set { iRotate = value; }
        }

        /// <summary>
        /// 图片在已变换好的坐标下的范围
        /// </summary>
        private float[] fBBox;
        /// <summary>
        /// Like CTM, this array is shared by reference and may be null until set; nothing here ties
        /// its values to Width or Height.
        /// </summary>
        public float[] BBox
        {
            get { return fBBox; }
            set { fBBox = value; }
        }
        /// <summary>
        /// 图片的宽
        /// </summary>
        private float fWidth;
        public float Width
        {
            get { return fWidth; }
            set { fWidth = value; }
        }
        /// <summary>
        /// 图片的高
        /// </summary>
        private float fHeight;
        public float Height
        {
            get { return fHeight; }
            set { fHeight = value; }
        }

        /// <summary>
        /// X物理坐标
        /// </summary>
        private float fXOffset;
        public float XOffset
        {
            get { return fXOffset; }
            set { fXOffset = value; }
        }

        /// <summary>
        /// Y物理坐标
        /// </summary>
        private float fYOffset;
        public float YOffset
        {
            get { return fYOffset; }
            set { fYOffset = value; }
        }
        /// <summary>
        /// 页面的X物理坐标
        /// </summary>
        private float fPageXOffset;
        public float PageXOffset
        {
            get { return fPageXOffset; }
            set { fPageXOffset = value; }
        }
        /// <summary>
        /// 页面的Y物理坐标
        /// </summary>
        private float fPageYOffset;
        public float PageYOffset
        {
            get { return fPageYOffset; }
            set { fPageYOffset = value; }
        }
        /// <summary>
        /// 剪切图片的范围
        /// </summary>
        private float[] fClipBox;
        /// <summary>
        /// Also stored by reference and null by default, so code reading it must check for null
        /// before indexing.
        /// </summary>
        public float[] ClipBox
        {
            get { return fClipBox; }
            set { fClipBox = value; }
        }
        /// <summary>
        /// 序号
        /// </summary>
        private int iOrd;
        public int Ord
        {
            get { return iOrd; }
            set { iOrd = value; }
        }
    }
}
