/*
 * Creates a TIFF saver for each named pane of a page and builds each file path from the base
 * folder and a format pattern. InitPage must run first for a page, because it stores the bit depth
 * and page number that CreatePane reads.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

namespace Beldevo.RIP.Local
{
    /// <summary>
    /// 创建使用tiff格式文件保存的策略
    /// </summary>
    [Serializable()]
    public class TiffFilePolicy : IPageDotPolicy
    {
        string _path;
        string _format;
        [NonSerialized]
        private int _pageNo;
        [NonSerialized]
        private int _bitPC;

        public TiffFilePolicy(string path, string format)
        {
            _path = path;
            _format = format;
        }

        #region IPageDotPolicy 成员

        public IRipDotSave CreatePane(string name)
        {
            ITiffSave oTs=new TiffSaveClass();
            // Only 1-bit pages get big-endian output and LZW compression.
            if (_bitPC == 1)
            {
                oTs.BigEndian = 1;
                oTs.Compress = CompressMode.CompressLZW;
            }
            // {0} is the page number and {1} is the pane name, so "{0}_{1}.tif" with page 3 and
            // pane "K" gives "3_K.tif".
            oTs.PathName = Path.Combine(_path, string.Format(_format, _pageNo, name));
            return (IRipDotSave)oTs;
        }

        public void InitPage(ref PageBmpInfo info)
        {
            _bitPC = (int)info.BitPC;
            _pageNo = (int)info.LogicPage;
        }

        public void UninitPage(int pageNo)
        {
        }
        #endregion
    }
}
