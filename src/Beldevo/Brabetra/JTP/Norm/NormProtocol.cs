/*
 * Declares the contracts for a norm protocol, whose Create method hands out IOperNorm objects that
 * receive page and completion callbacks, plus PDFPage, a serializable document item holding one
 * page's geometry, file size and colour data. PDFPage is filled either from an IPageInfoObj,
 * scaling its integer media box by 1/1000 and copying its spot and separation tables, or from INI
 * text whose PageInfo section carries the same fields as strings. Both paths leave ColorInfo as
 * the '|'-joined colorant names or "All", and GenSpotInfo turns that string back into
 * ColorantOrder. The IDocItem2 members present the page as its own data, product, stamp and latest
 * version.
 */
using System;
using System.Collections.Generic;
using Beldevo.PDF;
using System.Globalization;
using System.Diagnostics;

 namespace Beldevo.Brabetra.JTP.Norm
{
	public interface INormProtocol
	{
        void Config(Beldevo.Workflow.Process.IProcessHost host);
		IOperNorm Create();
	}

	public interface IOperNorm
	{
		void Init(IOper oper, Beldevo.Workflow.Process.IProcessHost host);
		void PageGen(int inx, Beldevo.Workflow.Document.IDocItem page);
		void PageReady(int inx, Beldevo.Workflow.Document.IDocItem page);
		void Complete(int code);

		void PostPreviewGen(Beldevo.Workflow.Document.IDocItem page, string jpgPath );

		void PreProcess(Beldevo.Workflow.Process.IWorkItem item);

		//监控外部已有的生成interface->object
		object WrapBmpGen(Beldevo.Workflow.Document.IDocItem page, Beldevo.Interop.IComHost host, object bmpGen);

	}

    /// <summary>
    /// Each alias equals one of the two base values, so code comparing or switching on the value
    /// cannot tell aliases apart; for example kImposition, PDFPageFile and UnitePDF all read as 2.
    /// </summary>
    public enum PageFileType
    {
        SINGLEPAGE = 1, //页级PDF
        MULTIPAGE = 2,  //版级PDF
        // the names callers give these values: a single-page file, a page of a multi-page file
        SeparatedPDF = SINGLEPAGE, Body = SINGLEPAGE, kFlat = SINGLEPAGE, ThinPDFSinglePage = SINGLEPAGE,
        UnitePDF = MULTIPAGE, kImposition = MULTIPAGE, PDFPageFile = MULTIPAGE, ThinPDFMultiPage = MULTIPAGE,
    };

	[Serializable]
	public class PDFPage : Beldevo.Workflow.Document.IDocItem2
    {
        public string PDLPath = null;
        public string PDFPath = null;

        public int PageNo = -1;
        public int SepNo = -1;
        public PageFileType FileType = PageFileType.SINGLEPAGE;
                //页级PDF： 文件名_页面序号.PDF ，版级：文件名.PDF
        public int FileSize = 0;  //大小不超过2G

        //页面大小 宽x高，In格式：A4 (8.2639x11.6944 in)  //由外部调用者计算和赋值
        public string MediaBox = null;
        /// <summary>
        /// From IPageInfoObj these are the media box sizes divided by 1000; from INI text they are
        /// the first two numbers of MediaBox.
        /// </summary>
        public float PageWidth = 0;
        public float PageHeight = 0;

        public int PDFVesion = 0;  //暂未取
        
		//裁剪区域，为Mediabox的子集，必在MediaBox之内，left , bottom, right, top
        public float[] CropBox = null;
        //获取页面裁剪区域
        public string ClipPath
        {
            get
            {
                // Requires CropBox to be non-null with at least four entries; the invariant
                // culture keeps '.' as the decimal mark, so {0, 0, 595.5, 842} gives "[0 0 595.5
                // 842]".
                return string.Format(CultureInfo.InvariantCulture, "[{0} {1} {2} {3}]",
                    CropBox[0], CropBox[1], CropBox[2], CropBox[3]);
            }
        }
        
        //Separation的颜色空间信息，如果没有Separation就是CMYK
        public string ColorInfo = null;

        #region 添加印刷用信息
        //基色列表，至少包括四色
        public string[] SpotColorNames = null;
        //专色的印刷基色值[4]，按印刷通道依次排序
        public byte[,] SpotColorValues = null;
        //专色的数量
        public int SpotColorNmber
        {
            get
            {
                if (SpotColorNames == null)
                    return 0;
                return SpotColorNames.Length;
            }
        }
        
        //pdf页面或页面PDF中的颜色空间数量（不含ALL与None）
        public string[] ColorantOrder = null;

        public int ColorantNmber
        {
            get
            {
                if (ColorantOrder == null)
                    return 0;
                return ColorantOrder.Length;
            }
        }
		//页面或printlevel(separations)的颜色空间名
		public string[] GetSeparationName
		{
			get
			{
				// Returns the ColorantOrder array itself, so a caller that changes its elements
				// changes this page.
				if (ColorantOrder == null)
                    return null;
				return ColorantOrder;
			}
		}
        #endregion

        //pdf输出文件的名字
        public PDFPage(string pdlPath, string pdfPath, string param, int pageNo, int sepNo, PageFileType fileType)
        {
            this.PDLPath = pdlPath;
            this.PageNo = pageNo;
            this.PDFPath = pdfPath;
            this.SepNo = sepNo;
            this.FileType = fileType;
            // param goes to INIFileAccessor, and all fields except the paths, numbers and file
            // type come from its PageInfo section.
            PageInfo(param);
        }

        //由pdf的文件头获取页面信息，是其他文件头的标准
        public PDFPage(string pdlPath, string pdfPath,
            int pageNo, int sepNo, PageFileType fileTyep, IPageInfoObj pageinfo)
        {
            this.PDLPath = pdlPath;
            this.PDFPath = pdfPath;
            this.PageNo = pageNo;
            this.SepNo = sepNo;
            this.FileType = fileTyep;
            PageInfo(pageinfo);
        }

		/// <summary>
		/// Chains with SepNo 0 and a single-page file type.
		/// </summary>
		public PDFPage(string pdlPath, string pdfPath, int pageNo, IPageInfoObj pageinfo) :
			this(pdlPath, pdfPath, pageNo, 0, PageFileType.SINGLEPAGE, pageinfo) { }

        //读部件信息
        protected void PageInfo(IPageInfoObj pageinfo)
        {
			int pgWidth = 0, pgHeight = 0;
			pageinfo.GetMediaBox(out pgWidth, out pgHeight);
            // The cast happens before the division, so fractions survive: 595500 becomes 595.5.
            PageWidth = (float)(pgWidth)/1000;
            PageHeight = (float)(pgHeight)/1000;

			//page mediabox格式：　[0 0 width height]
			this.MediaBox = string.Format(CultureInfo.InvariantCulture, "[{0} {1}]", PageWidth, PageHeight);

			//此函数获取CropBox与　MediaBox的重叠区域
			_t_rect_pdf crop = new _t_rect_pdf();
			(pageinfo as IPageInfoObj2).GetCropBox(ref crop);
            //page cropbox格式：　[0 0 weight height]
            CropBox = new float[4] { 0, 0, crop.urx - crop.llx, crop.ury - crop.lly };

            pageinfo.GetFileSize(out (this.FileSize));


			#region 获取页面印刷用属性
			#region 获取spot颜色信息
			//电子版协议兼容老版本
			int nSpots = 0;
			pageinfo.GetSpotsCount(out nSpots);
			// With no spots, SpotColorNames and SpotColorValues stay null, and SpotColorNmber then
			// reports 0.
			if (nSpots > 0)
			{
				SpotColorNames = new string[nSpots];
				SpotColorValues = new byte[nSpots, 4];
				for (int s = 0; s < nSpots; ++s)
				{
					pageinfo.GetSpotNameTable(s, out SpotColorNames[s]);
					byte[] spotigc = new byte[4];
					// Each spot's four bytes land in row s of SpotColorValues, so row s always
					// matches SpotColorNames[s] on this path.
					pageinfo.GetSpotValue(s, spotigc);
					for (int g = 0; g < 4; ++g)
					{
						SpotColorValues[s, g] = spotigc[g];
					}
				}
			}
			#endregion

			#region 获取页面separation/colorant信息

			//获取page和printlevel的printcolor/colorant数量
			//主要判断基色是否存在
			int nSeps = 0;
			pageinfo.GetSeparationCount(out nSeps);

			// With no separations, ColorantOrder stays null and ColorInfo becomes "All"; otherwise
			// {"Cyan", "Magenta"} becomes "Cyan|Magenta", the form GenSpotInfo splits again.
			if (nSeps > 0)
			{
				ColorantOrder = new string[nSeps];
				for (int s = 0; s < nSeps; ++s)
				{
					pageinfo.GetSeparationOrder(s, ref ColorantOrder[s]);
				}
				//分色的名称按信号量发送格式组合起来存储
				//这里不考虑separtions不按CMYK顺序的情况
				ColorInfo = string.Join("|", ColorantOrder);
			} 
			else
			{
				ColorInfo = "All";
			}
			#endregion
			#endregion
		}
		

        //读文件头信息
        protected void PageInfo(string param)
        {
            Beldevo.Utils.INIFileAccessor ini = new Beldevo.Utils.INIFileAccessor(param);
            FileSize = ini.GetInt("PageInfo", "Size", 0);
            MediaBox = ini["PageInfo", "MediaBox"];
            // Expects "[w h]" with single spaces; float.TryParse writes 0 when a token fails to
            // parse, so a bad width reads as 0 rather than throwing.
            string[] sp = MediaBox.TrimStart('[').TrimEnd(']').Split(' ');
            float.TryParse(sp[0], NumberStyles.Any, CultureInfo.InvariantCulture, out PageWidth);
            float.TryParse(sp[1], NumberStyles.Any, CultureInfo.InvariantCulture, out PageHeight);

            string cb = ini["PageInfo", "CropBox"] ;
            string[] cps = cb.TrimStart('[').TrimEnd(']').Split(' ');
            

            // Always four entries; if CropBox has fewer tokens, the remaining entries stay 0.
            CropBox = new float[4];
            for (int p = 0; p < cps.Length; ++p)
            {
                float.TryParse(cps[p], NumberStyles.Any, CultureInfo.InvariantCulture, out CropBox[p]);
            }
            GenSpotInfo(ini);
        }
        //判断是否是黑色色样，是否要覆盖独立文件的结果
        private bool OverrideBlack(List<string> names, string spot, byte[] val)
        {
            // Returns true when spot is already in names, so the caller skips it as a duplicate.
            // The stored row n is replaced only when val is not all zero and the stored row has C,
            // M and Y at 0 with K at 0 or 255. For example, stored {0,0,0,255} with val
            // {0,0,0,200} is replaced, but val {0,0,0,0} leaves it unchanged. Names are matched
            // case-sensitively under the current culture.
            for (int n = 0; n < names.Count; ++n)
            {
                if (string.Compare(names[n], spot) == 0)
                {
                    //黑色指定为Gray0，覆盖CMYKspot
                    if (val[0] + val[1] + val[2] + val[3] == 0)
                    {
                        return true;
                    }
                    if (this.SpotColorValues[n, 0] != 0)
                    {
                        return true;
                    }
                    if (this.SpotColorValues[n, 1] != 0)
                    {
                        return true;
                    }
                    if (this.SpotColorValues[n, 2] != 0)
                    {
                        return true;
                    }
                    //K值不为0或者255，不覆盖K版色彩值
                    if (this.SpotColorValues[n, 3] != 255 && this.SpotColorValues[n, 3] != 0)
                    {
                        return true;
                    }
                    for (int p = 0; p < 4; ++p)
                    {
                        this.SpotColorValues[n, p] = val[p];
                    }
                    return true;
                }
            }
            return false;
        }

        private void GenSpotInfo(Beldevo.Utils.INIFileAccessor ini)
        {
            ColorInfo = ini["PageInfo", "ColorInfo"];
            // Any value other than "All" is split on '|' into ColorantOrder; "All" leaves
            // ColorantOrder as it was.
            if (string.Compare(ColorInfo, "All") != 0)
            {
                this.ColorantOrder = ColorInfo.Split('|');
            }

            int nSpotInfo = ini.GetInt("PageInfo", "SpotColorNmber", 0);
            if (nSpotInfo > 0)
            {
                List<string> spotnames = new List<string>(nSpotInfo);

                // Rows are sized for every INI entry, but duplicate names are dropped.
                // SpotColorNames can therefore end up shorter than SpotColorValues, and the
                // trailing rows stay zero.
                this.SpotColorValues = new byte[nSpotInfo, 4];
                for (int a = 0; a < nSpotInfo; a++)
                {
                    string spotkey = string.Format("SpotColor{0}Value", a);
                    // Split() with no arguments splits on whitespace. Each value needs at least
                    // four tokens that byte.Parse accepts, such as "0 0 0 255", and anything else
                    // throws.
                    string[] spotdata = ini["PageInfo", spotkey].Split();

                    byte[] oneSpotdata = new byte[4];

                    for (int k = 0; k < 4; k++)
                    {
                        oneSpotdata[k] = byte.Parse(spotdata[k]);
                    }
                    //去除前后的符号括号 CMYK+SPOT生成临时文件，保证顺序用括号
                    string spotname = string.Format("SpotColor{0}Name", a);
                    string colorname = ini["PageInfo", spotname];
                    // Drops the first and last characters, for example "(Gold)" becomes "Gold", so
                    // each name must be at least two characters long.
                    colorname = colorname.Substring(1, colorname.Length - 2);
                    if (!OverrideBlack(spotnames, colorname, oneSpotdata))
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            // Writing at spotnames.Count before the Add keeps row k of
                            // SpotColorValues paired with spotnames[k], which OverrideBlack relies
                            // on.
                            this.SpotColorValues[spotnames.Count, k] = oneSpotdata[k];
                        }
                        spotnames.Add(colorname);
                    }
                }
                this.SpotColorNames = spotnames.ToArray();
            }
        }


        #region IDocItem2 成员

        /// <summary>
        /// The page owns nothing to release, and the status members report it as valid and current
        /// with no stored history.
        /// </summary>
        public void Destroy()
        {
        }

        public bool Invalid
        {
            get { return false; }
        }

        public object ItemData
        {
            get { return this; }
        }

        public Type ItemType
        {
            get { return typeof(PDFPage); }
        }

        public Beldevo.Workflow.Document.IDocItem Latest()
        {
            return this;
        }

        public bool Outdated
        {
            get { return false; }
        }

        public Beldevo.Workflow.Document.IDocItem Product
        {
            get {return this; }
        }

        public Beldevo.Workflow.Document.IProperties Tags
        {
            // Tags is unsupported, so any caller reading tags from a PDFPage gets
            // NotSupportedException.
            get {throw new NotSupportedException(); }
        }

        #endregion

        #region IStamp2 成员

		public bool IsOutdated(object stamp)
		{
			// The stamp argument is ignored, matching Outdated, and Stamp below returns the page
			// itself.
			return false;
		}


		public Beldevo.Workflow.Document.IDocItem2 NewVersion(object data)
		{
			throw new NotSupportedException();
		}

		public object Stamp
		{
			get
			{
				return this;
			}
		}

		#endregion //IStamp2
	}

}
