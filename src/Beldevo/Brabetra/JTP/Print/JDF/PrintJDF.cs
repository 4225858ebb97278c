/*
 * Reads print-job settings from a JDF XML document and turns them into the dictionaries and
 * parameter objects used by the RIP and print steps. Most methods look up one element by
 * descendant XPath, such as RenderingParams, ImageSetterParams, Media, ColorantControl or
 * SeparationControlParams, and read its attributes through the JDFExtension helpers. DeviceDict
 * and GetScreenDict build on ColorModeDict, PrintResolution and PageSize. DeviceDict also pulls
 * calibration curves from GetCalib, which loads a transfer-curve file named on RenderingParams.
 * Resolution and page size start from the PrinterParam in the work item's step dictionary, and an
 * INI section chosen by the media's PaperTag can override the resolution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Beldevo.Brabetra.JTP.Print.JDF
{
	public static class PrintJDF
	{

		/// <summary>
		/// Builds the RIP option table. Fixed defaults come first, then the overprint and
		/// stroke-adjust flags from SeparationControlParams, then a scale pair from
		/// RenderingParams. The SelectSingleNode results are cast without null checks, so both
		/// elements must exist.
		/// </summary>
		public static System.Collections.IDictionary GetRipDict(XmlDocument doc)
		{
			System.Collections.Hashtable dict = new System.Collections.Hashtable();
			XmlElement xnRoot = doc.DocumentElement;

            dict["EnableSubstituteAbsentFont"] = false;
            dict["EnableIdiom"] = false;
            dict["Rotation"] = 0;
            dict["PageAssemblyMode"] = 2;
            dict["ImageQuality"] = 2;

			XmlElement selem = (XmlElement)xnRoot.SelectSingleNode(".//SeparationControlParams");	//separation信息
			string overrideOverPrint = selem.GetAttribute("FZ_UserDefinedOverprintParams");
            int nOverPrintType = Proof.JDF.PreProofJDF.Overprint(doc);
			// The comparison ignores case, so "TRUE" also selects the user-defined branch, which
			// passes the computed overprint type through unchanged.
			if (string.Compare(overrideOverPrint, "true", true) == 0)
			{
                dict["OverrideJobDefinedOverPrint"] = true;
                dict["OverPrintType"] = nOverPrintType;
			}
			else
			{
                dict["OverrideJobDefinedOverPrint"] = false;
                // Without the override, only types 0 and 1 are translated into OverPrintBlack; any
                // other type leaves that key absent.
                if (nOverPrintType == 0)
                {
                    dict["OverPrintBlack"] = false;
                }
                else if (nOverPrintType == 1)
                {
                    dict["OverPrintBlack"] = true;
                }
            }

			dict["StrokeAdjust"] = JDFExtension.JDFBool(selem, "FZ_StrokeAdjustment");
			dict["OverrideJobStrokeAdjust"] = JDFExtension.JDFBool(selem, "FZ_OverrideStroke");

			selem = (XmlElement)xnRoot.SelectSingleNode(".//RenderingParams");			
			// The scale attributes hold percentages, so FZ_ScaleX 150 and FZ_ScaleY 100 become {
			// 1.5, 1.0 }.
			dict[Workflow.Process.RIP.Ticket.RipDictKey.Scale] = new float[2] {
				JDFExtension.JDFFloat(selem, "FZ_ScaleX")/100f, 
				JDFExtension.JDFFloat(selem, "FZ_ScaleY")/100f};

			return dict;
		}

        public static void FillBeldevoDict(XmlDocument doc, IDictionary dict)
        {
            Screen.JDF.TicketJDF.FillBeldevoDict(doc, dict);
        }

		#region Screen

		/// <summary>
		/// Derives the screen frequency from the horizontal resolution, reuses the screen angles
		/// chosen by ColorModeDict, and forces the job's own spot function, frequency and angle to
		/// be overridden.
		/// </summary>
		public static System.Collections.IDictionary GetScreenDict(Workflow.Process.IWorkItem item, XmlDocument doc)
		{
			System.Collections.Hashtable dict = new System.Collections.Hashtable();
			XmlElement xnRoot = doc.DocumentElement;

			XmlElement xe = (XmlElement)xnRoot.SelectSingleNode(".//RenderingResolution");
			// PrintResolution returns an X/Y pair and First() takes the X value; for example, 1440
			// gives a frequency of 133.
			dict[Workflow.Process.RIP.Ticket.RipDictKey.ScreenFrequency] = GetScreenFreq(new List<float>(PrintResolution (item, doc)).First ());
			IDictionary cDict = ColorModeDict(item, doc);
            dict[Workflow.Process.RIP.Ticket.RipDictKey.ScreenAngles] = cDict[Workflow.Process.RIP.Ticket.RipDictKey.ScreenAngles];

            dict["Type"] = 6;
            dict["OverrideJobSpotFunction"] = true;
            dict["OverrideJobFrequency"] = true;
            dict["OverrideJobAngle"] = true;

			return dict;
		}

		/// <summary>
		/// Tests the thresholds in ascending order, so the first upper bound the value falls under
		/// wins. For example, 300 gives 65, 600 gives 100 and 2400 gives 175, and anything from
		/// 3048 up keeps the starting 200.
		/// </summary>
		static int GetScreenFreq(float res)
		{
			int freq=200;
			if (res < 600) freq = 65;
			else if (res < 1200) freq = 100;
			else if (res < 2032) freq = 133;
			else if (res < 2400) freq = 150;
			else if (res < 3048) freq = 175;

			return freq;
		}
		#endregion

        #region Scale

        /// <summary>
        /// Fills a ScaleParam with the fit-to-page flag, which is false when absent, and the same
        /// percentage-to-factor scale conversion that GetRipDict uses.
        /// </summary>
        public static Rip.ScaleParam GetScaleParam(XmlDocument doc)
        {
            XmlElement xmlRoot = doc.DocumentElement;

            Rip.ScaleParam param = new Rip.ScaleParam();
            {
                XmlElement selem = (XmlElement)xmlRoot.SelectSingleNode(".//ImageSetterParams");
                param.IsFit = JDFExtension.JDFBool(selem, "FZ_IsFitPage", false);

                selem = (XmlElement)xmlRoot.SelectSingleNode(".//RenderingParams");
                param.Scale = new float[2] {
					JDFExtension.JDFFloat(selem, "FZ_ScaleX")/100f, 
					JDFExtension.JDFFloat(selem, "FZ_ScaleY")/100f};
            }

            return param;
        }

        #endregion

		#region ColorMode

		/// <summary>
		/// Chooses the bit depth, color mode, screen angles and ordered ink colorants from
		/// RenderingParams, ColorantControl and ColorantOrder.
		/// </summary>
		public static System.Collections.IDictionary ColorModeDict(Workflow.Process.IWorkItem item, XmlDocument doc)
		{
			Hashtable dict = new Hashtable();
			XmlElement xmlRoot = doc.DocumentElement;

			XmlElement xe = (XmlElement)xmlRoot.SelectSingleNode(".//RenderingParams");
			dict[Workflow.Process.RIP.Ticket.RipDictKey.BitFrameBuffer] = Screen.JDF.TicketJDF.PropInt(xe, "ColorantDepth");
			// Four equal angles are the starting point; only the default (gray) branch replaces
			// them with a single angle.
			dict[Workflow.Process.RIP.Ticket.RipDictKey.ScreenAngles] = new float[4] { 45, 45, 45, 45 };		//angles

			xe = (XmlElement)xmlRoot.SelectSingleNode(".//ColorantControl");
			// Substring(6) strips a six-character prefix, so "DeviceCMYK" becomes "CMYK" and
			// "DeviceN" becomes "N". A value shorter than six characters makes Substring throw,
			// and an unmatched remainder such as "Gray" falls to the default branch.
			switch (xe.GetAttribute("ProcessColorModel").Substring(6))
			{
				case "CMYK" :
				case "CMY" :
				case "RGBK" :
					dict[Workflow.Process.RIP.Ticket.RipDictKey.ColorMode] = Workflow.Process.RIP.Ticket.RipColorMode.UseDevice;
					break;
				case "RGB" :
					dict[Workflow.Process.RIP.Ticket.RipDictKey.ColorMode] = Workflow.Process.RIP.Ticket.RipColorMode.RGB;
					break;
				case "N" :
					dict[Workflow.Process.RIP.Ticket.RipDictKey.ColorMode] = Workflow.Process.RIP.Ticket.RipColorMode.Lab;
					break;
				default :
					dict[Workflow.Process.RIP.Ticket.RipDictKey.ScreenAngles] = new float[1] { 45 };		//angles 灰度版
					dict[Workflow.Process.RIP.Ticket.RipDictKey.ColorMode] = Workflow.Process.RIP.Ticket.RipColorMode.Gray;
					break;
			}

            // Each SeparationName must match a RipDictKey member name exactly, because Enum.Parse
            // throws on unknown names. The resulting array keeps the document order of
            // ColorantOrder.
            dict[Workflow.Process.RIP.Ticket.RipDictKey.InktableColorants] =
				xmlRoot.SelectNodes(".//ColorantOrder/SeparationSpec").Cast<XmlElement>().Select(e =>
                {
                    string name = e.GetAttribute("SeparationName");
                    return Enum.Parse(typeof(Workflow.Process.RIP.Ticket.RipDictKey), name);
                }).ToArray();

			return dict;
		}

		#endregion

		#region DeviceDictionary

		/// <summary>
		/// Assembles the device dictionary from several parts: bitmap size and resolution, the
		/// depth, mode and colorant entries copied from ColorModeDict, a fixed CPU count, the ink
		/// auto-layout flags, and calibration curves where they apply.
		/// </summary>
		public static System.Collections.IDictionary DeviceDict(Workflow.Process.IWorkItem item, XmlDocument doc)
		{
			System.Collections.Hashtable dict = new System.Collections.Hashtable();
			XmlElement xmlRoot = doc.DocumentElement;

			dict[Workflow.Process.RIP.Ticket.RipDictKey.BmpSize] = PageSize (item, doc);
			dict[Workflow.Process.RIP.Ticket.RipDictKey.BmpRes] = PrintResolution (item, doc);

			var dicts = ColorModeDict(item, doc);
			dict[Workflow.Process.RIP.Ticket.RipDictKey.BitFrameBuffer] = dicts[Workflow.Process.RIP.Ticket.RipDictKey.BitFrameBuffer];
			dict[Workflow.Process.RIP.Ticket.RipDictKey.ColorMode] = dicts[Workflow.Process.RIP.Ticket.RipDictKey.ColorMode];
			dict[Workflow.Process.RIP.Ticket.RipDictKey.InktableColorants] = dicts[Workflow.Process.RIP.Ticket.RipDictKey.InktableColorants];

			dict[Workflow.Process.RIP.Ticket.RipDictKey.RIPCPUNum] = 2;

			// The first ink auto-layout entry is added only when the check line is off.
			// OtherSpotsInJob is 1 when spot colors are enabled and 2 otherwise.
			Hashtable dictInk = new Hashtable();

            XmlElement xe = (XmlElement)xmlRoot.SelectSingleNode(".//ImageSetterParams");
            bool checkLine = JDFExtension.JDFBool(xe, "FZ_CheckLine");
            if (!checkLine)
            {
                dictInk.Add("(PROOF200402041614)", 0);
            }

			xe = (XmlElement)xmlRoot.SelectSingleNode(".//SeparationControlParams");
            bool spotColor = JDFExtension.JDFBool(xe, "FZ_EnableSpotColor");
            dictInk.Add("(OtherSpotsInJob)", spotColor ? 1 : 2);

			dict[Workflow.Process.RIP.Ticket.RipDictKey.InkAutoLayout] = dictInk;

			{
				// The unboxing cast requires PropInt to have stored an int. Curves are attached
				// only for a 1-bit frame buffer with useCurve set; if GetCalib returns null, the
				// Curves key stays absent.
				int bitFrameBuffer = (int)dict[Workflow.Process.RIP.Ticket.RipDictKey.BitFrameBuffer];
				if (bitFrameBuffer == 1)
				{
					xe = (XmlElement)xmlRoot.SelectSingleNode(".//RenderingParams");
					bool useCurve = JDFExtension.JDFBool(xe, "useCurve");
					if (useCurve)
					{
						IDictionary curves = GetCalib(doc);
						if (curves != null)
						{
							dict[Workflow.Process.RIP.Ticket.RipDictKey.Curves] = curves;
						}
					}
				}
			}

			return dict;
		}

        #endregion

        #region Calibration

        /// <summary>
        /// Builds one calibration curve per separation. Each curve's first 24 values are paired
        /// with the fixed input percentages in Incr, passed through a DoCalibration object, and
        /// stored under a parenthesized name.
        /// </summary>
        public static System.Collections.IDictionary GetCalib(XmlDocument doc)
		{
			Hashtable dictRet = new Hashtable();
			XmlElement xmlRoot = doc.DocumentElement;

			float[] Incr = new float[]{0.0f, 1.0f, 3.0f, 5.0f, 10.0f, 15.0f, 20.0f, 25.0f, 30.0f, 35.0f, 40.0f, 
										45.0f, 50.0f, 55.0f, 60.0f, 65.0f, 70.0f, 75.0f, 80.0f, 85.0f, 90.0f, 95.0f, 98.0f, 100.0f};
			float[] Value;
			List<string> seps = new List<string>();
			List<Screen.DoCalibration> scr = new List<Screen.DoCalibration>();

			bool direct;
			// GetTransfer returns null when the curve file is missing and an empty list when no
			// path is configured. The empty case also ends in null below, because no separation
			// gets collected.
			var nodes = GetTransfer(xmlRoot, "RenderingParams", out direct);
            if (nodes == null)
            {
                return null;
            }

			List<int> idCalibrated = new List<int>(4);
			float[] defaultValues = new float[24];

            foreach (XmlElement node in nodes)
			{
				var sep = node.GetAttribute("Separation");
				// Only the first curve for each separation name is used; later duplicates are
				// skipped because the name is already in seps.
				int id = seps.IndexOf(sep);
				if (id < 0)
				{
					seps.Add(sep);
					scr.Add(new Screen.DoCalibration());
					id = seps.IndexOf(sep);
					idCalibrated.Add(id);
					var curve = node.GetAttribute("Curve");
					// Tokens that fail to parse become 0, since TryParse sets its output to 0 on
					// failure. Take(24) drops any values past the 24th.
					Value = curve.Split(' ').Take(24).Select(o => { float.TryParse(o, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var f); return f; }).ToArray();
					// This curve is also copied into defaultValues, which the loop below applies
					// to any separation index missing from idCalibrated.
					if (sep == "Default Separation")
					{
						for (int n=0; n< 24; n++)
						{
							defaultValues[n] = Value[n];
						}
					}
					// direct is true only when the nodes came from a loaded curve file.
					scr[id].setCurve(2, 24, Incr, Value, direct);
				}
			}
			if (idCalibrated.Count > 0)
			{ 
				var uncalibrated = Enumerable.Range(0, seps.Count).Except(idCalibrated);
				foreach (var n in uncalibrated)
				{
					scr[n].setCurve(2, 24, Incr, defaultValues, direct);
				}
			}
			if (seps.Count == 0)
				return null;

			List<float> lists = null;
			for (int n = 0; n < seps.Count; n++)
			{
				string skey;
				// "Default Separation" is keyed as "(DefaultSeparation)" without the space; other
				// names are wrapped as they are, so "Cyan" becomes "(Cyan)".
				if (seps[n] == "Default Separation")
				{
					skey = "(DefaultSeparation)";
				}
				else
				{
					skey = string.Format("({0})", seps[n]);
				}
				// Recalc runs before RipTicket fills lists for the Incr points, and the final
				// entry of each list is then forced to 100.
				scr[n].Recalc();
				scr[n].RipTicket(Incr, out lists);
				lists[lists.Count - 1] = 100;
				dictRet[skey] = lists.ToArray();
			}

			return dictRet;
		}

		/// <summary>
		/// Locates the curve file named by the curvePath and curveName attributes of the first
		/// matching element and returns its TransferCurve nodes. The out flag direct reports
		/// whether the nodes came from that file.
		/// </summary>
		static XmlNodeList GetTransfer(XmlElement root, string Name, out bool direct)
		{
			direct = false;
			var e = (XmlElement)root.SelectSingleNode($".//{Name}");
			var doc = new XmlDocument();
			// With no resolver, Load does not fetch external resources that the curve file
			// references.
			doc.XmlResolver = null;
			var path = e.GetAttribute("curvePath");
			var file = e.GetAttribute("curveName");
			// An empty path, or a file name with characters invalid in file names, returns the
			// child nodes of the still-empty document. That is an empty list, not null.
			if (path.Length == 0 || file.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
			{
				direct = false;
				return doc.ChildNodes;
			}
			// The ".crv" extension is appended, so curveName "std" is loaded as "std.crv" inside
			// curvePath.
			path = System.IO.Path.Combine(path, file) + ".crv";
            if (!System.IO.File.Exists(path))
            {
                return null;
            }
			doc.Load(path);
			direct = true;
			return doc.DocumentElement.SelectNodes("TransferCurveSet/TransferCurve");
		}

		#endregion

		#region CheckLine
		
		public static bool CheckLineExist(XmlDocument doc)
		{
			XmlElement xnRoot = doc.DocumentElement;

			XmlElement selem;
			bool bCheckLine = false;

			selem = (XmlElement)xnRoot.SelectSingleNode(".//ImageSetterParams");
			bCheckLine = JDFExtension.JDFBool(selem, "FZ_CheckLine");
			return bCheckLine;
		}
		/// <summary>
		/// 在TIF文件中是否打印加网线
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static bool CheckLineExistInTif(XmlDocument doc)
		{
			XmlElement xnRoot = doc.DocumentElement;

			XmlElement selem;
			bool bSpotColor = false;

			selem = (XmlElement)xnRoot.SelectSingleNode(".//SeparationControlParams");
			bSpotColor = JDFExtension.JDFBool(selem, "FZ_EnableSpotColor");

			// The result is true only when both spot colors and the check line are enabled.
			return bSpotColor && CheckLineExist(doc);
		}
		/// <summary>
		/// 在整合后的整版大图是否打印加网线
		/// </summary>
		/// <param name="doc"></param>
		/// <returns></returns>
		public static bool CheckLineExistInSheet(XmlDocument doc)
		{
			// When the check line is off, this returns true without reading the layout. Otherwise
			// the EnableProofLine flag of the first Surface under Layout decides.
			if (CheckLineExist(doc))
			{
				XmlElement xnRoot = doc.DocumentElement;

				XmlElement selem;
				bool bCheckLine = false;

				selem = (XmlElement)xnRoot.SelectSingleNode(".//Layout");
				selem = (XmlElement)selem.SelectSingleNode(".//Surface");
				bCheckLine = JDFExtension.JDFBool(selem, "EnableProofLine");
				return bCheckLine;
			}

			return true;
		}

		#endregion

        #region Printer

        /// <summary>
        /// Gathers the printer settings: resolution and page size from the shared helpers, then bit
        /// depth, media template data, color mode, margins, the exceed-media flag and the ink type.
        /// </summary>
        public static Print.PrintDeviceParam GetDeviceParam(Workflow.Process.IWorkItem item, XmlDocument doc)
        {
            Print.PrintDeviceParam ret = new Print.PrintDeviceParam();
            XmlElement xnRoot = doc.DocumentElement;

            ret.ResInfo = PrintResolution(item, doc);

            XmlElement selem = (XmlElement)xnRoot.SelectSingleNode(".//RenderingParams");
            ret.nBitFM = Screen.JDF.TicketJDF.PropInt(selem, "ColorantDepth");

            ret.MeidaInfo = PageSize(item, doc);

            selem = (XmlElement)xnRoot.SelectSingleNode(".//Media");
            ret.UseTpl = JDFExtension.JDFBool(selem, "isUseTpl");
            ret.nPaperSizeIndex = JDFExtension.JDFInt(selem, "Type");
            ret.strPaperTag = selem.GetAttribute("PaperTag");

            selem = (XmlElement)xnRoot.SelectSingleNode(".//ColorantControl");
            ret.ColorModeinfo = Proof.JDF.ColorMode.DeviceCMYK;
            // The comparison is exact and case-sensitive, so every model other than "DeviceGray"
            // is treated as CMYK.
            if (selem.GetAttribute("ProcessColorModel") == "DeviceGray")
            {
                ret.ColorModeinfo = Proof.JDF.ColorMode.DeviceGray;
            }

            selem = (XmlElement)xnRoot.SelectSingleNode(".//ImageSetterParams");
            ret.strCenterAcross = selem.GetAttribute("CenterAcross");
            ret.fBlank = new float[2];
            // Centering both ways ("Both", case-insensitive) keeps the zeroed margin pair;
            // otherwise FZ_Blank supplies the margins.
            if (string.Compare(ret.strCenterAcross, "Both", true) != 0)
            {
                ret.fBlank = JDFExtension.JDFFloatArray(selem, "FZ_Blank");
            }
            // EnableExceedMedia defaults to false, so DisableOutPaper is true unless the attribute
            // enables it.
            ret.DisableOutPaper = !JDFExtension.JDFBool(selem, "EnableExceedMedia", false);
            ret.nInkType = JDFExtension.JDFInt(selem, "FZ_PrintInk", 0);
            return ret;
        }
        /// <summary>
        /// The copy count defaults to 1 when FZ_Copies is absent. Ganging is always off and the gap
        /// stays zero.
        /// </summary>
        public static Proof.Print.CopyParam GetCopyParam(XmlDocument doc)
        {
            XmlElement xnRoot = doc.DocumentElement;
            Proof.Print.CopyParam ret = new Proof.Print.CopyParam();

            XmlElement selem = (XmlElement)xnRoot.SelectSingleNode(".//ImageSetterParams");
            ret.Copies = JDFExtension.JDFInt(selem, "FZ_Copies", 1);
            ret.bGanging = false;
            ret.Gap = new float[2];

            return ret;
        }

        public static Print.OverlapParam GetOverlapParam(XmlDocument doc)
        {
            XmlElement xnRoot = doc.DocumentElement;
            Print.OverlapParam ret = new Print.OverlapParam();

            XmlElement selem = (XmlElement)xnRoot.SelectSingleNode(".//ImageSetterParams");
            ret.bEnable = JDFExtension.JDFBool(selem, "FZ_EnableSplit", false);
            ret.bAutoSplit = JDFExtension.JDFBool(selem, "AutoOverlap", false);
            ret.Gap = new float[2];
            ret.Gap[0] = JDFExtension.JDFFloat(selem, "OverlapX");
            ret.Gap[1] = JDFExtension.JDFFloat(selem, "OverlapY");

            return ret;
        }
        /// <summary>
        /// Starts from the printer's default resolution. When the media uses a template with a
        /// non-empty PaperTag, X and Y are replaced by ResolutionX and ResolutionY from the INI
        /// section of that name in PrinterParamFile. A missing file or section keeps the defaults.
        /// </summary>
        public static float[] PrintResolution(Workflow.Process.IWorkItem item, XmlDocument doc)
        {
            PrinterParam printparam = Extension.StepDict(item).Find<PrinterParam>();
            float[] ret = printparam.DefaultResolution;

            XmlElement xmlRoot = doc.DocumentElement;
            XmlElement selem = (XmlElement)xmlRoot.SelectSingleNode(".//Media");
            if (JDFExtension.JDFBool(selem, "isUseTpl"))
            {
                string strTag = selem.GetAttribute("PaperTag");
                if (strTag != string.Empty)
                {
                    string FileName = printparam.PrinterParamFile;
                    if (System.IO.File.Exists(FileName))
                    {
                        using (System.IO.TextReader reader = new System.IO.StreamReader(FileName))
                        {
                            Beldevo.Utils.INIFileAccessor ini = new Beldevo.Utils.INIFileAccessor(reader);
                            if (ini.GetSection(strTag) != null)
                            {
                                ret[0] = ini.GetFloat(strTag, "ResolutionX");
                                ret[1] = ini.GetFloat(strTag, "ResolutionY");
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the media Dimension values through Point2MM. Without a template, the configured
        /// default media size replaces them, but only when both of its values are non-zero.
        /// </summary>
        public static float[] PageSize(Workflow.Process.IWorkItem item, XmlDocument doc)
        {
            PrinterParam printparam = Extension.StepDict(item).Find<PrinterParam>();
            XmlElement xmlRoot = doc.DocumentElement;
            XmlElement selem = (XmlElement)xmlRoot.SelectSingleNode(".//Media");
            var nums = JDFExtension.JDFFloatArray(selem, "Dimension");
            nums = nums.Select(s => JDFExtension.Point2MM(s)).ToArray();
            if (!JDFExtension.JDFBool(selem, "isUseTpl"))
            {
                if (printparam.DefaultMediaSize[0] != 0 && printparam.DefaultMediaSize[1] != 0)
                {
                    nums[0] = printparam.DefaultMediaSize[0];
                    nums[1] = printparam.DefaultMediaSize[1];
                }
            }
            return nums;
        }

        public static OverMediaParam OverMedia(Workflow.Process.IWorkItem item, XmlDocument doc)
        {
            OverMediaParam ret = new OverMediaParam();

            XmlElement xmlRoot = doc.DocumentElement;
            XmlElement selem = (XmlElement)xmlRoot.SelectSingleNode(".//ImageSetterParams");
            // Both flags are false when their attributes are absent.
            ret.IsOverlap = JDFExtension.JDFBool(selem, "FZ_EnableSplit", false);
            ret.IsOverMedia = JDFExtension.JDFBool(selem, "EnableExceedMedia", false);

            return ret;
        }
        #endregion



        /// <summary>
        /// Parses with the invariant culture and returns 0 when the text is not a number.
        /// </summary>
        static float gm(string o) {
            float ret;
            float.TryParse(o, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ret);
            return ret;
        }
    }
}
