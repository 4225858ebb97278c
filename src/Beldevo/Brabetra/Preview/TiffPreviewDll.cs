/*
 * Remotable preview session for one page image split into per-color ".emp" files.
 * CreateTiffPreviewSession loads the page and its color resources from the database and builds the
 * session; every later call works from directories derived from job, node, page name and process
 * ID under PreviewConfig.DEFAULT_DIR. Dot images and JPEG thumbnails come from native calls into
 * TiffPreviewDll.dll, and thumbnails are reused until an .emp file becomes newer. Spot-color CMYK
 * values are read from the shared config.ini or the native library, and setting one deletes
 * matching thumbnails. Clear removes older process directories and this session's temporary dot
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Preview
{
	/// <summary>
	/// Summary description for TiffPreviewDll.
	/// </summary>
	public class TiffPreviewSession : MarshalByRefObject
	{
        /// <summary>
        /// The ref uint pairs in these imports receive pixel width and height, and the callers
        /// treat a false result as failure.
        /// </summary>
        [DllImport("TiffPreviewDll.dll")]
        static extern bool GetDotSize(
            string dotFilePath,
            ref uint dwPixelsInXL,
            ref uint dwPixelsInYL);

        [DllImport("TiffPreviewDll.dll")]
        static extern bool GetThumbSize(
            string lpszFilePath,
            int nRes,
            uint dwStripHeight,
            ref uint dwPixelsInXL,
            ref uint dwPixelsInYL);

        /// <summary>
        /// EntryPoint binds this managed name to the library's CreateThumbImage2 export; it draws
        /// the whole page and is called only when the resolution is 0.
        /// </summary>
        [DllImport("TiffPreviewDll.dll", EntryPoint = "CreateThumbImage2")]
        static extern bool CreateThumbImage(string szIniPath, string szSrcPath, string szDestPath, string szcolorComposite, string szLookupFilePath, int iRes);

        /// <summary>
        /// Draws only the given region at nThumbRes; CreateThumbImage uses it for every nonzero
        /// resolution.
        /// </summary>
        [DllImport("TiffPreviewDll.dll")]
        static extern bool CreateBlockThumb(
            string iniPath,
            string srcPath,
            string desPath,
            string colorComposite,
            string srcLookupPath,
            uint dwLeft,
            uint dwTop,
            uint dwWidth,
            uint dwHeight,
            int nThumbRes);

        [DllImport("TiffPreviewDll.dll")]
        static extern bool CreateDotImage(
            string iniFilePath,
            string srcPath,
            string destPath,
            string colorComposite,
            string lookupTableFile,
            uint dwLeft,
            uint dwTop,
            uint dwWidth,
            uint dwHeight,
            int resolv);

        /// <summary>
        /// GetColorCMYK rescales the four returned values from a 0 to 255 range to percent.
        /// </summary>
        [DllImport("TiffPreviewDll.dll")]
        static extern void GetSpotColor(
            string lpszFilePath,
            string lpszSepName,
            string lpszIniPath,
            ref int nC,
            ref int nM,
            ref int nY, 
            ref int nK);

        /// <summary>
        /// Writes the CMYK values for one spot color into the given INI file; SetColorCMYK follows
        /// a success by deleting the affected thumbnails.
        /// </summary>
        [DllImport("TiffPreviewDll.dll")]
        static extern bool SetSpotColor(
            string iniPath,
            string spotColorName,
            int c, 
            int m, 
            int y,
            int k);


        /// <summary>
        /// Shared by every session in the process; the lock gives concurrent constructors distinct
        /// IDs, starting at 1.
        /// </summary>
        private static int currentSessionID = 0;
        private static int GetNextSessionID()
        {
            lock( typeof(TiffPreviewSession) )
            {
                currentSessionID++;
                return currentSessionID;
            } 
        }

        /// <summary>
        /// -1 means not yet measured; the DotImageWidth and DotImageHeight getters fill these on
        /// first read, and 0 records a missing .emp file.
        /// </summary>
        private int dotImageWidth = -1;
        private int dotImageHeight = -1;        

        #region constructor

        /// <summary>
        /// Private, so sessions are built only by CreateTiffPreviewSession. The color list is
        /// cloned so later changes by the caller do not reach colorNames, and the composite starts
        /// as every color of the page. EnsureDestPathExists comes last because DestPath is built
        /// from the IDs and name assigned above.
        /// </summary>
        private TiffPreviewSession(int jobID, int nodeID, 
            string tiffName, string origFileName,
            string tiffPath, string screenResolution, 
            string[] colorNames, int processID, 
            DateTime lastModified,
            int pageResID)
        {
            this.sessionID = GetNextSessionID();
            this.jobID = jobID;
            this.nodeID = nodeID;
            this.tiffName = tiffName;
            this.origFileName = origFileName;
            this.screenResolution = screenResolution;
            this.colorNames = (string[])colorNames.Clone();
            this.processID = processID;
            this.lastModified = lastModified;
            this._pageResID = pageResID;
           
            this.lastAccess = DateTime.Now;
            outputTiffName = tiffName;
            outputTiffPath = tiffPath;
            this.colorComposite = colorNames; // March 19, 2005, changed from null to colorNames

            // ensure that output tiff path exists
            EnsureDestPathExists();
        }

		#endregion


		#region internal State
		private int sessionID;           // increments 1 for all sessions ...
		private DateTime lastAccess;
        /// <summary>
        /// 缓存资源对象最后更新时间。
        /// </summary>
        private DateTime lastModified;

		private string tiffName;   // without ".tif"
		private string origFileName;   // without ".tif"
		private string screenResolution;
		private int jobID;
		private int nodeID;
		private int processID;
        /// <summary>
        /// entire color name list of current tiff
        /// </summary>

        private string[] colorNames;		
		// desired color composite -------------
		private string[] colorComposite;
		// output: config.ini, thumbmail image
		private string outputTiffName;
		private string outputTiffPath;
        /// <summary>
        /// 对应页的资源ID。
        /// </summary>
        private int _pageResID;
		#endregion

        #region public props
        public int SessionID
        {
            get { return sessionID; }
        }

        public int JobID
        {
            get { return jobID; }
        }

        public int NodeID
        {
            get { return nodeID; }
        }

        public string TiffName
        {
            get { return tiffName; }
        }

        public DateTime LastAccess
        {
            get { return lastAccess; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the session's color list.
        /// </summary>
        public string[] ColorNames
        {
            get { return (string[])colorNames.Clone(); }
        }

        public string[] ColorComposite
        {
            get { return (string[])colorComposite.Clone(); }
            // A null value is kept, and ColorCompositeString then yields an empty string.
            set { this.colorComposite = null == value ? null : (string[])value.Clone(); }
        }

        /// <summary>
        /// Replaces each of * ? \ / : " | &lt; &gt; = with an underscore so a color name can go
        /// into a file name and into the |-separated composite string; "Spot/1" becomes "Spot_1"
        /// while spaces stay. Every .emp lookup and thumbnail name uses this form.
        /// </summary>
        public  static string getParseString(string spotName)
        {
            string returnString = spotName.Replace("*", "_");
            returnString = returnString.Replace("?", "_");
            returnString = returnString.Replace(@"\", "_");
            returnString = returnString.Replace("/", "_");
            returnString = returnString.Replace(":", "_");
            returnString = returnString.Replace("\"", "_");
            returnString = returnString.Replace("|", "_");
            returnString = returnString.Replace("<", "_");
            returnString = returnString.Replace(">", "_");
            returnString = returnString.Replace("=", "_");
            return returnString; 
        }

        /// <summary>
        /// Because getParseString turns any | inside a name into _, the separator is unambiguous:
        /// composite {"Cyan", "A|B"} gives "Cyan|A_B", which callers split on | again.
        /// </summary>
        public string ColorCompositeString
        {
            get
            {
                if (colorComposite == null)
                {
                    return "";
                }
                else
                {
                    StringBuilder buffer = new StringBuilder();
                    for (int i = 0; i < colorComposite.Length; i++)
                    {
                        buffer.Append(getParseString(colorComposite[i]));
                        if (i < colorComposite.Length - 1)
                        {
                            buffer.Append("|");
                        }
                    }
                    return buffer.ToString();
                }
            }
        }
        public string SrcPath
        {
            get 
            {
                // Adds a backslash only when missing; tiffPath "X:\pages" and name "p1" give
                // "X:\pages\p1". Per-color sources are this path plus "_", the parsed color name
                // and ".emp".
                if (!outputTiffPath.EndsWith(@"\"))
                    return this.outputTiffPath + @"\"+outputTiffName;
                else
                    return this.outputTiffPath + outputTiffName;
            }
        }

        public int DotImageWidth
        {
			get
			{
                if (dotImageWidth == -1)
                {
                    GetDotImageDimension();
                }
                return dotImageWidth;
            }
		}  
                  
        public int DotImageHeight
        {
			get
			{
				if (dotImageHeight == -1)
				{
					GetDotImageDimension();
				}
				return dotImageHeight;
			}   
		}
		#endregion

		#region path utilians

		string DestPath
		{
			get
			{
				// Per-process output directory, e.g. job 5, node 2, page p1, process 3 gives
				// DEFAULT_DIR\5\2\p1\3; thumbnails and the dot image are written here.
				return PreviewConfig.DEFAULT_DIR + @"\" +
					jobID+@"\"+nodeID+@"\"+tiffName+@"\"+processID;
			}
		}

		/// <summary>
		/// actually, just one node dir!!
		/// </summary>
		string SessionPath
		{
			get
			{
				// Parent of every process directory of the same page; it holds the config.ini used
				// by all of them and is the directory Clear scans.
				return PreviewConfig.DEFAULT_DIR + @"\" +
					jobID+@"\"+nodeID+@"\"+tiffName;
			}			
		}

		/// <summary>
		/// INI file path of current Tiff.
		/// </summary>
		string INIFilePath
		{
			get { return SessionPath+@"\config.ini"; }
		}

		string LookupTablePath
		{
			get { return PreviewConfig.DEFUALT_LOOKUP_TABLE; }
		}
		#endregion

		/// <summary>
		/// Deletes sibling process directories whose numeric name is lower than this session's
		/// process ID, keeping equal or higher ones and non-numeric names, then removes this
		/// session's temporary dot image. Any other error, such as a missing SessionPath or a
		/// failed delete, is only written to debug output and ends the remaining cleanup.
		/// </summary>
		public void Clear()
		{
            Debug.WriteLine("Clearing session: " + sessionID + " " + processID + " " + tiffName);

            try
            {
                string[] dirs = System.IO.Directory.GetDirectories(this.SessionPath);   // ProcID 目录 
                foreach (string dir in dirs)
                {
                    try
                    {
                        DirectoryInfo obj = new DirectoryInfo(dir);
                     
                        int ProcID = int.Parse(obj.Name);
                        if (ProcID < processID)     // 本次要创建的process
                        {
                            Debug.WriteLine("Delete dir: " + dir); 
                            obj.Delete(true);
                        }
                    }
                    catch(FormatException)
                    {
                        // 如果不是数字，则不做清理
                    } 
                }
                 
                // 清理 test img temp file left by this session
                string tempDotFile = 
                    DestPath + @"\" + sessionID + "_DotMatrix.tif";
                // Same file name CreateDotImage writes, so only this session's temporary file is
                // removed.
                if(File.Exists(tempDotFile))
                {
                    File.Delete(tempDotFile);
                    Debug.WriteLine("Delete dot image file: " + tempDotFile); 
                }
            }
            catch( Exception exc)
            {
                Debug.WriteLine(exc);
            }
		}

		/// <summary>
		/// Whether the tif resource of current session is changed.
		/// </summary>
		/// <returns></returns>
		public bool IsTiffInfoChanged()
		{
			lastAccess = DateTime.Now;	// 更改最后访问时间

            // Reports a change when the page resource can no longer be loaded or its LastUpdate
            // differs from the value captured when the session was built; this method and the
            // constructor are the only places that set lastAccess.
            using (DBContext dbc = DBContext.Default()) 
            {
                IResource pageResInfo = ResourceExtension.TryLoad(dbc, _pageResID);
                if (pageResInfo == null)
                    return true;
                return pageResInfo.LastUpdate != lastModified;
            }
		}

		// first valid dim.
		void GetDotImageDimension()
		{
			// Uses the first color whose size the native call returns. The first missing .emp file
			// stops the walk with 0 x 0; if every call fails, both fields stay -1 and the next
			// getter read tries again.
			foreach(string colorName in colorNames)
			{
                string outputFile = SrcPath + "_" + getParseString(colorName) + ".emp";
                uint nPixelX = 0;
                uint nPixelY = 0;
                
                if (!File.Exists(outputFile))
                {

                    dotImageWidth = 0;
                    dotImageHeight = 0;
                   return;
                }
                
                bool DONE = GetDotSize(outputFile,
					ref nPixelX, ref nPixelY);
				if (DONE)
				{
					dotImageWidth = (int)nPixelX;
					dotImageHeight = (int)nPixelY;
					return;
				}
			}
		}

		public Size GetThumbSize(int resolution, int stripHeight)
		{
			// Same walk as GetDotImageDimension, but a missing .emp file or failure on every color
			// yields (-1, -1) and nothing is cached.
			foreach(string colorName in colorNames)
			{
                string outputFile = SrcPath + "_" + getParseString(colorName) + ".emp";
                uint nPixelX = 0;
                uint nPixelY = 0;
			    if (!File.Exists(outputFile))
                    return  new Size(-1,-1);

                bool DONE = GetThumbSize(outputFile,
					resolution, (uint)stripHeight,
					ref nPixelX, ref nPixelY);
				if (DONE)
				{
					return new Size((int)nPixelX, (int)nPixelY);
				}
			}
			return  new Size(-1,-1);
		}
		#region image create

		/// <summary>
        /// 
        /// </summary>
        /// <param name="rect">Rectangle 的 Left 为图像右边到原图0坐标的距离，Top 为图像下边到原图0坐标的距离,宽高为实际宽高值</param>
        /// <returns></returns>
		public string CreateDotImage(Rectangle rect)
		{
            // Writes the dot image for rect to the per-session file <sessionID>_DotMatrix.tif in
            // DestPath and returns its path, or null when a composite color has no .emp file or
            // the native call fails. An empty composite splits into one empty name, so it checks
            // for SrcPath + "_.emp". The finally block traces elapsed ticks even on an early
            // return.
            int time_begin = System.Environment.TickCount;

            try
            {
                string outputFile = DestPath + @"\" + sessionID + "_DotMatrix.tif";
                string[] compositeColors = this.ColorCompositeString.Split('|');
  
                foreach (string compositeColorName in compositeColors)
                {
                    //没有对应的文件就返回
                    if (!File.Exists(SrcPath + "_" + getParseString(compositeColorName) + ".emp"))
                        return null;
                }
                bool done = CreateDotImage(INIFilePath,SrcPath,
                    outputFile, ColorCompositeString, LookupTablePath,
                    (uint)rect.Left, (uint)rect.Top,
                    (uint)rect.Width, (uint)rect.Height, 0);
                if (done)
                {
                    return outputFile;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                time_begin = System.Environment.TickCount - time_begin;
                Trace.WriteLine("Dot old: " + time_begin);
            }
		}

        private void EnsureDestPathExists()
        {
            string path = DestPath;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public string CreateThumbImage(Rectangle rect, int resolution)
		{
            int time_begin = System.Environment.TickCount;

            try
            {
                string destPath = GetThumbFilePath(rect, resolution);

                // Reuse check: an existing thumbnail is returned unless some color's .emp file,
                // over all page colors rather than just the composite, is newer. The fallback name
                // Thumb.jpeg is shared by every over-long request, so it is always redrawn.
                if (!destPath.EndsWith(@"\Thumb.jpeg") && File.Exists(destPath))
                {
                    bool bRefresh = false;
                    DateTime modifyDate = File.GetLastWriteTime(destPath);//得到通过网页显示的缩图的创建或者修改时间
                    // File.GetLastWriteTime on a missing .emp returns a very early time, so a
                    // missing file never forces a redraw here; the existence check below handles
                    // composite colors.
                    foreach (string colorName in colorNames)
                    {
                        string spotColorName = getParseString(colorName);
                        DateTime empModifyDatePath = File.GetLastWriteTime(outputTiffPath + @"\" + tiffName + "_" + spotColorName + ".emp");//得到*.emp文件的生成时间
                        if (empModifyDatePath > modifyDate)//如果emp文件的创建修改时间大于缩图的修改时间，则需要更新缩图
                        {
                            bRefresh = true;
                            break;
                        }
                    }
                    if (!bRefresh)//如果不需要更新缩图文件，则直接返回路径
                        return destPath;
                }
                string[] compositeColors = this.ColorCompositeString.Split('|');
                foreach (string compositeColorName in compositeColors)
                {
                    //没有对应的文件就返回
                    if (!File.Exists(SrcPath + "_" + getParseString(compositeColorName) + ".emp"))
                        return null;
                }
                bool done;
                // Resolution 0 draws the whole page and ignores rect, matching GetThumbFilePath,
                // which leaves the region out of the name in that case; any other value draws only
                // rect.
                if (resolution == 0)
                {
                    done = CreateThumbImage(INIFilePath, SrcPath,
                        destPath, this.ColorCompositeString,
                        LookupTablePath, resolution);
                }
                else
                {
                    done = CreateBlockThumb(INIFilePath, SrcPath, destPath,
                        this.ColorCompositeString, LookupTablePath,
                        (uint)rect.Left, (uint)rect.Top,
                        (uint)rect.Width, (uint)rect.Height, resolution);
                }
               
                if (done)
                {
                    return destPath;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                time_begin = System.Environment.TickCount - time_begin;
                Trace.WriteLine("Thumb old: " + time_begin);
            }
		}
		#endregion

		/// <summary>
		/// Process colors map by case-insensitive name to fixed percentages. Any other name asks
		/// the native library, using its .emp file and config.ini, and scales each value from 0 to
		/// 255 into a truncated percent, e.g. 128 gives 128 / 255 * 100 = 50.19, so 50; without the
		/// .emp file the result is "0,0,0,0".
		/// </summary>
		private string GetColorCMYK(string colorName)
		{
			if (string.Compare(colorName, "Cyan", true) == 0)
			{
				return "100,0,0,0";
			}
			else if (string.Compare(colorName, "Magenta", true) == 0)
			{
				return "0,100,0,0";
			}
			else if (string.Compare(colorName, "Yellow", true) == 0)
			{
				return "0,0,100,0";
			}
			else if (string.Compare(colorName, "Black", true) == 0)
			{
				return "0,0,0,100";
			}
			else
			{
				int c = 0, m = 0, y = 0, k = 0;
				string spotColorName = getParseString(colorName);
				string filePath = SrcPath + "_" + getParseString(colorName) + ".emp";
                if (File.Exists(filePath))
                {
                    GetSpotColor(filePath,
                        spotColorName, INIFilePath,
                        ref c, ref m, ref y, ref k);
                    c = (int)(c / 255.0 * 100);
                    m = (int)(m / 255.0 * 100);
                    y = (int)(y / 255.0 * 100);
                    k = (int)(k / 255.0 * 100);
                }
				return c + "," + m + "," + y + "," + k;
			}				
		}

		/// <summary>
		/// After a successful write, deletes thumbnails in this process directory whose file name
		/// contains spotColorName as given; the reuse check in CreateThumbImage compares only .emp
		/// times, so without this the old colors would be served. Matching is by substring and on
		/// the raw name, not the getParseString form.
		/// </summary>
		public bool SetColorCMYK(string spotColorName,
			int c, int m, int y, int k)
		{
			bool bRet = SetSpotColor(INIFilePath, spotColorName, c, m, y, k);
            if (bRet)
            {
                string[] delThumbFiles = Directory.GetFiles(DestPath, "Thumb_*.jpeg");
                foreach (string destPath in delThumbFiles)
                {
                    if (destPath.IndexOf(spotColorName) != -1)
                    {
                        File.Delete(destPath);
                    }
                }
            }
			return bRet;
		}

        /// <summary>
        /// Reads the SpotColor section of config.ini only when the file exists and no color's .emp
        /// file is newer than it; otherwise every color falls back to GetColorCMYK. Keys of the
        /// result are the original color names, while the section is looked up by their
        /// getParseString form.
        /// </summary>
        public System.Collections.IDictionary/*<colorName, c,m,y,k>*/ GetAllColorCMYK()
        {
            System.Collections.IDictionary sections = null;

            if(File.Exists(INIFilePath))
            {
                bool bRefresh = false;
                DateTime iniModifyDatePath = File.GetLastWriteTime(INIFilePath);
                foreach (string colorName in colorNames)
                {
                    string spotColorName = getParseString(colorName);
                    DateTime empModifyDatePath = File.GetLastWriteTime(outputTiffPath + @"\" + tiffName + "_" + spotColorName + ".emp");
                    if (empModifyDatePath > iniModifyDatePath)
                    {
                        bRefresh = true;
                        break;
                    }
                }
                if (!bRefresh)
                {
                    StreamReader sr = null;
                    try
                    {
                        // Encoding.Default with byte-order-mark detection; the reader is closed in
                        // finally even if parsing fails.
                        sr = new StreamReader(INIFilePath, Encoding.Default, true);
                        INIFileAccessor iniFileAccessor = new INIFileAccessor(sr, false);
                        sections = iniFileAccessor.GetSection("SpotColor");
                    }
                    finally
                    {
                        if(sr != null)
                        {
                            sr.Close();
                        }
                    }
                }
            }

            System.Collections.Hashtable h = new System.Collections.Hashtable();
            foreach (string colorName in colorNames)
            {
                string str;
                if (sections == null)
                {
                    str = null;
                }
                else
                {
                    str = (string)sections[getParseString(colorName)];
                    if (str != null)
                    {
                        // Section values are space-separated; "100 0 0 0" becomes "100,0,0,0" to
                        // match GetColorCMYK's format.
                        str = str.Replace(' ', ',');
                    }
                }

                if (str != null)
                {
                    h[colorName] = str;
                }
                else
                {
                    // Covers a stale or missing INI file and any color absent from the section.
                    h[colorName] = GetColorCMYK(colorName);
                }
            }
            return h;
        }

		/// <summary>
		/// Encodes the request in the file name so each distinct request gets its own cached
		/// thumbnail: rect (10, 20, 300, 400), composite {"Cyan", "Spot/1"} and resolution 150 give
		/// DestPath\Thumb_10_20_300_400_Cyan_Spot_1_150.jpeg, and resolution 0 gives
		/// DestPath\Thumb_Cyan_Spot_1_default.jpeg.
		/// </summary>
		string GetThumbFilePath(Rectangle rect, int resolution)
		{
			StringBuilder buffer = new StringBuilder(DestPath);
			buffer.Append(@"\Thumb_");
			if (resolution != 0)
			{
                buffer.Append(rect.Left).Append('_').Append(rect.Top).Append('_').Append(
                    rect.Width).Append('_').Append(rect.Height).Append('_');
			}
			
			foreach(string color in colorComposite)
			{
                string spotColorName = getParseString( color );
				buffer.Append(spotColorName).Append('_');
			}
			buffer.Append(
                resolution == 0 ? "default.jpeg" : (resolution + ".jpeg"));
			// A full path over 255 characters is replaced by the single name Thumb.jpeg, which
			// CreateThumbImage never reuses.
			if (buffer.Length > 255)
			{
				buffer.Length = 0;
				buffer.Append(DestPath + "\\Thumb.jpeg");
			}
			return buffer.ToString();
		}

        /// <summary>
        /// 根据任务ID、节点ID创建会话
        /// </summary>
        /// <param name="jobID">任务ID</param>
        /// <param name="nodeID">节点ID</param>
        /// <param name="tiffName">文件名，不含扩展名</param>
        /// <param name="tiffPath">该资源的绝对路径，结尾是””，WinForm</param>
        /// <param name="resolution">屏幕分辨率</param>
        /// <returns></returns>
        public static TiffPreviewSession CreateTiffPreviewSession(int jobID, int nodeID, string tiffName, string tiffPath, string resolution)
        {
            Beldevo.Brabetra.JobSvc.JobService job = new JobSvc.JobService(jobID);
            string fileName = "";

            // 取得TiffName，不含扩展名,不能取pagination中为旧名的值
            //pagNumber_pagName_dbID_refID_useCount_refCount_productName_productPrintNO_fileName_process_fileType.tif
             string regTiffName = @"(\d{3})_(\d{3}_.*)_(\d{1,}\.?\d*)";          //线上的tiff名字为 x_y_z格式
            // The first pattern wants three digits, an underscore and a name that itself starts
            // with three digits, ending in _number: "001_002_name_3" gives group 2 "002_name". The
            // match is not anchored, so it may start inside the name.
            Match match = Regex.Match(tiffName, regTiffName);
            if (!match.Success)                                                 //如果不符合线上的tiff名字格式，则尝试匹配形如 7、7_1、7_1_1 格式的tiff名
            {
                // Looser fallback: "001_page_7" gives "page"; a name matching neither pattern
                // keeps the whole tiffName as fileName.
                regTiffName = @"(\d{3})_(.*)_(\d{1}\.?\d*)";                    
                match = Regex.Match(tiffName, regTiffName);
                if (!match.Success)
                    fileName = tiffName;
                else
                    fileName = match.Groups[2].Value;                           //取得这三种类型的文件名称，也就是第二个分组过来需要的匹配内容
            }
            else
                fileName = match.Groups[2].Value;                               //取得之前的复杂类型的文件名称，也就是第二个分组过来需要的匹配内容
            using (DBContext dbc = DBContext.Default())
            {
                //从数据库取得页面资源信息
                DotFilePage pageInfo =
                    ResourceExtension.LoadByName<DotFilePage>(dbc, System.IO.Path.Combine(tiffPath, tiffName));
                // The page must have at least one color resource, since element 0 is read next;
                // its process ID is taken as the process of the whole session.
                List<DotFile> allColorRes = pageInfo.Pane.ToList();

                DotFileInfo colorInfo = allColorRes[0].CopyInfo();
                int processID = colorInfo.ProcID;

                // One name per color resource, in the order the page lists them; this order
                // decides which color GetDotImageDimension and GetThumbSize try first.
                string[] colorNames =
                    allColorRes.Select(o => o.Color).ToArray();

                // Kept so IsTiffInfoChanged can compare it with the resource's later LastUpdate.
                DateTime lastModified = pageInfo.LastUpdate;

                TiffPreviewSession session =
                    new TiffPreviewSession(jobID, nodeID, 
                                                tiffName,fileName,
                                                tiffPath, resolution,
                                                colorNames, processID,
                                                lastModified, pageInfo.ID);

                return session;
            }
            }
    }
}
