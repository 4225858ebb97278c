/*
 * Builds preview images from per-colour dot separation files. For each colour it forms a source
 * path as the base path plus "_", the parsed colour name and an extension chosen by the EMP
 * setting, renders that file through a COM image utility into an 8-bit grey image, and appends an
 * entry to a "|"-separated list. The list and a lookup table then go to the utility to compose a
 * JPEG or an uncompressed TIFF. Colours are visited in ColorNameComparer order. The COM host comes
 * from the ISharedComHost service and is disposed when each call ends.
 */
namespace Beldevo.Brabetra.Client.PreviewSession
{
    using Beldevo.Brabetra;
    using Beldevo.Collections;
    using Beldevo.RIP.Local;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Beldevo.Interop;
    using System.ServiceModel;

    public static class TiffPreviewMethod
    {
        /// <summary>
        /// Resolved from the service locator on every access, so a changed registration or setting
        /// takes effect on the next call.
        /// </summary>
        static IEMPFormat Cfg
        {
            get
            {
                return ExtPoint.Services.Find<IEMPFormat>();
            }
        }


        /// <summary>
        /// Read at call time, so the source paths built below follow the current Cfg.UseEMP value.
        /// </summary>
        public static string TIFF_POSTFIX
        {
            get
            {
                if (Cfg.UseEMP)
                {
                    return ".emp";
                }
                return ".tif";
            }
        }
        /// <summary>
        /// Any exception while locating the handler, opening the file or reading its info gives
        /// false.
        /// </summary>
        public static bool GetDotSize(string dotFilePath, ref int dwPixelsInXL, ref int dwPixelsInYL)
        {
            try
            {
                var Open = ExtPoint.Services.Find<IDotFileHandler>();
                using (var f = Open.OpenDot(dotFilePath))
                {
                    var info = f.Instance.DotInfo();
                    dwPixelsInXL = (Int32)info.Width;
                    dwPixelsInYL = (Int32)info.Height;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads width, height and X resolution from the file, then sizes the thumbnail the same
        /// way as the arithmetic overload below; any exception gives false.
        /// </summary>
        public static bool GetThumbSize(string lpszFilePath, int nRes, int dwStripHeight,
            ref int dwPixelsInXL, ref int dwPixelsInYL)
        {
            try
            {
                var Open = ExtPoint.Services.Find<IDotFileHandler>();
                using (var f = Open.OpenDot(lpszFilePath))
                {
                    var info = f.Instance.DotInfo();
                    int iRes;//缩略图精度

                    iRes = 1;
                    UInt32 dwDotX = info.Width;
                    UInt32 dwDotY = info.Height;
                    float fSrcResX = info.fResX;

                    // A strip height of zero, or one taller than the image, becomes one
                    // full-height strip; this also keeps the division below from dividing by zero.
                    if (dwStripHeight > dwDotY || dwStripHeight == 0)//条带高
                    {
                        dwStripHeight = (Int32)(dwDotY);
                    }
                    // Whole strips and the leftover rows are scaled separately, so truncation
                    // happens per strip: height 1000, strip 300, iRes 3 gives i = 3, k = 100 and
                    // 300/3*3 + 100/3 = 333.
                    long i = dwDotY / dwStripHeight;
                    long k = dwDotY - dwStripHeight * i;
                    // The reduction factor is the source resolution over the requested one,
                    // rounded: 720 / 100 + 0.5 = 7.7, which gives 7. With either value zero, the
                    // factor stays 1 (full size). A factor that rounds to 0 makes the divisions
                    // throw, and the catch turns that into false.
                    if (nRes != 0 && fSrcResX != 0)
                    {
                        iRes = (Int32)(fSrcResX / nRes + 0.5);
                    }
                    dwPixelsInXL = (Int32)((dwDotX / iRes));
                    dwPixelsInYL = (Int32)((dwStripHeight / iRes * i + k / iRes));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same sizing as the file-based overload, but from given values and without exception
        /// handling. A factor rounding to 0 throws DivideByZeroException here.
        /// </summary>
        public static void GetThumbSize(float srcResX, int dstRes, int dwStripHeight,
            int dwDotX, int dwDotY, out int dwPixelsInXL, out int dwPixelsInYL)
        {
            int iRes = 1;
            int nThumbRes = dstRes;
            if (dwStripHeight > dwDotY || dwStripHeight == 0)//条带高
            {
                dwStripHeight = dwDotY;
            }
            int i = dwDotY / dwStripHeight;
            int k = dwDotY - dwStripHeight * i;
            if (nThumbRes != 0)
            {
                if (srcResX != 0)
                {
                    iRes = (Int32)(srcResX / nThumbRes + 0.5);
                }
            }
            dwPixelsInXL = dwDotX / iRes;
            dwPixelsInYL = (dwStripHeight / iRes * i + k / iRes);
        }

        static IOrderedEnumerable<string> OrderColor(this IEnumerable<string> obj)
        {
            return obj.OrderBy(o => o, ColorNameComparer.Value);
        }

        /// <summary>
        /// Passes a zero rectangle and zero resolution, so CreateBlockThumb takes its full-frame
        /// path.
        /// </summary>
        public static bool CreateThumbImage(string SrcPath, string DestPath, string[] ColorComposite, string LookupFilePath, int iRes, IDictionary<string, float[]> ColorValueMap)
        {
            return CreateBlockThumb(SrcPath, DestPath, ColorComposite, LookupFilePath, 0, 0, 0, 0, 0, ColorValueMap);
        }
        public static bool CreateBlockThumb(string SrcPath, string DesPath, string[] colors, string LookupPath,
            int dwLeft, int dwTop, int dwWidth, int dwHeight, int nThumbRes, IDictionary<string, float[]> ColorValueMap)
        {
            // emp is the negation of Cfg.UseEMP.
            bool emp = !Cfg.UseEMP;
            using (var context = ExtPoint.Services.Find<ISharedComHost>())
            {
                string sourceFileList = string.Empty;
                IImageUtils utils = context.Host.FindOrCreate(o => (IImageUtils)COMActivator.HostCOM<ImageUtilsClass>(o));
                //for 当没有色彩卡时程序判定生成黑白颜色值
                foreach (string colorItem in colors.OrderColor())
                {
                    //生成Tif文件
                    string szColor = TiffPreviewExtension.getParseString(colorItem);
                    string SrcFilePath = SrcPath + "_" + szColor + TIFF_POSTFIX;
                    //IF小图

                    string desFilePath;
                    // Full frame: either the source file itself is listed, or the output is named
                    // Thum_<colour>_default.jpg. Partial: the name joins left, top, width, height,
                    // resolution and colour with "_".
                    if (nThumbRes == 0)//全幅
                    {
                        if (emp)
                        {
                            desFilePath = SrcFilePath;
                        }
                        else
                        {
                            string tif_jpg_name = string.Format("Thum_{0}_default.jpg", szColor);
                            desFilePath = Path.Combine(Path.GetDirectoryName(DesPath), tif_jpg_name);
                        }
                    }
                    else //局部
                    {
                        string[] rectPara = new string[] { dwLeft.ToString(), dwTop.ToString(), dwWidth.ToString(), dwHeight.ToString(), nThumbRes.ToString(), szColor };
                        desFilePath = Path.Combine(Path.GetDirectoryName(DesPath), String.Join("_", rectPara));
                        desFilePath += ".jpg";
                    }
                    // Entry layout is path;colour;values|. Process colours contribute no values,
                    // giving "x.tif;Cyan;|".
                    string entry = desFilePath + ";" + szColor + ";" + GetColorCMYK(colorItem, ColorValueMap).Replace(",", ";") + "|";
                    if (nThumbRes == 0 && emp)
                    {
                        // Inserts the magnification before the terminator: "x.tif;Cyan;|" becomes
                        // "x.tif;Cyan;2;|".
                        entry = entry.Replace(";|", ";2;|");//emp放大倍数
                    }
                    sourceFileList += entry;
                    // In full frame, emp entries need no rendering. Otherwise an existing <source
                    // without extension>_Pre.jpg is copied over the output instead of rendering.
                    if (nThumbRes == 0)
                    {
                        if (emp)
                        {
                            continue;
                        }
                        else
                        {
                            var thumb_pre_v = Path.ChangeExtension(SrcFilePath, null) + "_Pre.jpg";
                            if (File.Exists(thumb_pre_v))
                            {
                                File.Copy(thumb_pre_v, desFilePath, true);
                                continue;
                            }
                        }
                    }

                    // One failed render aborts the whole thumbnail with false, and files written
                    // so far are left in place.
                    if (!GenTiff(context.Host, utils, SrcFilePath, desFilePath, dwLeft, dwTop, dwWidth, dwHeight, nThumbRes, 256))//生成8位灰度图
                        return false;
                }
                // Composes all listed separations through the lookup table into the JPEG at
                // DesPath, at quality 90.
                return GenJpeg(utils, DesPath, LookupPath, sourceFileList, 90);
            }
        }

        /// <summary>
        /// Renders each colour to GrayDot_&lt;n&gt;.tif beside desPath, with n following the sorted
        /// order. Unlike CreateBlockThumb, the entry lists the unparsed colour name. It then
        /// composes an uncompressed TIFF.
        /// </summary>
        public static bool CreateDotImage(string srcPath, string desPath, string[] colors, string srcLookupPath,
            int dwLeft, int dwTop, int dwWidth, int dwHeight, int resolv, IDictionary<string, float[]> ColorValueMap)
        {
            using (var context = ExtPoint.Services.Find<ISharedComHost>())
            {
                string sourceFileList = string.Empty;
                IImageUtils utils = context.Host.FindOrCreate(o => (IImageUtils)COMActivator.HostCOM<ImageUtilsClass>(o));
                int index = 0;
                //for 当没有色彩卡时程序判定生成黑白颜色值
                foreach (string colorItem in colors.OrderColor())
                {
                    //生成
                    string srcFile = srcPath + "_" + TiffPreviewExtension.getParseString(colorItem) + TIFF_POSTFIX;
                    string dstFile = Path.Combine(Path.GetDirectoryName(desPath), Path.ChangeExtension("GrayDot_" + (index++).ToString(), "tif"));
                    if (GenTiff(context.Host, utils, srcFile, dstFile, dwLeft, dwTop, dwWidth, dwHeight, resolv, 256))
                    {//生成8位灰度图
                        sourceFileList += dstFile + ";" + colorItem + ";" + GetColorCMYK(colorItem, ColorValueMap).Replace(",", ";") + "|";
                    }
                    else
                        return false;
                }

                return GenRGBTif(utils, desPath, srcLookupPath, sourceFileList);//颜色转换
            }
        }

        /// <summary>
        /// Wraps a freshly created in-process COM host. Dispose only drops the reference.
        /// </summary>
        class InProcHost : ISharedComHost
        {
            public InProcHost()
            {
                Host = COMActivator.CreateInprocHost();
            }
            public IComHost Host { get; private set; }
            public void Release()
            {
                Host = null; 
            }

            public void Dispose()
            {
                Release();
            }
        }

        #region private
        /// <summary>
        /// Opens the dot file on the given host and streams it into an LZW TIFF through a grey
        /// converter. The rectangle array is left, top, right, bottom, so the partial branch adds
        /// width and height to the origin. The fast converter takes no resolution and is used for
        /// full frame.
        /// </summary>
        static bool GenTiff(IComHost host, IImageUtils utils, string SrcFilePath, string desFilePath, int dwLeft, int dwTop, int dwWidth, int dwHeight, int nThumbRes, int nbit)
        {
            try
            {
                var Open = ExtPoint.Services.Find<IDotFileHandler>();
                var f = Open.AssertOpen(SrcFilePath, host);
                object oTiff = utils.CreateTIF(desFilePath, CompressMode.LZW);
                if (nThumbRes == 0)
                {
                    oTiff = utils.Mono2GrayFast(0, oTiff);
                    f.RectOut(oTiff, new int[] { 0, 0, dwWidth, dwHeight });
                }
                else
                {
                    oTiff = utils.Mono2Gray(nThumbRes, nThumbRes, 0, nbit, oTiff); //生成8位灰度图
                    f.RectOut(oTiff, new int[] { dwLeft, dwTop, dwLeft + dwWidth, dwTop + dwHeight });
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Composes the separation list with the colour table at the given quality and saves the
        /// result to desFilePath; any failure gives false.
        /// </summary>
        static bool GenJpeg(IImageUtils utils, string desFilePath, string ColorTable, string SepList, int quality)
        {
            try
            {
                JpegSave JpegSave = utils.CreateJPG(SepList, ColorTable, 0, quality);
                JpegSave.save(desFilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the same composite as GenJpeg but with quality 0, and writes it into an
        /// uncompressed TIFF instead of a JPEG file.
        /// </summary>
        static bool GenRGBTif(IImageUtils utils, string desFilePath, string ColorTable, string SepList)
        {
            try
            {
                var JpegSave = utils.CreateJPG(SepList, ColorTable, 0, 0);
                var TiffSave = utils.CreateTIF(desFilePath, CompressMode.None);
                JpegSave.SaveTo(TiffSave);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Process colours (matched case-insensitively) return an empty string. Others return their
        /// map values, scaled from 0..1 to 0..255 with rounding and each followed by ";": {0.5, 0,
        /// 1, 0} gives "128;0;255;0;". Names missing from the map get "0;0;0;255;".
        /// </summary>
        static string GetColorCMYK(string colorName,IDictionary<string, float[]> ColorValueMap)
        {
            if (string.Compare(colorName, "Cyan", true) == 0)
            {
                return string.Empty;
            }
            if (string.Compare(colorName, "Magenta", true) == 0)
            {
                return string.Empty;
            }
            if (string.Compare(colorName, "Yellow", true) == 0)
            {
                return string.Empty;
            }
            if (string.Compare(colorName, "Black", true) == 0)
            {
                return string.Empty;
            }
            float[] value;
            ColorValueMap.TryGetValue(colorName, out value);
            if (value != null)
            {
                return string.Join(";", value.Select(o => (Int32)(o * 255 + 0.5f)).Select(o => o.ToString()).ToArray()) + ";";
            }
            return "0;0;0;255;";
        }
        /// <summary>
        /// Puts names found case-insensitively in NameConst.NameCMYKG() before all others. Within
        /// each group it uses string.CompareTo, so "Black" precedes "Cyan".
        /// </summary>
        class ColorNameComparer : IComparer<string>
        {
            public static readonly ColorNameComparer Value = new ColorNameComparer();

            public int Compare(string x, string y)
            {
                bool x_IsSpotColor = NameConst.NameCMYKG().Contains(x, StringComparer.OrdinalIgnoreCase);
                bool y_IsSpotColor = NameConst.NameCMYKG().Contains(y, StringComparer.OrdinalIgnoreCase);
                if (x_IsSpotColor == y_IsSpotColor)
                {
                    return x.CompareTo(y);
                }
                else if (x_IsSpotColor == false)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion
    }
}
