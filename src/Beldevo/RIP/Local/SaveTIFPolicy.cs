/*
 * Writes each pane of a page to its own TIFF file, optionally alongside panes from a chained
 * policy. SaveTIFPolicy picks the compression from the bit depth recorded by InitPage and names
 * files by page and pane index. It returns the saver alone when there is no next policy, or a
 * DotBranch otherwise, and UninitPage resets the index. ChangeTIFSavePolicy repeats this but first
 * wraps the saver in mirror and negative stages.
 */
using System;

namespace Beldevo.RIP.Local
{
    /// <summary>
    /// 保存TIFF文件网目调生成策略
    /// </summary>
    [Serializable]
    public class SaveTIFPolicy : IPageDotPolicy
    {
        public IPageDotPolicy _next;
        public String _path;

        [NonSerialized]
        public int _pageNo;
        [NonSerialized]
        public int _paneNo;
        [NonSerialized]
        public int _bitPC;

        /// <summary>
        /// With no next policy, every member skips the chaining, so the saver stands alone.
        /// </summary>
        public SaveTIFPolicy(String path)
            : this(null, path)
        {
        }

        public SaveTIFPolicy(IPageDotPolicy next,String path)
        {
            _next = next;
            _path = path;
        }
        
        #region IPageDotPolicy 成员

        public IRipDotSave CreatePane(String name)
        {
            int  curPane = _paneNo++;
            TiffSaveClass tiffSave = new TiffSaveClass();

            if (_bitPC == 1)
            {
                tiffSave.BigEndian = 1;
                tiffSave.Compress = CompressMode.CompressMode_1;
            }
            else
            {
                tiffSave.Compress = CompressMode.CompressMode_CCITT_G3;
            }

            // Indices are zero-padded: path "out", page 7 and the third pane give out.0007.02.
            tiffSave.PathName = String.Format("{0}.{1:D4}.{2:D2}", _path, _pageNo, curPane);
            IRipDotSave ripDotSave = tiffSave;
            if (_next == null) return ripDotSave;

            return new DotBranch(ripDotSave, _next.CreatePane(name));
        }

        public void InitPage(ref PageBmpInfo info)
        {
            _pageNo = (int)info.LogicPage;
            _bitPC = (int)info.BitPC;
            if (_next != null) 
            {
                _next.InitPage(ref info);
            }
        }

        public void UninitPage(int pageNo)
        {
            _paneNo = 0;
            if (_next != null)
            {
                _next.UninitPage(pageNo);
            }
        }

        #endregion
    }

    /// <summary>
    /// 保存TIFF文件网目调生成策略(转置，负片)
    /// </summary>
    [Serializable]
    public class ChangeTIFSavePolicy : SaveTIFPolicy , IPageDotPolicy
    {
        public ChangeTIFSavePolicy( IPageDotPolicy next,String path,bool mirror,bool negate):base(next,path)
        {
            _mirror = mirror;
            _negate = negate;
        }

        /// <summary>
        /// Listing IPageDotPolicy again in the base list re-maps the interface to this method, so
        /// calls through the interface reach it. A call through a SaveTIFPolicy-typed reference
        /// still runs the base version.
        /// </summary>
        public  IRipDotSave CreatePane(String name)
        {
            int  curPane = _paneNo++;
            TiffSaveClass tiffSave = new TiffSaveClass();

            if (_bitPC == 1)
            {
                tiffSave.BigEndian = 1;
                tiffSave.Compress = CompressMode.CompressMode_1;
            }
            else
            {
                tiffSave.Compress = CompressMode.CompressMode_CCITT_G3;
            }

            tiffSave.PathName = String.Format("{0}.{1:D4}.{2:D2}", _path, _pageNo, curPane);
            IRipDotSave ripDotSave = tiffSave;
            
            ImageUtilsClass  imageUtils = new ImageUtilsClass();
            if (_mirror)
            {
                ripDotSave = (IRipDotSave)imageUtils.ImageMirror(ripDotSave);
            }
            // Negation wraps the mirrored saver, so with both flags set the negative stage is
            // outermost.
            if (_negate)
            {
                ripDotSave = (IRipDotSave)imageUtils.ImageNagative(ripDotSave);
            }

            if (_next == null) return ripDotSave;
            return new DotBranch(ripDotSave, _next.CreatePane(name));
        }

        private bool _mirror;
        private bool _negate;
    }
}
