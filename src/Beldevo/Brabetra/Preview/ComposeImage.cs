/*
 * ComposeImage is a ticket service that makes a thumbnail image by calling the native
 * TiffPreviewDll. The constructor used chooses the mode: a single source base path with a
 * '|'-separated color list, or an array of per-plate source files. Process sends the work to the
 * matching private method. Both methods create the destination folder and pass a config.ini path
 * in it, the default lookup table and the thumbnail path. In single-source mode, the ini file is
 * deleted first if any color's .emp file is newer than it.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Beldevo.Brabetra.JobSvc.TicketSvc;

namespace Beldevo.Brabetra.Preview
{
    /// <summary>
    /// 用于图像合成缩略图和正图
    /// </summary>
    [Serializable]
    public class ComposeImage : TicketService
    {
        private string srcPath;
        private string destPath;
        private string colorComposite;
        private string thumbName;
        private string[] srcPaths;
        /// <summary>
        /// True for the single-source constructor and false for the path-array one. Process uses it
        /// to choose the method, and only that mode's fields are set.
        /// </summary>
        private bool isInner;
        /// <summary>
        /// Managed name for the DLL entry point CreateThumbImage2, with strings marshalled using
        /// the default rules.
        /// </summary>
        [DllImport("TiffPreviewDll.dll", EntryPoint = "CreateThumbImage2", CallingConvention = CallingConvention.StdCall)]
        private static extern bool CreateThumbImage(String szIniPath, String szSrcPath, String szDestPath,
            String szcolorComposite, String szLookupFilePath, int iRes);

        [DllImport("TiffPreviewDll.dll", EntryPoint = "CreateBlockThumb", CallingConvention = CallingConvention.StdCall)]
        private static extern bool CreateBlockThumb(String iniPath, String srcPath, String thumbPath,
            String colorComposite, String srcLookupPath, UInt32 dwLeft,
            UInt32 dwTop, UInt32 dwWidth, UInt32 dwHeight, int nThumbRes);

        /// <summary>
        /// The source array is passed together with its count, so the native side gets both the
        /// paths and how many there are.
        /// </summary>
        [DllImport("TiffPreviewDll.dll", EntryPoint = "CreateBlockThumb2", CallingConvention = CallingConvention.StdCall)]
        private static extern bool CreateBlockThumb2(String iniPath, String[] srcPaths, int plateCount, String destPath,
            String srcLookupPath, UInt32 dwLeft,
            UInt32 dwTop, UInt32 dwWidth, UInt32 dwHeight, int nThumbRes);

        /// <summary>
        /// 适用Q16一版一个文件
        /// </summary>
        /// <param name="srcPath">tif路径</param>
        /// <param name="destPath">缩略图生成路径及文件名</param>
        /// <param name="thumbName">缩略名</param>
        /// <param name="colorComposite">四版合成类型</param>
        public ComposeImage(String srcPath, String destPath, String thumbName, String colorComposite) 
        {
            this.srcPath = srcPath;
            this.destPath = destPath;
            this.thumbName = thumbName;
            this.colorComposite = colorComposite;
            // srcPaths stays null in this mode.
            isInner = true;
        }

        /// <summary>
        /// 适用Q16一版一个文件
        /// </summary>
        /// <param name="destPath">缩略图生成路径</param>
        /// <param name="thumbName"> 缩略图名称</param>
        public ComposeImage(String[] srcPaths, String destPath, String thumbName) 
        {
            this.srcPaths = srcPaths;
            this.destPath = destPath;
            this.thumbName = thumbName;
            // srcPath and colorComposite stay null in this mode.
            isInner = false;
        }

        /// <summary>
        /// ctx is not used. The string "True" is returned whenever the compose call returns, and
        /// exceptions pass through to the caller.
        /// </summary>
        internal override object Process(Beldevo.Brabetra.JobSvc.TicketClass ctx)
        {
            if (isInner)
                ComposeJPGImage(srcPath, destPath, thumbName, colorComposite);
            else
                ComposeJpg2(srcPaths, destPath, thumbName);
            return bool.TrueString;
        }

        private void ComposeJPGImage(String srcPath, String destPath, String thumbName,String colorComposite)
        {
            // The folder is created before any path under it goes to the native call.
            DirectoryInfo dir = new DirectoryInfo(destPath);
            if (!dir.Exists)
                dir.Create();
            String iniPath = destPath + "\\" + "config.ini";
            String lookupAdobeGrayPath = PreviewConfig.DEFUALT_LOOKUP_TABLE;
            String fileThumbPathName = destPath + "\\" + thumbName;
            try
            {
                //ini文件是否过期，如果过期删除重新生成一份新的
                DateTime iniLastModifyTime = File.GetLastWriteTime(iniPath);
                // Example: srcPath "C:\j\p1" and colorComposite "C|M" check "C:\j\p1_C.emp" and
                // "C:\j\p1_M.emp". A missing ini reads as the earliest file time, so any existing
                // .emp is newer. A missing .emp is never newer.
                string[] colorCompositeArray = colorComposite.Split('|');
                foreach (string color in colorCompositeArray)
                {
                    DateTime fileLastModifyTime = File.GetLastWriteTime(srcPath + "_" + color + ".emp");
                    if (fileLastModifyTime > iniLastModifyTime)
                    {
                        // File.Delete does not throw when the file is missing, and one deletion is
                        // enough, so the loop stops.
                        File.Delete(iniPath);
                        break;
                    }
                }
                // The last argument, resolution, is passed as 0.
                CreateThumbImage(iniPath, srcPath, fileThumbPathName, colorComposite, lookupAdobeGrayPath, 0);
            }
            catch (Exception e)
            {
                // The exception is written to debug output, then rethrown with its original stack.
                System.Diagnostics.Debug.WriteLine(e);
                throw;
            }
        }
        private void ComposeJpg2(String[] srcPaths,String destPath,String thumbName)
        {
            DirectoryInfo dir = new DirectoryInfo(destPath);
            if (!dir.Exists)
                dir.Create();
            String iniPath = destPath + "\\" + "config.ini";
            String lookupAdobeGrayPath = PreviewConfig.DEFUALT_LOOKUP_TABLE;
            String fileThumbPathName = destPath + "\\" + thumbName;
            try
            {
                // The block rectangle and thumbnail resolution are all passed as zero.
                CreateBlockThumb2(iniPath, srcPaths, srcPaths.Length, fileThumbPathName, lookupAdobeGrayPath, 0, 0, 0, 0, 0);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
                throw;
            }
        }
    }
}
