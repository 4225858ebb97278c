/*
 * Decorates another page dot policy. For 1-bit pages, each pane it creates gets a second output: a
 * TIFF saver passed through Mono2Gray, paired with the wrapped policy's pane in a DotBranch. Other
 * bit depths pass straight through to the wrapped policy. InitPage must run before CreatePane,
 * since it records the bit depth and logical page that CreatePane reads. UninitPage resets the
 * pane counter before forwarding.
 */
using System;

namespace Beldevo.RIP.Local
{
    /// <summary>
    /// 预览保存网目调文件生成策略
    /// </summary>
    [Serializable]
    public class InkSavePreviewPolicy : IPageDotPolicy
    {
        /// <summary>
        /// Every member calls next unconditionally, so next must not be null.
        /// </summary>
        public InkSavePreviewPolicy(IPageDotPolicy next, String path)
        {
            _next = next;
            _path = path;
        }

        #region IPageDotPolicy 成员
        public int ResXY
        {
            get
            {
                return _resXY;
            }
            set
            {
                _resXY = value;
            }
        }
        public bool BigEndian
        {
            get
            {
                return (_bigEndian == 0) ? false : true;
            }
            set
            {
                _bigEndian = Convert.ToInt32(value);
            }
        }

        public CompressMode Compress
        {
            get;
            set;
        }

        public IRipDotSave CreatePane(String name)
        {
            // _bitPC comes from the last InitPage. Before any InitPage it is 0, so panes go to
            // next alone.
            if (_bitPC != 1)
            {
                return _next.CreatePane(name);
            }
            TiffSaveClass tiff = new TiffSaveClass();
            tiff.Compress = Compress;
            // For _path "out/job" and name "Cyan" this gives out/job_Cyan_NoInk.ISR.
            tiff.PathName = String.Format("{0}_{1}_NoInk.ISR", _path, name);
            ++_paneNo;
            ImageUtilsClass util = new ImageUtilsClass();
            // _resXY is passed as both the horizontal and vertical resolution, and the BigEndian
            // flag is passed as its stored int.
            Object gray = util.Mono2Gray(_resXY, _resXY, _bigEndian, 0, tiff);
            return new DotBranch((IRipDotSave)gray, _next.CreatePane(name));
        }

        public void InitPage(ref PageBmpInfo info)
        {
            _bitPC = (int)info.BitPC;
            _pageNo = (int)info.LogicPage;
            _next.InitPage(ref info);
        }

        public void UninitPage(int pageNo)
        {
            _paneNo = 0;
            _next.UninitPage(pageNo);
        }
        #endregion

        #region private data member

        private IPageDotPolicy _next;
        private String _path;

        [NonSerialized]
        private int _pageNo;
        [NonSerialized]
        private int _paneNo;
        [NonSerialized]
        private int _bitPC;

        private int _resXY = 72;
        private int _bigEndian = 1;

        #endregion
    }
}
