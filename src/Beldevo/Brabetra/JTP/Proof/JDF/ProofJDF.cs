/*
 * Reads proof-printing settings out of a JDF XmlDocument and turns attribute strings into numbers,
 * flags, enums and arrays packed into parameter objects. Each public method takes the whole
 * document and finds its elements with descendant XPath queries, using only the first match. None
 * of them keeps state between calls, so they can be called in any order on the same document.
 * GetDeviceParam is the largest reader: it uses one private helper to map a millimetre media size
 * to a paper size index and another to subtract two white point lists. Several device-specific
 * readers share the Proof2_AdvancedParams element, whose FZ_DeviceType text GetAdvParamType
 * returns, and AntiCurve builds a per-file curve map from the page run list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Beldevo.Color;
using Beldevo.Brabetra.JTP.Proof.Print;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    /// <summary>
    /// Holds no fields, so every reader works only from the XmlDocument passed in, and the same
    /// document can be read by several of them.
    /// </summary>
    public static class PostProofJDF
    {
        /// <summary>
        /// 获取设备参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static DeviceParam GetDeviceParam(XmlDocument doc)
        {
            // Fills a new DeviceParam section by section. Each SelectSingleNode takes the first
            // matching element in document order; a missing element leaves xe null, and the direct
            // GetAttribute calls on it then throw NullReferenceException.
            DeviceParam param = new DeviceParam();

            XmlElement root = doc.DocumentElement;

            // GetRDTParam reads the same RenderingResolution element and uses the first two values
            // of this array as X and Y.
            XmlElement xe = (XmlElement)root.SelectSingleNode(".//RenderingResolution");
            param.ResInfo = xe.JDFFloatArray("Resolution");

            xe = (XmlElement)root.SelectSingleNode(".//Media");
            var fMediaSize = xe.JDFFloatArray("Dimension");
            // Media Dimension is in points (1/72 inch) and is converted to millimetres, e.g.
            // 595.28 x 841.89 becomes 595.28 / 72 * 25.4 = 210.0 by 297.0.
            param.MeidaInfo = fMediaSize.Select(s => s / 72 * 25.4f).ToArray();

            xe = (XmlElement)root.SelectSingleNode(".//RenderingParams");
            param.FitToPage = xe.JDFBool("FZ_FitToPage");

            // Must come after the millimetre conversion, because the size table compares
            // millimetre values; MeidaInfo needs at least two entries or the indexing throws.
            param.nPaperSizeIndex = FetchPaperSizeIndex(param.MeidaInfo[0], param.MeidaInfo[1]);

            xe = (XmlElement)root.SelectSingleNode(".//ColorantControl");

            // Trim lets padded text such as ' 4 ' still match a case. Any unlisted count,
            // including a missing attribute read as an empty string, falls back to CMYK.
            string strSelected = xe.GetAttribute("FZ_OutputColorNumber").Trim();
            switch (strSelected)
            {
                case "-1":
                    param.ColorModeinfo = ColorMode.DeviceGray;
                    break;
                case "4":
                    param.ColorModeinfo = ColorMode.DeviceCMYK;
                    break;
                case "6":
                    param.ColorModeinfo = ColorMode.DeviceColorMode_CMYKLCLM;
                    break;
                case "7":
                    param.ColorModeinfo = ColorMode.DeviceColorMode_CMYKLCLMLK;
                    break;
                case "8":
                    param.ColorModeinfo = ColorMode.DeviceColorMode_CMYKLCLMLKLLK;
                    break;
                case "10":
                    param.ColorModeinfo = ColorMode.DeviceColorMode_CMYKLCLMLKLLKGO;
                    break;
                default:
                    param.ColorModeinfo = ColorMode.DeviceCMYK;
                    break;
            }

            // Runs after the switch, so a DeviceGray process color model overrides any colorant
            // count; e.g. FZ_OutputColorNumber 6 with ProcessColorModel DeviceGray still yields
            // DeviceGray.
            if (xe.GetAttribute("ProcessColorModel") == "DeviceGray")
            {
                param.ColorModeinfo = ColorMode.DeviceGray;
            }


            xe = (XmlElement)root.SelectSingleNode(".//Proof2_ColorSetting");

            // The intent number also picks the white point branch below; 3 is the only value that
            // computes an offset.
            param.RenderIntent = xe.JDFInt("FZ_SimulatePaperWhiteItem");

            // The region is read only while the retain-black flag is on; otherwise RetainBlack is
            // forced to 0 whatever the region attribute holds.
            if (xe.JDFBool("FZ_RetainBlack"))
            {
                param.RetainBlack = xe.JDFInt("FZ_RetainBlackRegion");
            }
            else
            {
                param.RetainBlack = 0;
            }

            // For intent 3 the offset length follows the token count of the modified string, while
            // the other branch always gives exactly four zeros.
            if ( param.RenderIntent == 3)
            {
                string strOriginal = xe.GetAttribute("FZ_OriginalPaperWhite").Trim();
                string strModify = xe.GetAttribute("FZ_PaperWhiteModified").Trim();
                param.fWhitePointOffset = ComputeWhitePointOffset(strOriginal, strModify);
            } 
            else
            {
                param.fWhitePointOffset = new float[ 4]{ 0.0f,0.0f, 0.0f, 0.0f };
            }

            // Copied as raw text; an absent attribute gives an empty string, not null.
            param.ColorPackPath = xe.GetAttribute("FZ_ColorCorrection");

            // A null ColorToneCurve means the tone curve flag was off, even if FZ_ColorToneCurve
            // holds text.
            if (xe.JDFBool("FZ_IsColorToneCurve"))
            {
                param.ColorToneCurve = xe.GetAttribute("FZ_ColorToneCurve");
            } 
            else
            {
                param.ColorToneCurve = null;
            }

            // The numeric read comes first; if the same attribute's text is exactly FM1, FM2 or
            // FM3 (case-sensitive, untrimmed), the number 1, 2 or 3 replaces it.
            int nScreenMode = xe.JDFInt("FZ_ScreenMode");

            string strScreenMode = xe.GetAttribute("FZ_ScreenMode");
            if (strScreenMode == "FM1")
            {
                nScreenMode = 1;
            }
            else if (strScreenMode == "FM2")
            {
                nScreenMode = 2;
            }
            else if (strScreenMode == "FM3")
            {
                nScreenMode = 3;
            }

            param.FMScreenType_ScreenMode = nScreenMode;

            xe = (XmlElement)root.SelectSingleNode(".//ImageSetterParams");

            // CenterAcross is kept as raw text and FZ_Blank as a float array; GetCopyParam and
            // GetRDTParam read other attributes of the same ImageSetterParams element.
            param.strCenterAcross = xe.GetAttribute("CenterAcross");

            param.fBlank = xe.JDFFloatArray("FZ_Blank");

            // bool.Parse accepts only True or False in any case, with surrounding whitespace, so a
            // missing attribute (an empty string) throws FormatException. The result is inverted:
            // EnableExceedMedia true gives DisableOutPaper false.
            param.DisableOutPaper = !(bool.Parse(xe.GetAttribute("EnableExceedMedia")));

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");

            //蓝图开关
            int nQuickPrint = xe.JDFInt("FZ_QuickProof");
            // Any positive quick-proof value, 1 or 2 alike, switches the blue proof on as 1;
            // GetBlueProof reads the same attribute to choose the resolution.
            if (nQuickPrint > 0)
            {
                param.BlueProof = 1;
            } 
            else
            {
                param.BlueProof = 0;
            }

            //是否是涂布纸proof
            xe = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");
            int nCoatedPaperProof = xe.JDFInt("FZ_CoatedProof");
            // A positive coated-proof value is kept as it is, and zero or negative values collapse
            // to 0.
            if (nCoatedPaperProof > 0)
            {
                param.CoatedProof = nCoatedPaperProof;
            } 
            else
            {
                param.CoatedProof = 0;
            }

            //自动拼版
            xe = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");
            // GetCopyParam reads the same auto-position flag and X/Y gap attributes into
            // CopyParam, so the two results agree only while both read the same attribute names.
            param.bCombine = xe.JDFBool("FZ_AutoPagePosition");
            param.fSplitGap = new float[2] { xe.JDFFloat("FZ_Gap_X"), xe.JDFFloat("FZ_Gap_Y") };

            return param;
        }

        /// <summary>
        /// 根据纸张尺寸判读页面大小类型
        /// </summary>
        /// <param name="MX"></param>
        /// <param name="MY"></param>
        private static int FetchPaperSizeIndex(float MX,float MY)
        {
            // Compares width and height in millimetres against a fixed table, each within strictly
            // less than 3 mm, and returns the first match's index, or 0 when nothing matches. The
            // width is always tested against the first number of each pair, so a landscape sheet
            // such as 297 x 210 matches no entry and returns 0. No branch returns 6.
            int nIndex = 0;
            if (Math.Abs(MX - 215) < 3.0f && Math.Abs(MY - 355) < 3.0f)
            {
                nIndex = 1;
            }
            else if (Math.Abs(MX - 215) < 3.0f && Math.Abs(MY - 279) < 3.0f)
            {
                nIndex = 2;
            }
            else if (Math.Abs(MX - 149) < 3.0f && Math.Abs(MY - 210) < 3.0f)
            {
                nIndex = 3;

            }
            else if (Math.Abs(MX - 182) < 3.0f && Math.Abs(MY - 257) < 3.0f)
            {
                nIndex = 4;

            }
            else if (Math.Abs(MX - 210) < 3.0f && Math.Abs(MY - 297) < 3.0f)
            {
                // Example: 210.0 x 297.0 from the points conversion gives differences of 0 and 0,
                // both under 3, so the result is 5; 212.9 x 297 still matches, but 213 x 297 does
                // not.
                nIndex = 5;
            }
            else if (Math.Abs(MX - 257) < 3.0f && Math.Abs(MY - 364) < 3.0f)
            {
                nIndex = 7;

            }
            else if (Math.Abs(MX - 297) < 3.0f && Math.Abs(MY - 420) < 3.0f)
            {
                nIndex = 8;

            }
            else if (Math.Abs(MX - 329) < 3.0f && Math.Abs(MY - 453) < 3.0f)
            {
                nIndex = 9;

            }
            else if (Math.Abs(MX - 329) < 3.0f && Math.Abs(MY - 483) < 3.0f)
            {
                nIndex = 10;

            }
            else if (Math.Abs(MX - 364) < 3.0f && Math.Abs(MY - 514) < 3.0f)
            {
                nIndex = 11;

            }
            else if (Math.Abs(MX - 420) < 3.0f && Math.Abs(MY - 594) < 3.0f)
            {
                nIndex = 12;

            }
            else if (Math.Abs(MX - 515) < 3.0f && Math.Abs(MY - 728) < 3.0f)
            {
                nIndex = 13;

            }
            else if (Math.Abs(MX - 594) < 3.0f && Math.Abs(MY - 840) < 3.0f)
            {
                nIndex = 14;
            }
            else if (Math.Abs(MX - 728) < 3.0f && Math.Abs(MY - 1030) < 3.0f)
            {
                nIndex = 15;
            }
            else if (Math.Abs(MX - 840) < 3.0f && Math.Abs(MY - 1188) < 3.0f)
            {
                nIndex = 16;
            }
            else if (Math.Abs(MX - 1030) < 3.0f && Math.Abs(MY - 1456) < 3.0f)
            {
                nIndex = 17;
            }

            return nIndex;
        }      

        /// <summary>
        /// 计算白点
        /// </summary>
        /// <param name="strOriginal">原始</param>
        /// <param name="strModify">修改过的</param>
        /// <returns>差值</returns>
        private static float[] ComputeWhitePointOffset(string strOriginal, string strModify)
        {
            //原始
            string[] strTmp = strOriginal.Split(' ');
            // Splits on single spaces only, so two spaces in a row create an empty token that
            // fails to parse, becomes 0 and shifts every later position. Any unparsable token is
            // left as 0 because TryParse sets its out value to 0 on failure.
            float[] fOriginalWhitePoint = new float[strTmp.Length];
            for (int i = 0; i < strTmp.Length; i++)
            {
                // The invariant culture makes '.' the decimal separator whatever the machine's
                // regional settings are.
                float.TryParse(strTmp[i], System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out fOriginalWhitePoint[i]);
            }

            //修改过的
            strTmp = strModify.Split(' ');
            float[] fModifyWhitePoint = new float[strTmp.Length];
            for (int i = 0; i < strTmp.Length; i++)
            {
                float.TryParse(strTmp[i], System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out fModifyWhitePoint[i]);

                // Each modified value is overwritten with its difference from the original at the
                // same position, so the returned array holds offsets; e.g. original '95 1 -2' and
                // modified '93 1 1' give -2, 0, 3. The modified list must not have more tokens
                // than the original, or indexing the original array throws
                // IndexOutOfRangeException.
                fModifyWhitePoint[i] = fModifyWhitePoint[i] - fOriginalWhitePoint[i];

            }

            return fModifyWhitePoint;
        }

        /// <summary>
        /// 获取EpsonShokai（PM-4000PX、PM-5000PX-1114-540基、PM-5000PX-540基等）打印机的高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static AdvancedParamForEpson GetEpsonAdvParam(XmlDocument doc)
        {
            // param is declared without new, so the compiler requires every field of this value
            // type to be assigned before the return; a field added to the type needs its own
            // assignment here.
            AdvancedParamForEpson param;
            XmlElement root = doc.DocumentElement;
            XmlElement xe;
            int nValue = 0;

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");
            string bTep = xe.GetAttribute("FZ_Bidirection").ToLower();

            // Lowering the text and then comparing without case means True, TRUE and true all turn
            // the option on; anything else, including a missing attribute read as an empty string,
            // turns it off.
            if (string.Compare(bTep, "true", true) == 0)
            {
                param.BiDirection = true;
            }
            else
            {
                param.BiDirection = false;
            }

            bTep = xe.GetAttribute("FZ_AutoCut").ToLower();
            if (string.Compare(bTep, "true", true) == 0)
            {
                param.AutoCut = true;
            }
            else
            {
                param.AutoCut = false;
            }

            // int.TryParse sets nValue to 0 when the text is missing or not an integer, so an
            // unparsable field becomes 0 instead of carrying over the value read for the field
            // before it.
            int.TryParse(xe.GetAttribute("FZ_MediaTypeIndex"), out nValue);
            param.MediaType = nValue;

            bTep = xe.GetAttribute("FZ_InkType").ToLower();
            // Ink type is two-way: only the text pigment maps to 0, and everything else, absence
            // included, maps to 1. The black ink check below works the same way with photok.
            if (string.Compare(bTep, "pigment", true) == 0)
            {
                param.InkType = 0;
            }
            else
            {
                param.InkType = 1;
            }

            bTep = xe.GetAttribute("FZ_BKInkType").ToLower();
            if (string.Compare(bTep, "photok", true) == 0)
            {
                param.BKInkType = 0;
            }
            else
            {
                param.BKInkType = 1;
            }

            // The media name is stored next to its index; the two come from separate attributes
            // and are not checked against each other.
            param.MediaString = xe.GetAttribute("FZ_MediaType");

            // Paper path, feed adjustment, vacuum, quality and the feed limits below are all plain
            // integers, each 0 when unparsable.
            int.TryParse(xe.GetAttribute("FZ_MediaSourceIndex"), out nValue);
            param.PaperPath = nValue;

            int.TryParse(xe.GetAttribute("FZ_FeedNum"), out nValue);
            param.FeedAdj = nValue;

            int.TryParse(xe.GetAttribute("FZ_Vacuum"), out nValue);
            param.Vacuum = nValue;

            bTep = xe.GetAttribute("FZ_NozzleCheck").ToLower();
            if (string.Compare(bTep, "true", true) == 0)
            {
                param.NozzleCheck = true;
            }
            else
            {
                param.NozzleCheck = false;
            }

            int.TryParse(xe.GetAttribute("FZ_PrintQuality"), out nValue);
            param.PrintQuality = nValue;

            int.TryParse(xe.GetAttribute("FZ_InPaperMax"), out nValue);
            param.FeedAdjMax = nValue;

            int.TryParse(xe.GetAttribute("FZ_InPaperMin"), out nValue);
            param.FeedAdjMin = nValue;

            int.TryParse(xe.GetAttribute("FZ_InPaperCount"), out nValue);
            param.FeedPrintBlockNum = nValue;

            return param;
        }

        /// <summary>
        /// 获取EpsonHaiDebao（PP100AA-GS-3072、PP50602-GS-3072、PP6230-GS-3032、PP6231-GS-3036等）系列打印机的高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private static AdvancedParamForEpson2 GetEpson2AdvParam(XmlDocument doc)
        {
            // Also has no initializer, so every struct field must be assigned below. The offsets
            // and binding side parse to 0 when absent or malformed.
            AdvancedParamForEpson2 param;
            string strTep = "";
            int nValue = 0;

            XmlElement root = doc.DocumentElement;

            XmlElement xe;

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            int.TryParse(xe.GetAttribute("FZ_FrontLeftOffset"), out nValue);
            param.FrontLeftOffset = nValue;

            int.TryParse(xe.GetAttribute("FZ_FrontTopOffset"), out nValue);
            param.FrontTopOffset = nValue;

            int.TryParse(xe.GetAttribute("FZ_BackTopOffset"), out nValue);
            param.BackTopOffset = nValue;

            int.TryParse(xe.GetAttribute("FZ_BackLeftOffset"), out nValue);
            param.BackLeftOffset = nValue;

            int.TryParse(xe.GetAttribute("FZ_BindSide"), out nValue);
            param.BindSide = nValue;

            // Duplex is on only for the text true in any case; anything else, absence included,
            // turns it off.
            strTep = xe.GetAttribute("FZ_Duplex").ToLower();
            if (string.Compare(strTep, "true", true) == 0)
            {
                param.DuplexPrint = true;
            }
            else
            {
                param.DuplexPrint = false;
            }



            strTep = xe.GetAttribute("FZ_EconomyInk").ToLower();
            if (string.Compare(strTep, "true", true) == 0)
            {
                param.EconomyInk = true;
            }
            else
            {
                param.EconomyInk = false;
            }

            int.TryParse(xe.GetAttribute("FZ_InputPaper"), out nValue);
            param.InputPaper = nValue;

            int.TryParse(xe.GetAttribute("FZ_OutputPaper"), out nValue);
            param.OutputPaper = nValue;

            param.MediaString = xe.GetAttribute("FZ_PaperType");

            int.TryParse(xe.GetAttribute("FZ_PaperTypeIndex"), out nValue);
            param.MediaType = nValue;

            return param;
        }

        /// <summary>
        /// 获取佳能打印机高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static AdvancedParamForCanon GetCanonAdvParam(XmlDocument doc)
        {
            // Every struct field is assigned below, which the compiler requires because param has
            // no initializer.
            AdvancedParamForCanon param;
            XmlElement root = doc.DocumentElement;


            XmlElement xe;
            int nValue = 0;
            string strTep = "";

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            strTep = xe.GetAttribute("FZ_AutoCut").ToLower();
            if (string.Compare(strTep, "true", true) == 0)
            {
                param.AutoCut = true;
            }
            else
            {
                param.AutoCut = false;
            }

            strTep = xe.GetAttribute("FZ_InkType").ToLower();
            if (string.Compare(strTep, "pigment", true) == 0)
            {
                param.InkType = 0;
            }
            else
            {
                param.InkType = 1;
            }

            strTep = xe.GetAttribute("FZ_BKInkType").ToLower();
            if (string.Compare(strTep, "photok", true) == 0)
            {
                param.BKInkType = 0;
            }
            else
            {
                param.BKInkType = 1;
            }

            int.TryParse(xe.GetAttribute("FZ_MediaTypeIndex"), out nValue);
            param.MediaType = nValue;

            param.MediaString = xe.GetAttribute("FZ_MediaType");

            // Matched on the lowered text: draft gives 0, normal 1 and high 2. An unknown or
            // missing value also gives 0, the same as draft.
            strTep = xe.GetAttribute("FZ_PrintQuality").ToLower();
            switch (strTep)
            {
                case "draft":
                    param.PrintQuality = 0;
                    break;
                case "normal":
                    param.PrintQuality = 1;
                    break;
                case "high":
                    param.PrintQuality = 2;
                    break;
                default:
                    param.PrintQuality = 0;
                    break;
            }

            strTep = xe.GetAttribute("FZ_MediaSource").ToLower();
            // NotRoll is false only when the media source reads roll in any case; every other
            // source, or none, sets it true.
            if (string.Compare(strTep, "roll", true) == 0)
            {
                param.NotRoll = false;
            }
            else
            {
                param.NotRoll = true;
            }

            return param;
        }

        /// <summary>
        /// 获取新佳能打印机高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static AdvancedParamForCanon2 GetCanon2AdvParam(XmlDocument doc)
        {
            // Unlike the other readers, the object is created with new, so any field not set below
            // keeps the type's default.
            AdvancedParamForCanon2 param = new AdvancedParamForCanon2();

            XmlElement root = doc.DocumentElement;

            XmlElement xe;
            int nValue = 0;
            string strValue = "";

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            // AutoCut has three values: No gives 0, Yes gives 1, and any other text, including a
            // missing attribute, gives 2.
            strValue = xe.GetAttribute("FZ_AutoCut2").ToLower();
            if (string.Compare(strValue, "No", true) == 0)
            {
                param.AutoCut = 0;
            }
            else if (string.Compare(strValue, "Yes", true) == 0)
            {
                param.AutoCut = 1;
            }
            else
            {
                param.AutoCut = 2;
            }

            param.MediaString = xe.GetAttribute("FZ_MediaType");

            int.TryParse(xe.GetAttribute("FZ_MediaTypeIndex"), out nValue);
            param.MediaType = nValue;

            int.TryParse(xe.GetAttribute("FZ_PrintQuality"), out nValue);
            param.PrintQuality = nValue;

            strValue = xe.GetAttribute("FZ_MediaSource");
            // Here the media source is parsed as an integer path, so non-numeric text becomes 0.
            int.TryParse(strValue, out nValue);
            param.PaperPath = nValue;

            strValue = xe.GetAttribute("FZ_Unidirection").ToLower();
            // The attribute names one-direction printing, so it is inverted: FZ_Unidirection true
            // gives BiDirection false, and anything else, absence included, gives true.
            if (string.Compare(strValue, "true", true) == 0)
            {
                param.BiDirection = false;
            }
            else
            {
                param.BiDirection = true;
            }

            return param;
        }

        /// <summary>
        /// 获取惠普打印机的高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static AdvancedParamForHP GetHPAdvParam(XmlDocument doc)
        {
            // param has no initializer, so every field must be set before it is returned; the
            // numeric indexes fall back to 0 through TryParse.
            AdvancedParamForHP param;
            XmlElement root = doc.DocumentElement;

            XmlElement xe;
            int nValue = 0;
            string strTep = "";

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            strTep = xe.GetAttribute("FZ_AutoCut").ToLower();
            if (string.Compare(strTep, "true", true) == 0)
            {
                param.AutoCut = true;
            }
            else
            {
                param.AutoCut = false;
            }

            int.TryParse(xe.GetAttribute("FZ_MediaSourceIndex"), out nValue);
            param.PapaerPath = nValue;

            int.TryParse(xe.GetAttribute("FZ_PrintQualityIndex"), out nValue);
            param.PrintQuality = nValue;

            int.TryParse(xe.GetAttribute("FZ_MediaTypeIndex"), out nValue);
            param.MediaType = nValue;

            param.MediaString = xe.GetAttribute("FZ_MediaType");

            return param;
        }

        /// <summary>
        /// 获取惠普打印机的高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static AdvancedParamForHP2 GetHP2AdvParam(XmlDocument doc)
        {
            AdvancedParamForHP2 param;

            XmlElement root = doc.DocumentElement;

            XmlElement xe;
            int nValue = 0;
            string strTep = "";

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            strTep = xe.GetAttribute("FZ_AutoCut").ToLower();
            if (string.Compare(strTep, "true", true) == 0)
            {
                param.AutoCut = true;
            }
            else
            {
                param.AutoCut = false;
            }

            strTep = xe.GetAttribute("FZ_BiDirectionPrint").ToLower();
            if (string.Compare(strTep, "true", true) == 0)
            {
                param.BiDirection = true;
            }
            else
            {
                param.BiDirection = false;
            }

            int.TryParse(xe.GetAttribute("FZ_PrintQualityIndex"), out nValue);
            // Only an explicit -1 is remapped to 1; unparsable or missing text still becomes 0
            // through TryParse.
            if (nValue == -1)
            {
                nValue = 1;
            }
            param.PrintQuality = nValue;

            int.TryParse(xe.GetAttribute("FZ_PrintPass"), out nValue);
            param.PrintPass = nValue;

            int.TryParse(xe.GetAttribute("FZ_PrintSpeedIndex"), out nValue);
            param.PrintSpeed = nValue;

            int.TryParse(xe.GetAttribute("FZ_InkTypeIndex"), out nValue);
            param.InkType = nValue;

            return param;
        }

        /// <summary>
        /// 获取惠普打印机的高级参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static AdvancedParamForHP3 GetHP3AdvParam(XmlDocument doc)
        {
            AdvancedParamForHP3 param;
            XmlElement root = doc.DocumentElement;


            XmlElement xe;
            int nValue = 0;

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            int.TryParse(xe.GetAttribute("FZ_MediaTypeIndex"), out nValue);
            param.MediaType = nValue;

            param.MediaString = xe.GetAttribute("FZ_MediaType");


            // The pass index feeds both PrintPass and Quality, so the two fields always hold the
            // same number.
            int.TryParse(xe.GetAttribute("FZ_PassIndex"), out nValue);
            param.PrintPass = nValue;
            param.Quality = nValue;

            int.TryParse(xe.GetAttribute("FZ_DryTime"), out nValue);
            param.Drytime = nValue;

            return param;
        }

        /// <summary>
        /// 获取打印机类型
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string GetAdvParamType(XmlDocument doc)
        {
            // Returns an empty string when FZ_DeviceType is absent, because GetAttribute returns
            // String.Empty for a missing attribute; it throws NullReferenceException when no
            // Proof2_AdvancedParams element exists.
            XmlElement root = doc.DocumentElement;

            XmlElement xe;
            xe = (XmlElement)root.SelectSingleNode(".//Proof2_AdvancedParams");

            return xe.GetAttribute("FZ_DeviceType");
        }

        public static CopyParam GetCopyParam(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;

            XmlElement xe = (XmlElement)root.SelectSingleNode(".//ImageSetterParams");
            // Copies comes from ImageSetterParams with 1 passed as the second JDFInt argument. The
            // gap and auto-position values come from Proof2_DeviceSetting, the same attributes
            // GetDeviceParam stores in bCombine and fSplitGap.
            var param = new CopyParam { Copies = xe.JDFInt("FZ_Copies", 1) };

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");
            param.bGanging = xe.JDFBool("FZ_AutoPagePosition");
            param.Gap = new float[2] { xe.JDFFloat("FZ_Gap_X"), xe.JDFFloat("FZ_Gap_Y") };

            return param;
        }

        /// <summary>
        /// 获取快速打印（不经过色彩处理）参数
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static RDT.RDTParam GetRDTParam(XmlDocument doc)
        {
            // Resolution, rotation, scale, smoothing and the removal flags come from four
            // different elements. The int.Parse and bool.Parse calls throw on missing or malformed
            // attributes instead of falling back to a default.
            XmlElement root = doc.DocumentElement;

            RDT.RDTParam param;
            param = new RDT.RDTParam();

            XmlElement xe;

            xe = (XmlElement)root.SelectSingleNode(".//RenderingResolution");
            float[] fResolution = xe.JDFFloatArray("Resolution");

            // The resolution array needs at least two values, X first and then Y; fewer values
            // throw IndexOutOfRangeException.
            param.DstResX = fResolution[0];
            param.DstResY = fResolution[1];
            param.bChangeResOnly = 0;

            xe = (XmlElement)root.SelectSingleNode(".//ImageSetterParams");
            // Rotation is read with -1 as the second JDFInt argument, while negative output and
            // resolution-only mode are always fixed at 0 here.
            param.iRotateAngle = xe.JDFInt("Rotate", -1);
            param.iNegtive = 0;

            xe = (XmlElement)root.SelectSingleNode(".//RenderingParams");
            param.iZoomInX = int.Parse(xe.GetAttribute("FZ_ScaleX"));
            param.iZoomInY = int.Parse(xe.GetAttribute("FZ_ScaleY"));

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");
            param.iSmoothMode = int.Parse(xe.GetAttribute("FZ_SmoothMode"));
            string[] strKeyValue = new string[5]{
                                                "FZ_CyanRemovePattern", "FZ_MagentaRemovePattern", "FZ_YellowRemovePattern",
                                                "FZ_BlackRemovePattern", "FZ_SpotRemovePattern"
                                            };

            // Bit i of RemovePatternMask is set when the i-th attribute parses as true, in the
            // order cyan, magenta, yellow, black, spot; e.g. cyan and black true give 1 | 8 = 9.
            // Bits are ORed into whatever value the new RDTParam starts with, and each attribute
            // must read True or False or bool.Parse throws.
            for (int i = 0; i < strKeyValue.Length; ++i)
            {
                if (bool.Parse(xe.GetAttribute(strKeyValue[i])))
                {
                    param.RemovePatternMask |= (uint)(1 << i);
                }
            }

            return param;
        }

        public static RDT.BlueProofParam GetBlueProof(XmlDocument doc)
        {
            RDT.BlueProofParam param = new RDT.BlueProofParam();
            XmlElement root = doc.DocumentElement;

            XmlElement xe;

            xe = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");
            // Quick-proof value 1 selects 150 and 2 selects 300; any other value leaves AltResXY
            // as the new BlueProofParam set it.
            int nValue = xe.JDFInt("FZ_QuickProof");
            if (nValue == 1)
            {
                param.AltResXY = 150;
            }
            else if (nValue == 2)
            {
                param.AltResXY = 300;
            }

            return param;

        }

        /// <summary>
        /// Anti-print-curve.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static Dictionary<string, float[]> AntiCurve(XmlDocument doc)
        {
            // Only the first RunList whose ID is in_Page is used; if there is none, page is null
            // and SelectNodes throws NullReferenceException.
            var page = doc.DocumentElement.SelectSingleNode(".//RunList[@ID='in_Page']");
            var list = page.SelectNodes(".//LayoutElement/FileSpec");

            // Pairs each FileSpec's FileName with its AntiCurve text. A missing AntiCurve reads as
            // an empty string, so the filter below drops that entry.
            var data = from XmlElement e in list
                       select new { File = e.GetAttribute("FileName"), Curve = e.GetAttribute("AntiCurve") };

            var anti = from e in data
                       where !string.IsNullOrEmpty(e.Curve)
                       select e;

            // Grouping by file name keeps, for each name, the first entry with a curve in document
            // order. Duplicates therefore never reach ToDictionary, which throws on a repeated
            // key. Keys compare case-sensitively.
            var dict = anti.GroupBy(e => e.File).Select(g => g.First()).ToDictionary(
                                            e => e.File,
                                            e =>
                                            {
                                                // Split() with no arguments splits on any
                                                // whitespace, and the empty pieces left by repeated
                                                // separators are discarded. Each piece is parsed
                                                // with the invariant culture, and a piece that fails
                                                // to parse becomes 0; e.g. '0 0.5  x 1' gives [0,
                                                // 0.5, 0, 1].
                                                float[] curve = (from s in e.Curve.Split()
                                                                 where !string.IsNullOrEmpty(s)
                                                                 select s).Select(
                                                                     f =>
                                                                     {
                                                                         float k;
                                                                         float.TryParse(f,
                                                                                        System.Globalization.NumberStyles.
                                                                                            Any,
                                                                                        System.Globalization.
                                                                                            CultureInfo.InvariantCulture,
                                                                                        out k);
                                                                         return k;
                                                                     }).
                                                    ToArray();
                                                return curve;
                                            }
                                        );

            return dict;
        }
    }
}
