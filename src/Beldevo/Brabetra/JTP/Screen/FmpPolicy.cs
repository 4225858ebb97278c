/*
 * Two serializable page policies that turn each pane of a RIP page into an FMP file writer,
 * wrapped in optional thumbnail, mirror and negate stages. The host must call InitPage before
 * CreatePane, since the FMP and image utility objects exist only between InitPage and UninitPage
 * and CreatePane returns null outside that window. The utilities and counters are not serialized,
 * so a deserialized policy has to be initialized again, while the spot-value table survives. The
 * two classes differ only in how they name the output file.
 */
using System;
using System.Collections.Generic;
using Beldevo.RIP.Local;


namespace Beldevo.Brabetra.JTP.Screen
{
    [Serializable()]
    public class FmpPolicy : IPageDotPolicy
    {
        /// <summary>
        /// strFmpName is the base path and name that every output file name of this policy starts
        /// from.
        /// </summary>
        public FmpPolicy(string strFmpName)
        {
            FmpName = strFmpName;
            _spotList = new Dictionary<string, Single[]>();
        }

        public string FmpName
        {
            get;
            private set;
        }

        public string KeyPDF
        {
            get;
            set;
        }

        public int Mirror
        {
            get;
            set;
        }

        public int Negate
        {
            get;
            set;
        }

        public int PackFormat
        {
            get;
            set;
        }

        public void SetMirror(string strMir)
        {
        }

        public void SetNeg(string strNeg)
        {
        }

        /// <summary>
        /// Merges entries into the existing spot table, so keys not in list stay and repeated keys
        /// take the new array.
        /// </summary>
        public void SetSpotItemList(Dictionary<string, Single[]> list)
        {
            foreach (KeyValuePair<string, Single[]> pair in list)
            {
                _spotList[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Builds a per-page, per-pane name: FmpName "job", page 3 and the first pane give
        /// "job.3.0.fmp", and the next call gives "job.3.1.fmp".
        /// </summary>
        public IRipDotSave CreatePane(string name)
        {
            if (_utils == null || _imageUtils == null)
            {
                return null;
            }

            string strFmpName = String.Format("{0}.{1}.{2}.fmp", FmpName, _pageNo, _paneNo);
            _paneNo++;

            PackParam param = new PackParam();
            param.pathName = strFmpName;
            // Mirror and negation are left at 0 here because they are applied by the wrapper
            // stages further down.
            param.bMirror = 0;
            param.bNegate = 0;
            if (KeyPDF != null)
            {
                // KeyPDF is passed on joined to the path by a "|" separator.
                param.pathName = strFmpName + "|" + KeyPDF;
            }
            param.reserve = (byte)PackFormat;
            // bSpot is 1 only when the spot table has an entry for this pane name, and that entry
            // is written into spotVal.
            param.bSpot = Convert.ToByte(_spotList.TryGetValue(name, out param.spotVal));

            IRipDotSave save = (IRipDotSave)_utils.SaveFile(ref param);

            // 添加一个缩略图
            if (PackFormat == 2)
            {
                TiffSave save2 = _imageUtils.CreateTIF(strFmpName + ".tif", CompressMode.LZW);
                object thumbnail = _imageUtils.Scale8b(75f, 75f, 13, save2);
                thumbnail = _imageUtils.Mono2Gray256(thumbnail, 120);
                save = new DotBranch(save, (IRipDotSave)thumbnail);
                save = (IRipDotSave)_imageUtils.Image32b28b(save);

            }
            
            
            // Mirror wraps first and negate last, so the negate stage is the outermost and
            // receives the data first.
            if (Mirror != 0)
            {
                save = (IRipDotSave)_imageUtils.ImageMirror(save);
            }
            if (Negate != 0)
            {
                save = (IRipDotSave)_imageUtils.ImageNagative(save);
            }

            return save;
        }

        /// <summary>
        /// Creates fresh utility objects and restarts pane numbering at 0 for the page number taken
        /// from info.LogicPage.
        /// </summary>
        public void InitPage(ref PageBmpInfo info)
        {
            _utils = new FMPUtilsClass();
            _imageUtils = new ImageUtilsClass();
            _paneNo = 0;
            _pageNo = (int)info.LogicPage;
        }

        /// <summary>
        /// Drops the utilities so that CreatePane returns null until InitPage runs again.
        /// </summary>
        public void UninitPage(int pageNo)
        {
            _utils = null;
            _imageUtils = null;
        }

        /// <summary>
        /// Spot values keyed by pane name; this is the only field that is serialized besides the
        /// properties.
        /// </summary>
        private Dictionary<string, Single[]> _spotList;
        [NonSerialized]
        private int _pageNo;
        [NonSerialized]
		private int _paneNo;
        [NonSerialized]
        private IFMPUtils _utils;
        [NonSerialized]
        private IImageUtils _imageUtils;
    }

    /// <summary>
    ///  生成新版本fmp图像, 在指定的RIP路径下面
    /// </summary>
    [Serializable()]
    public class NewFmpPolicy : IPageDotPolicy
    {
        /// <summary>
        /// strFmpName is the base path and name that every output file name of this policy starts
        /// from.
        /// </summary>
        public NewFmpPolicy(string strFmpName)
        {
            FmpName = strFmpName;
            _spotList = new Dictionary<string, Single[]>();
        }

        public string FmpName
        {
            get;
            private set;
        }

        public string KeyPDF
        {
            get;
            set;
        }

        public int Mirror
        {
            get;
            set;
        }

        public int Negate
        {
            get;
            set;
        }

        public int PackFormat
        {
            get;
            set;
        }

        public void SetMirror(string strMir)
        {
        }

        public void SetNeg(string strNeg)
        {
        }

        /// <summary>
        /// Merges entries, replacing arrays for keys already present and keeping the rest.
        /// </summary>
        public void SetSpotItemList(Dictionary<string, Single[]> list)
        {
            foreach (KeyValuePair<string, Single[]> pair in list)
            {
                _spotList[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Returns null unless InitPage has run since the last UninitPage.
        /// </summary>
        public IRipDotSave CreatePane(string name)
        {
            if (_utils == null || _imageUtils == null)
            {
                return null;
            }
            // The name uses the pane name instead of page and pane numbers: FmpName "job" and pane
            // "Cyan" give "job_Cyan_NoInk.fmp".
            string strFmpName = String.Format(@"{0}_{1}_NoInk.fmp", FmpName, name);
            _paneNo++;

            PackParam param = new PackParam();
            param.pathName = strFmpName;
            param.bMirror = 0;
            param.bNegate = 0;
            // A non-null KeyPDF is appended after a "|" separator.
            if (KeyPDF != null)
            {
                param.pathName = strFmpName + "|" + KeyPDF;
            }
            param.reserve = (byte)PackFormat;
            // Sets bSpot to 1 and fills spotVal only when the spot table has an entry for this
            // pane name.
            param.bSpot = Convert.ToByte(_spotList.TryGetValue(name, out param.spotVal));

            IRipDotSave save = (IRipDotSave)_utils.SaveFile(ref param);

            // 添加一个缩略图
            if (PackFormat == 2)
            {
                TiffSave save2 = _imageUtils.CreateTIF(strFmpName + ".tif", CompressMode.LZW);
                object thumbnail = _imageUtils.Scale8b(75f, 75f, 13, save2);
                thumbnail = _imageUtils.Mono2Gray256(thumbnail, 120);
                save = new DotBranch(save, (IRipDotSave)thumbnail);
                save = (IRipDotSave)_imageUtils.Image32b28b(save);

            }


            // Negate is applied after mirror, so it wraps the whole chain.
            if (Mirror != 0)
            {
                save = (IRipDotSave)_imageUtils.ImageMirror(save);
            }
            if (Negate != 0)
            {
                save = (IRipDotSave)_imageUtils.ImageNagative(save);
            }

            return save;
        }

        /// <summary>
        /// Needed before CreatePane; this creates the utilities and resets the pane counter.
        /// </summary>
        public void InitPage(ref PageBmpInfo info)
        {
            _utils = new FMPUtilsClass();
            _imageUtils = new ImageUtilsClass();
            _paneNo = 0;
            _pageNo = (int)info.LogicPage;
        }

        /// <summary>
        /// After this call CreatePane returns null until InitPage is called again.
        /// </summary>
        public void UninitPage(int pageNo)
        {
            _utils = null;
            _imageUtils = null;
        }

        private Dictionary<string, Single[]> _spotList;
        [NonSerialized]
        private int _pageNo;
        [NonSerialized]
        private int _paneNo;
        [NonSerialized]
        private IFMPUtils _utils;
        [NonSerialized]
        private IImageUtils _imageUtils;
    }
}
