/*
 * Converts a preflight settings XML document into a text ticket written in a PostScript-like
 * dictionary syntax, and at the same time fills a table of readable check descriptions keyed by
 * error-type number. ParseXMLToTicket is the entry point. It resets both outputs through
 * Initialize, then calls one parser per settings section in a fixed order, and each parser appends
 * its entries to the shared StringBuilder. Within a section, every check whose severity is not
 * "ignore" (or whose flag is "true") yields a ticket entry carrying that severity plus a formatted
 * resource message in htTicket, so the two outputs stay paired check by check. When a machine-wide
 * registry flag is set, the finished ticket text is also written to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    /// <summary>
    /// One instance holds the state of one conversion. Each ParseXMLToTicket call replaces both
    /// htTicket and the builder, so read htTicket before converting another document with the same
    /// instance.
    /// </summary>
    public class JDF2Ticket
    {
        /// <summary>
        /// Maps (int)ErrorType values to the localized message of each active check. It is filled
        /// as a side effect of parsing, while the ticket text is the return value. It is null until
        /// Initialize runs.
        /// </summary>
        public PreflightTicketDict htTicket { get; private set; }
        /// <summary>
        /// Collects the ticket text. Every Parse* method appends to it, so the order in which they
        /// are called is the order of entries in the output.
        /// </summary>
        private StringBuilder strTicket;

        /// <summary>
        /// Must run before any parser, because every parser dereferences both fields;
        /// ParseXMLToTicket calls it first. It creates new objects instead of clearing the old
        /// ones, so a reference a caller kept to an earlier htTicket still holds the earlier
        /// results.
        /// </summary>
        public void Initialize()
        {
            htTicket = new PreflightTicketDict();
            // 2048 is only the starting capacity; the builder grows as entries are appended.
            strTicket = new StringBuilder("", 2048); 
        }

        #region 兼容性参数  7.1.1
        //兼容性参数
        private void PDFVersionHash(string strCompareWord, string strVersion)
        {
            // Chooses the localized comparison wording for the compare code. Codes "1" through "5"
            // each have their own resource, and any other code, including an empty string, falls
            // back to the _Zero text instead of failing.
            string strVersionCompare;
            switch (strCompareWord)
            {
                case "1":
                    strVersionCompare = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompare_One;
                    break;
                case "2":
                    strVersionCompare = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompare_Two;
                    break;
                case "3":
                    strVersionCompare = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompare_Three;
                    break;
                case "4":
                    strVersionCompare = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompare_Four;
                    break;
                case "5":
                    strVersionCompare = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompare_Five;
                    break;
                default:
                    strVersionCompare = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompare_Zero;
                    break;
            }
            // Combines the comparison wording and the target version into one message under the
            // PDFVersion key. For example, code "2" with version "1.4" formats
            // PDFVersionCompareResult with the _Two text and "1.4".
            string str = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFVersionCompareResult, strVersionCompare, strVersion);
            htTicket.Add((int)ErrorType.PDFVersion, str);
        }
        /// <summary>
        /// Maps PDF/X level codes "0" to "5" to their resource texts, and any other value to the
        /// _six text. The chosen text fills the single placeholder of PDFXCompatible, stored under
        /// the PDFX key.
        /// </summary>
        private void PDFXLevelHash(string strPDFXLevel)
        {
            string strVal;
            switch (strPDFXLevel)
            {
                case "0":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_Zero;
                    break;
                case "1":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_One;
                    break;
                case "2":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_Two;
                    break;
                case "3":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_Three;
                    break;
                case "4":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_Four;
                    break;
                case "5":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_Five;
                    break;
                default:
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXLevel_six;
                    break;

            }
            string str = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PDFXCompatible, strVal);
            htTicket.Add((int)ErrorType.PDFX, str);
        }
        /// <summary>
        /// Only codes "0" and "1" have a name. Any other code puts an empty string into the
        /// DocEncodeType message rather than raising an error, so the entry is still recorded.
        /// </summary>
        private void DocEncodeHash(string strDocEncode)
        {
            string strVal;
            switch (strDocEncode)
            {
                case "0":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.DocEncodeType_Zero;
                    break;
                case "1":
                    strVal = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.DocEncodeType_One;
                    break;
                default:
                    strVal = string.Empty;
                    break;
            }
            string str = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.DocEncodeType, strVal);
            htTicket.Add((int)ErrorType.DocEncode, str);
        }
        /// <summary>
        /// Writes the /Compatibility block. The opening and closing brackets are emitted even when
        /// FZ_Enable is not "true", which leaves an empty "/Compatibility &lt;&lt;" "&gt;&gt;" pair
        /// in the ticket.
        /// </summary>
        private void ParseCompatibilityParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; 
            // ".//" searches every descendant of the root and returns the first match in document
            // order. If no such element exists, nodeCompa is null and reading its attributes on
            // the next line throws.
            XmlNode nodeCompa = nodeRoot.SelectSingleNode(".//Compatibility");

            string strEnable = nodeCompa.Attributes["FZ_Enable"].Value; 
            strTicket.AppendLine("/Compatibility <<");
            // The comparison is case-insensitive, so "True" and "TRUE" also enable the section;
            // any other text skips all three checks but keeps the empty block.
            if (strEnable.ToLower().Equals("true"))
            {
                //PDF兼容性：
                XmlNode nodePDFVersion = nodeCompa.SelectSingleNode("PDFVersion");
                // All three attributes are read before the ignore test, so each must exist on
                // PDFVersion even when that check is set to "ignore"; a missing one throws
                // NullReferenceException.
                string strVal = nodePDFVersion.Attributes["FZ_Value"].Value;
                string strCompareWord = nodePDFVersion.Attributes["FZ_CompareWord"].Value;
                string strPDFVersion = nodePDFVersion.Attributes["FZ_PDFVersion"].Value;
                // Tests the same FZ_Value attribute already held in strVal. Example: severity
                // "error", compare word "2" and version "1.4" give the line "/PDFVersion [ (error)
                // 2 1.4 ]" plus the _Two comparison message.
                if (!nodePDFVersion.Attributes["FZ_Value"].Value.ToLower().Equals("ignore"))
                {
                    PDFVersionHash(strCompareWord, strPDFVersion);
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}", "/PDFVersion [ (", strVal, ") ", strCompareWord, " ", strPDFVersion, " ]");
                    strTicket.AppendLine();
                }
                //PDFX兼容性： 
                XmlNode nodePDFXLevel = nodeCompa.SelectSingleNode("PDFXLevel");
                // Severity and level code are read together here, so both must be present whenever
                // the section is enabled.
                string strValue = nodePDFXLevel.Attributes["FZ_Value"].Value;
                string strPDFXLevel = nodePDFXLevel.Attributes["FZ_PDFXLevel"].Value;
                if (!strValue.ToLower().Equals("ignore"))
                {
                    PDFXLevelHash(strPDFXLevel);
                    // The raw level code goes into the ticket, while PDFXLevelHash turns it into
                    // display text. For example, severity "warning" and level "3" give "/PDFXLevel
                    // [ (warning) 3 ]".
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/PDFXLevel [ (", strValue, ") ", strPDFXLevel, " ]");
                    strTicket.AppendLine();
                }
                //文档编码
                XmlNode nodeDocEncodeType = nodeCompa.SelectSingleNode("DocEncodeType");
                // Same layout as the two checks above: severity in FZ_Value, the setting in an
                // attribute named after the element.
                string strValue2 = nodeDocEncodeType.Attributes["FZ_Value"].Value;
                string strDocEncodeType = nodeDocEncodeType.Attributes["FZ_DocEncodeType"].Value;
                if (!strValue2.ToLower().Equals("ignore"))
                {
                    DocEncodeHash(strDocEncodeType);
                    // Example: severity "error" and code "1" give "/DocEncodeType [ (error) 1 ]"
                    // and a message built from DocEncodeType_One.
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/DocEncodeType [ (", strValue2, ") ", strDocEncodeType, " ]");
                    strTicket.AppendLine();
                }
            }
            // Closes the block opened at the top whether or not any entries were written.
            strTicket.AppendLine(">>");
        }
        #endregion

        #region 页面参数 7.1.2
        
        /// <summary>
        /// Formats PageSize with five arguments in a fixed order: box name, the is/is-not word,
        /// width, height, tolerance. The resource's placeholders must follow this order.
        /// </summary>
        private void PageSizesHash(string strBoxType, string strIsOrNot, string strPageWidth, string strPageHeight, string strTolerance)
        {
            string str = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.PageSize, strBoxType, strIsOrNot, strPageWidth, strPageHeight, strTolerance);
            htTicket.Add((int)ErrorType.PageSize, str);
        }
        /// <summary>
        /// Wraps three sub-parsers in one /Page block. The sub-parsers only add entries and never
        /// write brackets of their own, so this method owns the block's delimiters.
        /// </summary>
        private void ParsePageParams(XmlDocument doc)
        {
            strTicket.AppendLine("/Page <<");
            ParsePageSizesParams(doc);
            ParsePageContentsParams(doc);
            ParsePageObjectsParams(doc);
            strTicket.AppendLine(">>");
        }
        private void ParsePageSizesParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement;
            // GetAttribute returns an empty string for a missing attribute rather than null. The
            // failure point is therefore bool.Parse, which throws FormatException unless the text
            // is "true" or "false" in any case, with surrounding whitespace allowed.
            XmlElement elemSizes = (XmlElement)nodeRoot.SelectSingleNode(".//PageSizes");
            bool isEnable = bool.Parse(elemSizes.GetAttribute("FZ_Enable")); 
            if (isEnable)
            {
                string strBoxType;
                string strPageBox = elemSizes.GetAttribute("FZ_PageBox");
                // Translates box code "0" to "4" into a localized name used only in the message.
                // Other codes give an empty name, while the ticket always carries the raw code
                // from FZ_PageBox.
                switch (strPageBox)
                {
                    case "0":
                        strBoxType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.BoxType_Zero;
                        break;
                    case "1":
                        strBoxType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.BoxType_One;
                        break;
                    case "2":
                        strBoxType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.BoxType_Two;
                        break;
                    case "3":
                        strBoxType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.BoxType_Three;
                        break;
                    case "4":
                        strBoxType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.BoxType_Four;
                        break;
                    default:
                        strBoxType = string.Empty;
                        break;
                }
                string strVal = elemSizes.GetAttribute("FZ_Value");
                // When the severity is "ignore", the size, width, height and tolerance attributes
                // are never read and may be absent.
                if (!strVal.ToLower().Equals("ignore"))
                {
                    // FZ_PageSize is parsed as a boolean only to choose the is or is-not wording.
                    // The ticket receives the unparsed string held in strSizeVal, so its original
                    // spelling passes through.
                    string strIsOrNot = bool.Parse(elemSizes.GetAttribute("FZ_PageSize")) ? global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.Is : global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.Isnot;
                    string strSizeVal = elemSizes.GetAttribute("FZ_PageSize");
                    // Width, height and tolerance are copied as text; no number parsing or range
                    // check happens here, so whatever the editor stored reaches both outputs.
                    string strPageWidth = elemSizes.GetAttribute("FZ_PageWidth");
                    string strPageHeight = elemSizes.GetAttribute("FZ_PageHeight");
                    string strTolerance = elemSizes.GetAttribute("FZ_Tolerance");
                    PageSizesHash(strBoxType, strIsOrNot, strPageWidth, strPageHeight, strTolerance);
                    // Thirteen placeholders for thirteen arguments. Example: severity "error",
                    // size "true", box "1", width 210, height 297, tolerance 1 give "/PageSize [
                    // (error) true 1 [210 297] 1 ]".
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}", "/PageSize [ (", strVal, ") ", strSizeVal, " ", strPageBox, " [", strPageWidth, " ", strPageHeight, "] ", strTolerance, " ]");
                    strTicket.AppendLine();
                }
            }
        }
        /// <summary>
        /// Adds up to seven presence checks. All seven attributes are read before any test, so
        /// every one must exist once the section is enabled, even for checks set to "ignore".
        /// </summary>
        private void ParsePageContentsParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; 
            XmlNode nodeContent = nodeRoot.SelectSingleNode(".//PageContents");
            // The severity of each check here is its own attribute value; "ignore" turns that
            // check off and any other text is copied into the ticket.
            string strEnable = nodeContent.Attributes["FZ_Enable"].Value; 
            if (strEnable.ToLower().Equals("true"))
            {
                string strBlankPage = nodeContent.Attributes["FZ_BlankPage"].Value;
                string strMultiLayers = nodeContent.Attributes["FZ_MultiLayers"].Value;
                string strPattenFills = nodeContent.Attributes["FZ_PattenFills"].Value;
                string strShadingsFills = nodeContent.Attributes["FZ_ShadingsFills"].Value;
                string strTransparencyFills = nodeContent.Attributes["FZ_TransparencyFills"].Value;
                string strOverprintedSpotFills = nodeContent.Attributes["FZ_OverprintedSpotFills"].Value;
                string strTransparentSpotFills = nodeContent.Attributes["FZ_TransparentSpotFills"].Value;
            
                // The arrays are built up front and used only if their check is active. Passing an
                // object[] to AppendFormat binds it to the params argument list, so each element
                // fills one placeholder. Example: "warning" yields "/BlankPage [ (warning) ]".
                object[] objCode = new object[] { "/BlankPage [ (", strBlankPage, ") ]" };
                object[] objCode1 = new object[] { "/MultiLayers [ (", strMultiLayers, ") ]" };
                // The ticket key is /PatternFills while the attribute read above is
                // FZ_PattenFills; the two spellings are separate strings, and changing one does
                // not affect the other.
                object[] objCode2 = new object[] { "/PatternFills [ (", strPattenFills, ") ]" };
                object[] objCode3 = new object[] { "/ShadingFills [ (", strShadingsFills, ") ]" };
                object[] objCode4 = new object[] { "/TransparencyFills [ (", strTransparencyFills, ") ]" };
                object[] objCode5 = new object[] { "/OverprintedSpotFills [ (", strOverprintedSpotFills, ") ]" };
                object[] objCode6 = new object[] { "/TransparentSpotFills [ (", strTransparentSpotFills, ") ]" };
                // The seven tests are independent, and the order of these blocks fixes the order
                // of their entries in the ticket. Their messages are fixed resource texts with no
                // parameters.
                if (!strBlankPage.ToLower().Equals("ignore")) 
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.Blank, Beldevo.Brabetra.JTP.SimpleJTP.Resource.PageIsBlack);
                }
                if (!strMultiLayers.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode1);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.Layer, Beldevo.Brabetra.JTP.SimpleJTP.Resource.PageContainsLayers);
                }
                if (!strPattenFills.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode2);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.PatternUsed, Beldevo.Brabetra.JTP.SimpleJTP.Resource.PatternUsed);
                }
                if (!strShadingsFills.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode3);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.Shading, Beldevo.Brabetra.JTP.SimpleJTP.Resource.PageContainsSmoothShadings);
                }
                if (!strTransparencyFills.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode4);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.Transparency, Beldevo.Brabetra.JTP.SimpleJTP.Resource.PageContainsTransparent);
                }
                if (!strOverprintedSpotFills.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode5);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.OverPrintSpot, Beldevo.Brabetra.JTP.SimpleJTP.Resource.OverprintedSpotFills);
                }
                if (!strTransparentSpotFills.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", objCode6);
                    strTicket.AppendLine();
                    htTicket.Add((int)ErrorType.NotOverPrintSpot, Beldevo.Brabetra.JTP.SimpleJTP.Resource.TransparentSpotFills);
                }
            }
        }
        /// <summary>
        /// Handles the Text and Line child elements. In each of them FZ_Value is one severity
        /// shared by several checks, and each check is switched on by its own "true" attribute,
        /// unlike the page-content checks where the severity itself is the switch.
        /// </summary>
        private void ParsePageObjectsParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement;
            XmlNode nodeObj = nodeRoot.SelectSingleNode(".//PageObjects");
            string strEnable = nodeObj.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                //文字大小 
                XmlNode nodeText = nodeObj.SelectSingleNode("Text");
                string strVal = nodeText.Attributes["FZ_Value"].Value;
                // When the Text severity is "ignore", none of the five text checks are read or
                // emitted, and their attributes need not exist.
                if (!strVal.ToLower().Equals("ignore"))
                {
                    string strTextSmallerThanCheck = nodeText.Attributes["FZ_TextSmallerThanCheck"].Value;
                    // Only the word true, in any case, enables the check. Example: severity
                    // "error" and limit 6 give "/TextSmallerThan [ (error) 6 ]" and a TextSmaller
                    // message formatted with 6.
                    if (strTextSmallerThanCheck.ToLower().Equals("true"))
                    {
                        string strTextSmallerThan = nodeText.Attributes["FZ_TextSmallerThan"].Value;
                        strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/TextSmallerThan [ (", strVal, ") ", strTextSmallerThan, " ]");
                        strTicket.AppendLine("");
                        string strTextSmaller = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.TextSmaller, strTextSmallerThan);
                        htTicket.Add((int)ErrorType.TextSmallerThan, strTextSmaller);
                    }
                    // Read whenever the Text severity is not "ignore", independently of the
                    // previous check, so this flag must exist even if size checking is off.
                    string strTextSmallerThanSepCheck = nodeText.Attributes["FZ_TextSmallerThanSepCheck"].Value; 
                    if (strTextSmallerThanSepCheck.ToLower().Equals("true"))
                    {
                        string strTextSmallerThanSep = nodeText.Attributes["FZ_TextSmallerThanSep"].Value;
                        string strSepEqMoreThan = nodeText.Attributes["FZ_SepEqMoreThan"].Value;
                        // Carries two numbers, the size limit and then the separation count, for
                        // example "/TextSmallerThanSepEqMoreThan [  (error) 8 3 ]". The two spaces
                        // after "[" are part of the literal.
                        strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}", "/TextSmallerThanSepEqMoreThan [  (", strVal, ") ", strTextSmallerThanSep, " ", strSepEqMoreThan, " ]");
                        strTicket.AppendLine("");
                        // The resource takes the same two numbers in the same order as the ticket
                        // entry.
                        string strstrLineLessThanAndSeps = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.TextSmallerAndSeps, strTextSmallerThanSep, strSepEqMoreThan);
                        htTicket.Add((int)ErrorType.TextSepTooManyAndSmaller, strstrLineLessThanAndSeps);
                    }
                    string strBlackTextNotOP = nodeText.Attributes["FZ_BlackTextNotOP"].Value; 
                    if (strBlackTextNotOP.ToLower().Equals("true"))
                    {
                        // Flag-only checks carry just the shared severity and a fixed message.
                        strTicket.AppendFormat("{0}{1}{2}", "/BlackTextNotOP [ (", strVal, ") ]");
                        strTicket.AppendLine("");
                        htTicket.Add((int)ErrorType.BlackTextNotOp, Beldevo.Brabetra.JTP.SimpleJTP.Resource.BlackTextNotOverprint);
                    }
                    string strWhiteTextNotKnockout = nodeText.Attributes["FZ_WhiteTextNotKnockout"].Value; 
                    if (strWhiteTextNotKnockout.ToLower().Equals("true"))
                    {
                        strTicket.AppendFormat("{0}{1}{2}", "/WhiteTextNotKnockout [ (", strVal, ") ]");
                        strTicket.AppendLine("");
                        htTicket.Add((int)ErrorType.WhiteTextNotKnock, Beldevo.Brabetra.JTP.SimpleJTP.Resource.WhiteTextNotKnockout);
                    }
                    string strTextInvisible = nodeText.Attributes["FZ_TextInvisible"].Value;
                    if (strTextInvisible.ToLower().Equals("true"))
                    {
                        strTicket.AppendFormat("{0}{1}{2}", "/TextInvisible [ (", strVal, ") ]");
                        strTicket.AppendLine("");
                        htTicket.Add((int)ErrorType.TextInvalid, Beldevo.Brabetra.JTP.SimpleJTP.Resource.TextIsInvisible);
                    }
                }
                //线径
                XmlNode nodeline = nodeObj.SelectSingleNode("Line");
                // The same pattern as Text: one severity governs four line-related checks, each
                // with its own enabling flag, and all are skipped when the severity is "ignore".
                string strVall = nodeline.Attributes["FZ_Value"].Value; 
                if (!strVall.ToLower().Equals("ignore"))
                {
                    string strLineLessThanCheck = nodeline.Attributes["FZ_LineLessThanCheck"].Value; 
                    if (strLineLessThanCheck.ToLower().Equals("true"))
                    {
                        string strLineLessThan = nodeline.Attributes["FZ_LineLessThan"].Value;
                        // Example: severity "warning" and width 0.1 give "/LineLessThan  [
                        // (warning) 0.1 ]"; the double space after the key is literal.
                        strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/LineLessThan  [ (", strVall, ") ", strLineLessThan, " ]");
                        strTicket.AppendLine("");
                        string strLineLessThan1 = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.LineLessThan, strLineLessThan);
                        htTicket.Add((int)ErrorType.LineLessThan, strLineLessThan1);
                    }
                    string strLineLessThanSepEqCheck = nodeline.Attributes["FZ_LineLessThanSepEqCheck"].Value; 
                    if (strLineLessThanSepEqCheck.ToLower().Equals("true"))
                    {
                        // The width is read from FZ_LineLessThanSep, without "Eq", while the
                        // enabling flag is FZ_LineLessThanSepEqCheck; both names must exist as
                        // written.
                        string strLineLessThanSepEq = nodeline.Attributes["FZ_LineLessThanSep"].Value;
                        string strSepEqMoreThan = nodeline.Attributes["FZ_SepEqMoreThan"].Value;
                        // Width first, then separation count, matching the argument order of
                        // LineLessThanAndSeps below.
                        strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}", "/LineLessThanSepEqMoreThan [ (", strVall, ") ", strLineLessThanSepEq, " ", strSepEqMoreThan, " ]");
                        strTicket.AppendLine("");
                        string strLineLessThanAndSeps = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.LineLessThanAndSeps, strLineLessThanSepEq, strSepEqMoreThan);
                        htTicket.Add((int)ErrorType.AreaTooManyAndSmaller, strLineLessThanAndSeps);
                    }
                    string strNodesInLineOrClipMoreThanCheck = nodeline.Attributes["FZ_NodesInLineOrClipMoreThanCheck"].Value; 
                    if (strNodesInLineOrClipMoreThanCheck.ToLower().Equals("true"))
                    {
                        string strNodesInLineOrClipMoreThan = nodeline.Attributes["FZ_NodesInLineOrClipMoreThan"].Value;
                        // Example: severity "error" and limit 500 give "/NodesInLineOrClipMoreThan
                        // [ (error) 500 ]".
                        strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/NodesInLineOrClipMoreThan  [ (", strVall, ") ", strNodesInLineOrClipMoreThan, " ]");
                        strTicket.AppendLine("");
                        string strLineNodesMorethan = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.LineNodesMorethan, strNodesInLineOrClipMoreThan);
                        htTicket.Add((int)ErrorType.NodeOfLine, strLineNodesMorethan);
                    }
                    // Only the word true, in any case, enables the white-graphics check; the entry
                    // carries the shared line severity.
                    string newVal1 = nodeline.Attributes["FZ_WhiteGraphicsNotKnockout"].Value; 
                    if (newVal1.ToLower().Equals("true"))
                    {
                        strTicket.AppendFormat("{0}{1}{2}", "/WhiteGraphicsNotKnockout [ (", strVall, ") ]");
                        strTicket.AppendLine("");
                        htTicket.Add((int)ErrorType.WhiteGraphicsNotKnock, Beldevo.Brabetra.JTP.SimpleJTP.Resource.WhiteGraphicsNotKnockout);
                    }
                }
            }
        }
        #endregion
        
        #region 图像参数 7.1.3
        /// <summary>
        /// Wraps position, resolution and compression checks in one /Image block whose brackets are
        /// always written.
        /// </summary>
        private void ParseImageParams(XmlDocument doc)
        {
            strTicket.AppendLine("/Image <<");
            ParseImagePositionParams(doc);
            ParseImageResolutionParams(doc);
            ParseImageCompressionParams(doc);
            strTicket.AppendLine(">>");
        }
        /// <summary>
        /// Rotation, skew and flip are presence checks where the attribute value is both switch and
        /// severity. The scale check also reads a ratio, but only once it is active.
        /// </summary>
        private void ParseImagePositionParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node
            XmlNode nodeImage = nodeRoot.SelectSingleNode(".//ImagePosition");
            string strEnable = nodeImage.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                string strRotatedNot90Times = nodeImage.Attributes["FZ_RotatedNot90Times"].Value; 
                if (!strRotatedNot90Times.ToLower().Equals("ignore"))
                {
                    // Example: "error" gives "/RotatedNot90Times  [ (error) ]".
                    strTicket.AppendFormat("{0}{1}{2}", "/RotatedNot90Times  [ (", strRotatedNot90Times, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.RotateAngle, Beldevo.Brabetra.JTP.SimpleJTP.Resource.RotatedNot90TimesImages);
                }
                string strSkewed = nodeImage.Attributes["FZ_Skewed"].Value; 
                if (!strSkewed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/Skewed  [ (", strSkewed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.Slant, Beldevo.Brabetra.JTP.SimpleJTP.Resource.SkewedImages);
                }
                string strFlipped = nodeImage.Attributes["FZ_Flipped"].Value; 
                if (!strFlipped.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/Flipped  [ (", strFlipped, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.Mirror, Beldevo.Brabetra.JTP.SimpleJTP.Resource.FlippedImages);
                }
                string strScaledSameRatioInXY = nodeImage.Attributes["FZ_ScaledSameRatioInXY"].Value;
                if (!strScaledSameRatioInXY.ToLower().Equals("ignore"))
                {
                    string strScaledSameRatioInXYVal= nodeImage.Attributes["FZ_ScaledSameRatioInXYVal"].Value;
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/ScaledSameRatioInXY [ (", strScaledSameRatioInXY, ") ", strScaledSameRatioInXYVal, " ]");
                    strTicket.AppendLine("");
                    // The message is formatted inline with the ratio; a ratio of 1 formats
                    // ScaleSameInXY with "1".
                    htTicket.Add((int)ErrorType.SamePixelScale, string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.ScaleSameInXY, strScaledSameRatioInXYVal));
                }
            }
        }
        /// <summary>
        /// Four threshold checks pair a severity attribute with a matching "...Value" attribute
        /// that is read only when the check is active; Use16Bits carries no number.
        /// </summary>
        private void ParseImageResolutionParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node 
            XmlNode nodeImage = nodeRoot.SelectSingleNode(".//ImageResolution"); 
            string strEnable = nodeImage.Attributes["FZ_Enable"].Value; 
            if (strEnable.ToLower().Equals("true"))
            {
                string strColorGrayResBelow = nodeImage.Attributes["FZ_ColorGrayResBelow"].Value; 
                if (!strColorGrayResBelow.ToLower().Equals("ignore"))
                {
                    string strColorGrayResBelowValue= nodeImage.Attributes["FZ_ColorGrayResBelowValue"].Value;
                    // Example: severity "error" and 150 give "/ColorGrayResBelow [ (error) 150 ]"
                    // and a ContoneImageResBelow message formatted with 150.
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/ColorGrayResBelow [ (", strColorGrayResBelow, ") ", strColorGrayResBelowValue, " ]");
                    strTicket.AppendLine("");
                    string strSamplResBelowImage = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.ContoneImageResBelow, strColorGrayResBelowValue);
                    htTicket.Add((int)ErrorType.TrueGoryRes, strSamplResBelowImage);
                }
                string strColorGrayResAbove = nodeImage.Attributes["FZ_ColorGrayResAbove"].Value;
                if (!strColorGrayResAbove.ToLower().Equals("ignore"))
                {
                    string strColorGrayResAboveValue = nodeImage.Attributes["FZ_ColorGrayResAboveValue"].Value;
                    // Upper and lower limits are independent entries, so both can be present at
                    // once; no check here makes sure the lower limit is below the upper.
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/ColorGrayResAbove [ (", strColorGrayResAbove, ") ", strColorGrayResAboveValue, " ]");
                    strTicket.AppendLine("");
                    string strColorGrayResAbovenew = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.ContoneImageResAbove, strColorGrayResAboveValue);
                    htTicket.Add((int)ErrorType.TrueGoryResAbove, strColorGrayResAbovenew);
                }
                string strMonoResBelow = nodeImage.Attributes["FZ_MonoResBelow"].Value;
                if (!strMonoResBelow.ToLower().Equals("ignore"))
                {
                    string strMonoResBelowValue = nodeImage.Attributes["FZ_MonoResBelowValue"].Value;
                    // Same layout for monochrome images, with separate keys under BlackWhiteRes
                    // and BlackWhiteResAbove.
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/MonoResBelow [ (", strMonoResBelow, ") ", strMonoResBelowValue, " ]");
                    strTicket.AppendLine("");
                    string strMoneImageResBelow = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.MoneImageResBelow, strMonoResBelowValue);
                    htTicket.Add((int)ErrorType.BlackWhiteRes, strMoneImageResBelow);
                }
                string strMonoResAbove = nodeImage.Attributes["FZ_MonoResAbove"].Value;
                if (!strMonoResAbove.ToLower().Equals("ignore"))
                {
                    string strMonoResAboveValue = nodeImage.Attributes["FZ_MonoResAboveValue"].Value;
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/MonoResAbove [ (", strMonoResAbove, ") ", strMonoResAboveValue, " ]");
                    strTicket.AppendLine("");
                    string strMoneImageResAbove = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.MoneImageResAbove, strMonoResAboveValue);
                    htTicket.Add((int)ErrorType.BlackWhiteResAbove, strMoneImageResAbove);
                }
                string strUse16Bits = nodeImage.Attributes["FZ_Use16Bits"].Value;
                if (!strUse16Bits.ToLower().Equals("ignore"))
                {
                    // Presence-only check; the ticket carries just the severity.
                    strTicket.AppendFormat("{0}{1}{2}", "/Use16Bits  [ (", strUse16Bits, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.Use16Byte, Beldevo.Brabetra.JTP.SimpleJTP.Resource.Use16BitsImages);
                }
            }
        }
        /// <summary>
        /// Compression has three child elements, each with its own FZ_Value. Two of them write a
        /// nested array of algorithm flags, and the third writes a single quality threshold.
        /// </summary>
        private void ParseImageCompressionParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node 
            XmlNode nodeImage = nodeRoot.SelectSingleNode(".//ImageCompression");
            string strEnable = nodeImage.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                //彩色和灰度图像使用的压缩算法
                XmlNode nodeColorGrayType = nodeImage.SelectSingleNode("ColorGrayCompressMode");
                string strVal = nodeColorGrayType.Attributes["FZ_Value"].Value;
                if (!strVal.ToLower().Equals("ignore"))
                {
                    // The six flags are read only when the color/gray severity is not "ignore",
                    // and they are copied into the ticket as text, unparsed.
                    string strJpgCmpCheck = nodeColorGrayType.Attributes["FZ_JpgCmpCheck"].Value;
                    string strJpg2000CmpCheck = nodeColorGrayType.Attributes["FZ_Jpg2000CmpCheck"].Value;
                    string strZIPCmpCheck = nodeColorGrayType.Attributes["FZ_ZIPCmpCheck"].Value;
                    string strLZWCmpCheck = nodeColorGrayType.Attributes["FZ_LZWCmpCheck"].Value;
                    string strNotCmpCheck = nodeColorGrayType.Attributes["FZ_NotCmpCheck"].Value;
                    string strRunCmpCheck = nodeColorGrayType.Attributes["FZ_RunCmpCheck"].Value;
                    htTicket.Add((int)ErrorType.TrueGorayCompress, Beldevo.Brabetra.JTP.SimpleJTP.Resource.ContoneImagesWithSpecifiedCompressionMethods);
                    // Fifteen elements for fifteen placeholders. The flags are written as Jpg,
                    // Jpg2000, ZIP, LZW, Run, Not, so Run comes before Not, unlike the read order
                    // above. Example: "/ColorGrayCompressMode [ (error) [true false true false
                    // false false ] ]".
                    object[] objCode = new object[] { "/ColorGrayCompressMode [ (", strVal, ") [", strJpgCmpCheck, " ", strJpg2000CmpCheck, " ", strZIPCmpCheck, " ", strLZWCmpCheck, " ", strRunCmpCheck, " ", strNotCmpCheck, " ] ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}", objCode);
                    strTicket.AppendLine("");
                }
                //单色图像使用的压缩算法，测试中发现PDF会拆图，然后进行重组，这时要所有选项都被认为是使用的算法，所以都要选择才能满足测试条件
                //这样在解析也要对应解析
                XmlNode nodeMonoType = nodeImage.SelectSingleNode("MonoCompressMode");
                string strVal2 = nodeMonoType.Attributes["FZ_Value"].Value;
                if (!strVal2.ToLower().Equals("ignore"))
                {
                    // Seven flags are read here, one more than for color images.
                    string strJBIGCmpCheck = nodeMonoType.Attributes["FZ_JBIGCmpCheck"].Value;
                    string strJBIG2CmpCheck = nodeMonoType.Attributes["FZ_JBIG2CmpCheck"].Value;
                    string strZIPCmpCheck = nodeMonoType.Attributes["FZ_ZIPCmpCheck"].Value;
                    string strLZWCmpCheck = nodeMonoType.Attributes["FZ_LZWCmpCheck"].Value;
                    string strNotCmpCheck = nodeMonoType.Attributes["FZ_NotCmpCheck"].Value;
                    string strRunCmpCheck = nodeMonoType.Attributes["FZ_RunCmpCheck"].Value;
                    string strCCITTCmpCheck = nodeMonoType.Attributes["FZ_CCITTCmpCheck"].Value;
                    htTicket.Add((int)ErrorType.MoneCompress, Beldevo.Brabetra.JTP.SimpleJTP.Resource.MoneImagesWithSpecifiedCompressionMethods);
                    // Seventeen elements for seventeen placeholders: JBIG, JBIG2, ZIP, LZW, Run,
                    // CCITT, Not. The CCITT flag therefore sits between Run and Not although it is
                    // read just before Not's neighbour. Any count mismatch between placeholders
                    // and elements would throw FormatException.
                    object[] objCode = new object[] { "/MonoCompressMode [ (", strVal2, ") [", strJBIGCmpCheck, " ", strJBIG2CmpCheck, " ", strZIPCmpCheck, " ", strLZWCmpCheck, " ", strRunCmpCheck, " ", strCCITTCmpCheck, " ", strNotCmpCheck, " ] ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}{15}{16}", objCode);
                    strTicket.AppendLine("");
                }
                XmlNode nodeJPEGQFactor = nodeImage.SelectSingleNode("JPEGQFactorHigherThan");
                string strVal3 = nodeJPEGQFactor.Attributes["FZ_Value"].Value;
                if (!strVal3.ToLower().Equals("ignore"))
                {
                    string strCmpRatio = nodeJPEGQFactor.Attributes["FZ_CmpRatio"].Value;
                    // Example: ratio 75 and severity "warning" give a JPEGHighThan message with 75
                    // and the entry "/JPEGQFactorHigherThan [ (warning) 75 ]".
                    string strJPEGHighThan = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.JPEGHighThan, strCmpRatio);
                    htTicket.Add((int)ErrorType.JPEGQFactor, strJPEGHighThan);
                    ////ImageJPEGQFactorHigherThan中的JPEGQFactorHigherThan=75是需要用编辑器的数值来代入的，不能写死
                    object[] objCode = new object[] { "/JPEGQFactorHigherThan [ (", strVal3, ") ", strCmpRatio, " ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", objCode);
                    strTicket.AppendLine("");
                }
            }
        }
        #endregion
         
        #region 颜色参数 7.1.4 
        /// <summary>
        /// Wraps process, spot and ICC checks. The opening literal is "/Color&lt;&lt;" with no
        /// space, unlike the other section headers.
        /// </summary>
        private void ParseColorParams(XmlDocument doc)
        {
            strTicket.AppendLine("/Color<<");
            ParseProcessColorParams(doc);
            ParseSpotColorParams(doc);
            ParseICCColorParams(doc);
            strTicket.AppendLine(">>");
        }
        /// <summary>
        /// Six color-space presence checks, plus an ink-coverage check with a numeric limit, each
        /// switched off individually by "ignore".
        /// </summary>
        private void ParseProcessColorParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node
            XmlNode nodeProcess = nodeRoot.SelectSingleNode(".//ProcessColor");
            string strEnable = nodeProcess.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                string strRGBUsed = nodeProcess.Attributes["FZ_RGBUsed"].Value; 
                if (!strRGBUsed.ToLower().Equals("ignore"))
                {
                    // Example: "error" gives "/RGBUsed [ (error) ]"; the message under
                    // ColourSpaceRGB is a fixed text.
                    strTicket.AppendFormat("{0}{1}{2}", "/RGBUsed [ (", strRGBUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColourSpaceRGB, Beldevo.Brabetra.JTP.SimpleJTP.Resource.RGBUsed);
                }
                string strCalibratedGrayRGBUsed = nodeProcess.Attributes["FZ_CalibratedGrayRGBUsed"].Value; 
                if (!strCalibratedGrayRGBUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/CalibratedGrayRGBUsed [ (", strCalibratedGrayRGBUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceCalGray, Beldevo.Brabetra.JTP.SimpleJTP.Resource.CalibratedGrayORRgbUsed);
                }
                string strLabUsed = nodeProcess.Attributes["FZ_LabUsed"].Value; 
                if (!strLabUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/LabUsed [ (", strLabUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceLAB, Beldevo.Brabetra.JTP.SimpleJTP.Resource.LabUsed);
                }
                string strIccbasedUsed = nodeProcess.Attributes["FZ_IccbasedUsed"].Value; 
                if (!strIccbasedUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/IccbasedUsed [ (", strIccbasedUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceICCBased, Beldevo.Brabetra.JTP.SimpleJTP.Resource.ICCBasedUsed);
                }
                string strIndexedUsed = nodeProcess.Attributes["FZ_IndexedUsed"].Value;
                if (!strIndexedUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/IndexedUsed [ (", strIndexedUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceIndexed, Beldevo.Brabetra.JTP.SimpleJTP.Resource.IndexedUsed);
                }
                string strNChannelUsed = nodeProcess.Attributes["FZ_NChannelUsed"].Value;
                if (!strNChannelUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/NChannelUsed [ (", strNChannelUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceNChanel, Beldevo.Brabetra.JTP.SimpleJTP.Resource.NChannelUsed);
                }
                string strInkCoverageHigherThan = nodeProcess.Attributes["FZ_InkCoverageHigherThan"].Value;
                if (!strInkCoverageHigherThan.ToLower().Equals("ignore"))
                {
                    // The limit is read only when the check is active. Example: 300 with severity
                    // "error" gives "/InkCoverageHigherThan [ (error) 300 ]" and an
                    // InkCoverageHighThan message stored under TAC.
                    string strInkCoverageHigherThanValue = nodeProcess.Attributes["FZ_InkCoverageHigherThanValue"].Value;
                    string strInkCoverageHighThan = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.InkCoverageHighThan, strInkCoverageHigherThanValue);
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/InkCoverageHigherThan [ (", strInkCoverageHigherThan, ") ", strInkCoverageHigherThanValue, " ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.TAC, strInkCoverageHighThan);
                }            
            }
        }
         
        /// <summary>
        /// Spot-color checks: two carry a value (separation count and suffix text), and the rest
        /// are presence checks.
        /// </summary>
        private void ParseSpotColorParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node 
            XmlNode nodeSpot = nodeRoot.SelectSingleNode(".//SpotColor");
            string strEnable = nodeSpot.Attributes["FZ_Enable"].Value; 
            if (strEnable.ToLower().Equals("true"))
            {
                string strSpotColorUsed = nodeSpot.Attributes["FZ_SpotColorUsed"].Value; 
                if (!strSpotColorUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/SpotColorUsed [ (", strSpotColorUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceSpot, Beldevo.Brabetra.JTP.SimpleJTP.Resource.SpotColorUsed);
                }
                string strTotalSepMoreThan = nodeSpot.Attributes["FZ_TotalSepMoreThan"].Value;
                if (!strTotalSepMoreThan.ToLower().Equals("ignore"))
                {
                    string strTotalSepMoreThanVal = nodeSpot.Attributes["FZ_TotalSepMoreThanVal"].Value;
                    // Example: severity "warning" and count 6 give "/TotalSepMoreThan [ (warning)
                    // 6 ]".
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/TotalSepMoreThan [ (", strTotalSepMoreThan, ") ", strTotalSepMoreThanVal, " ]");
                    strTicket.AppendLine("");
                    string strSeparationNumberAbove = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.SeparationNumberAbove, strTotalSepMoreThanVal);
                    htTicket.Add((int)ErrorType.SeparationCount, strSeparationNumberAbove);

                }
                string strExistAmbiguousSpot = nodeSpot.Attributes["FZ_ExistAmbiguousSpot"].Value;
                if (!strExistAmbiguousSpot.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/ExistAmbiguousSpot [ (", strExistAmbiguousSpot, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.ColorSpaceSeparation, Beldevo.Brabetra.JTP.SimpleJTP.Resource.ExistAmbiguousSpotsColor);
                }
                string strAlternateNotCMYKGray = nodeSpot.Attributes["FZ_AlternateNotCMYKGray"].Value;
                if (!strAlternateNotCMYKGray.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/AlternateNotCMYKGray [ (", strAlternateNotCMYKGray, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.SpotAlternateSpace, Beldevo.Brabetra.JTP.SimpleJTP.Resource.SpotAlternateNotDeviceCMYK);
                }
                string strPantoneSuffixNot = nodeSpot.Attributes["FZ_PantoneSuffixNot"].Value;
                if (!strPantoneSuffixNot.ToLower().Equals("ignore"))
                {
                   string strPantoneSuffixNotVal = nodeSpot.Attributes["FZ_PantoneSuffixNotVal"].Value;
                   // Unlike the other entries, the second argument is wrapped in parentheses, so
                   // it is a string in the ticket. Suffix text "X" with severity "error" gives
                   // "/PantoneSuffixNot [ (error) (X) ]".
                   strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/PantoneSuffixNot [ (", strPantoneSuffixNot, ") (", strPantoneSuffixNotVal, ") ]");
                   strTicket.AppendLine("");
                   var strPANTONESufixNotCV = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.PANTONESufixNotCV, strPantoneSuffixNotVal);
                   htTicket.Add((int)ErrorType.PantoneSuffix, strPANTONESufixNotCV);

                }
            }
        }
        /// <summary>
        /// ICC checks: the severity attribute enables the check, and the paired "...Val" attribute
        /// chooses which of two messages is stored, while the ticket carries that value raw.
        /// </summary>
        private void ParseICCColorParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement;
            XmlNode nodeSpot = nodeRoot.SelectSingleNode(".//ICCColor");
            string strEnable = nodeSpot.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                string strTextLineIccTagged = nodeSpot.Attributes["FZ_TextLineIccTagged"].Value;
                if (!strTextLineIccTagged.ToLower().Equals("ignore"))
                {
                    string strTextLineIccTaggedVal = nodeSpot.Attributes["FZ_TextLineIccTaggedVal"].Value;
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/TextLineIccTagged [ (", strTextLineIccTagged, ") ", strTextLineIccTaggedVal, " ]");
                    strTicket.AppendLine(""); 
                    // Case-insensitive "true" chooses the used-ICC message. Any other value,
                    // including "false" or empty, chooses the not-used message, and both go under
                    // the same key.
                    if (strTextLineIccTaggedVal.ToLower().Equals("true"))
                        htTicket.Add((int)ErrorType.TextORLineUsedICC, Beldevo.Brabetra.JTP.SimpleJTP.Resource.TextORLineUsedICC);
                    else
                        htTicket.Add((int)ErrorType.TextORLineUsedICC, Beldevo.Brabetra.JTP.SimpleJTP.Resource.TextORLineNotUsedICC);
                }
                string strImageIccTagged = nodeSpot.Attributes["FZ_ImageIccTagged"].Value;
                if (!strImageIccTagged.ToLower().Equals("ignore"))
                {
                    string strImageIccTaggedVal = nodeSpot.Attributes["FZ_ImageIccTaggedVal"].Value;
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/ImageIccTagged [ (", strImageIccTagged, ") ", strImageIccTaggedVal, " ]");
                    strTicket.AppendLine("");
                    // Same two-way choice for images: "true" in any case gives UseICC, and
                    // anything else gives NOUseICC.
                    if (strImageIccTaggedVal.ToLower().Equals("true"))
                        htTicket.Add((int)ErrorType.ImageIccTagged, Beldevo.Brabetra.JTP.SimpleJTP.Resource.UseICC);
                    else
                        htTicket.Add((int)ErrorType.ImageIccTagged, Beldevo.Brabetra.JTP.SimpleJTP.Resource.NOUseICC);
                }
            }
        }
        #endregion
         
        #region 字体参数 7.1.5
        /// <summary>
        /// Wraps font type, embedding and name checks in one /Font block.
        /// </summary>
        private void ParseFontParams(XmlDocument doc)
        {
            strTicket.AppendLine("/Font <<");
            ParseFontTypeParams(doc);
            ParseFontEmbeddingParams(doc);
            ParseFontNameParams(doc);
            strTicket.AppendLine(">>");
        }

        //输出版相关参数的解析
        private void ParseTemplateParams(XmlDocument doc)
        {
            // Always writes an empty Template string; nothing is read from the document here.
            strTicket.AppendLine("/Template ()"); 
        }
        /// <summary>
        /// Five presence checks, one per font kind, each disabled individually by "ignore".
        /// </summary>
        private void ParseFontTypeParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node 
            XmlNode nodeFontType = nodeRoot.SelectSingleNode(".//FontType");
            string strEnable = nodeFontType.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                string strTrueTypeUsed = nodeFontType.Attributes["FZ_TrueTypeUsed"].Value; 
                if (!strTrueTypeUsed.ToLower().Equals("ignore"))
                {
                    // Example: "error" gives "/TrueTypeUsed [ (error) ]".
                    strTicket.AppendFormat("{0}{1}{2}", "/TrueTypeUsed [ (", strTrueTypeUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.FontTypeTrueType, Beldevo.Brabetra.JTP.SimpleJTP.Resource.TrueTypeFontUsed);
                }
                string strType1Used = nodeFontType.Attributes["FZ_Type1Used"].Value; 
                if (!strType1Used.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/Type1Used [ (", strType1Used, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.FontTypeType1, Beldevo.Brabetra.JTP.SimpleJTP.Resource.Type1FontUsed);
                }
                string strType3Used = nodeFontType.Attributes["FZ_Type3Used"].Value; 
                if (!strType3Used.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/Type3Used [ (", strType3Used, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.FontTypeType3, Beldevo.Brabetra.JTP.SimpleJTP.Resource.Type3FontUsed);
                }
                string strDoubleBytesFontUsed = nodeFontType.Attributes["FZ_DoubleBytesFontUsed"].Value;
                if (!strDoubleBytesFontUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/DoubleBytesFontUsed [ (", strDoubleBytesFontUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.FontTypeType0, Beldevo.Brabetra.JTP.SimpleJTP.Resource.DoubleBytesFontUsed);
                }
                string strMultiMasterFontUsed = nodeFontType.Attributes["FZ_MultiMasterFontUsed"].Value; 
                if (!strMultiMasterFontUsed.ToLower().Equals("ignore"))
                {
                    strTicket.AppendFormat("{0}{1}{2}", "/MultiMasterFontUsed [ (", strMultiMasterFontUsed, ") ]");
                    strTicket.AppendLine("");
                    htTicket.Add((int)ErrorType.FontTypeMultiType1, Beldevo.Brabetra.JTP.SimpleJTP.Resource.MultiMasterFontUsed);
                }
            }
        }
        /// <summary>
        /// Embedding has two child elements, each with its own severity and a boolean attribute
        /// that picks between two messages stored under one key.
        /// </summary>
        private void ParseFontEmbeddingParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement; //节点不用Element了直接node 
            XmlNode nodeEmbedding = nodeRoot.SelectSingleNode(".//FontEmbedding");
            string strEnable = nodeEmbedding.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                XmlNode nodeFontNotEmbeded = nodeEmbedding.SelectSingleNode("FontNotEmbeded");
                string strVal = nodeFontNotEmbeded.Attributes["FZ_Value"].Value; 
                if (!strVal.ToLower().Equals("ignore"))
                {
                    string strFontNotEmbeded = nodeFontNotEmbeded.Attributes["FZ_FontNotEmbeded"].Value;
                    // Compared case-sensitively, unlike most flags here: only lowercase "true"
                    // selects FontNotEmbededAndIgnore, and "True" falls to the FontNotEmbeded
                    // message, though the ticket still carries the raw text.
                    if (strFontNotEmbeded.Equals("true"))
                        htTicket.Add((int)ErrorType.FontEmbeded, Beldevo.Brabetra.JTP.SimpleJTP.Resource.FontNotEmbededAndIgnore);
                    else
                        htTicket.Add((int)ErrorType.FontEmbeded, Beldevo.Brabetra.JTP.SimpleJTP.Resource.FontNotEmbeded);
                    // The entry key is spelled FontNotEmbedded, with two d's, even though the
                    // element and attribute names use one.
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/FontNotEmbedded [ (", strVal, ") ", strFontNotEmbeded, " ]");
                    strTicket.AppendLine("");
                }
                XmlNode nodeEmbeddedSubsetFont = nodeEmbedding.SelectSingleNode("EmbeddedSubsetFont");
                string strFontEmbededVal = nodeEmbeddedSubsetFont.Attributes["FZ_Value"].Value; 
                if (!strFontEmbededVal.ToLower().Equals("ignore"))
                {
                    string strEmbeddedSubsetFont = nodeEmbeddedSubsetFont.Attributes["FZ_EmbeddedSubsetFont"].Value; 
                    if (strEmbeddedSubsetFont.ToLower().Equals("true"))
                    {
                        // string.Format with no arguments returns the resource with doubled braces
                        // collapsed, and would throw FormatException if the text contained a
                        // placeholder.
                        string strEmbeddedFontIsSubset = string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.EmbeddedFontIsSubset);
                        htTicket.Add((int)ErrorType.SubsetEmbed, strEmbeddedFontIsSubset);

                    }
                    else
                    {
                        string strEmbeddedFontIsNotSubset =string.Format(global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.EmbeddedFontIsNotSubset);
                        htTicket.Add((int)ErrorType.SubsetEmbed, strEmbeddedFontIsNotSubset);

                    }
                    // Example: severity "warning" and "false" give "/EmbeddedSubsetFont [
                    // (warning) false ]" with the EmbeddedFontIsNotSubset message.
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", "/EmbeddedSubsetFont [ (", strFontEmbededVal, ") ", strEmbeddedSubsetFont, " ]");
                    strTicket.AppendLine("");
                }
            }
        }
        /// <summary>
        /// Builds a single /FontNameIs array from every child of FontNameParam, each child giving a
        /// severity and font name. This part writes no message to htTicket.
        /// </summary>
        private void ParseFontNameParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement;  
            XmlNode nodeName = nodeRoot.SelectSingleNode(".//FontNameParam");
            string strEnable = nodeName.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                if (nodeName.HasChildNodes)
                {
                    // Remembers where this entry starts so it can be cut out again if no child
                    // contributes.
                    int indexFontNameIs = strTicket.Length;
                    bool isIgnoreAll = false;
                    strTicket.Append("/FontNameIs [ ");
                    // Children are visited in document order. Each must carry FZ_Value, and
                    // FZ_FontName as well when it is not ignored.
                    for (int i = 0; i < nodeName.ChildNodes.Count; i++)
                    {
                        string strVal = nodeName.ChildNodes[i].Attributes["FZ_Value"].Value;
                        if (!strVal.ToLower().Equals("ignore"))
                        {
                            string strFontName = nodeName.ChildNodes[i].Attributes["FZ_FontName"].Value;
                            object[] objCode = new object[] { "(", strVal, ") (", strFontName, ")" };
                            // Pairs are appended back to back with no separator between them, for
                            // example "(error) (FontA)(warning) (FontB)".
                            strTicket.AppendFormat("{0}{1}{2}{3}{4}", objCode);
                            // Becomes true once at least one pair has been written, which decides
                            // below whether the array is closed or removed.
                            isIgnoreAll = true;
                        }
                    }
                    if (isIgnoreAll)
                    {
                        strTicket.AppendLine(" ]");
                    }
                    else
                    {
                        // Removes the "/FontNameIs [ " prefix when every child was ignored, so no
                        // unclosed array is left in the ticket.
                        strTicket.Remove(indexFontNameIs, strTicket.Length - indexFontNameIs);
                    }                  
                }
            }
        }
        #endregion
         
        #region 渲染参数 7.1.6
        
        
        /// <summary>
        /// Recognizes only the codes that MapGraphTypeRules produces, "1", "6" and "7"; any other
        /// code yields an empty string, so the message still formats but names no type.
        /// </summary>
        private string GetGraphType(string strTypeVal)
        {
            string strType = "";
            switch (strTypeVal)
            {
                case "1":
                    strType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.GraphType_One;
                    break;
                case "6":
                    strType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.GraphType_Six;
                    break;
                case "7":
                    strType = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.GraphType_Seven;
                    break;
                default:
                    break;
            }
            return strType;
        }  
        /// <summary>
        /// Intent codes "0" to "3" map to resource texts, and any other code gives an empty string.
        /// These codes are used as stored, without remapping.
        /// </summary>
        private string GetRenderIntent(string strTicketIntent)
        {
            string strIntent = "";
            switch (strTicketIntent)
            {
                case "0":
                    strIntent = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.RenderIntent_Zero;
                    break;
                case "1":
                    strIntent = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.RenderIntent_One;
                    break;
                case "2":
                    strIntent = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.RenderIntent_Two;
                    break;
                case "3":
                    strIntent = global::Beldevo.Brabetra.JTP.SimpleJTP.Resource.RenderIntent_Three;
                    break;
                default:

                    break;
            }
            return strIntent;
        }
        /// <summary>
        /// Rewrites editor codes into the codes used by the ticket and by GetGraphType: "0" to "1",
        /// "1" to "6", "2" to "7". Other values pass unchanged. Apply it exactly once: a second
        /// pass would turn "0", already "1", into "6".
        /// </summary>
        private void MapGraphTypeRules(ref string strVal)
        {
            switch (strVal)
            {
                case "0":
                    strVal = "1";
                    break;
                case "1":
                    strVal = "6";
                    break;
                case "2":
                    strVal = "7";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Writes the /Render block. The header is appended before the enable test, so a disabled
        /// section still leaves an empty "/Render &lt;&lt;" "&gt;&gt;" pair.
        /// </summary>
        private void ParseRenderingParams(XmlDocument doc)
        {
            XmlNode nodeRoot = doc.DocumentElement;  
            XmlNode nodeRendering = nodeRoot.SelectSingleNode(".//Rendering");
            strTicket.AppendLine("/Render <<");
            string strEnable = nodeRendering.Attributes["FZ_Enable"].Value;
            if (strEnable.ToLower().Equals("true"))
            {
                //加网使用的图形类型
                XmlNode nodeHalftoneUsed = nodeRendering.SelectSingleNode("HalftoneUsed");
                string strVal = nodeHalftoneUsed.Attributes["FZ_Value"].Value;
                string strHalftoneUsedVal = nodeHalftoneUsed.Attributes["FZ_HalftoneUsedVal"].Value;
                // The mapping runs before the ignore test and is reflected only in the ticket; the
                // HalftonePhaseUsed message is fixed and does not name a type.
                MapGraphTypeRules(ref strHalftoneUsedVal);
                if (!strVal.ToLower().Equals("ignore"))
                {
                    htTicket.Add((int)ErrorType.HalftonePhaseUsed, Beldevo.Brabetra.JTP.SimpleJTP.Resource.HalftonePhaseUsed);
                    object[] objCode = new object[] { "/HalftoneUsed [ (", strVal, ") ", strHalftoneUsedVal, " ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", objCode);
                    strTicket.AppendLine("");
                }
                ////预置的作曲线使用的图形类型
                XmlNode nodeTransferCurveType = nodeRendering.SelectSingleNode("TransferUsedFor");
                string strVal2 = nodeTransferCurveType.Attributes["FZ_Value"].Value; 
                string strTransferCurveType = nodeTransferCurveType.Attributes["FZ_TransferCurveUsedVal"].Value; 
                MapGraphTypeRules(ref strTransferCurveType);
                // Example: editor code "2" becomes "7", which names GraphType_Seven in the
                // TransferCurveUsedFor message, and the entry reads "/TransferUsedFor [ (error) 7
                // ]".
                string strColorGrayTransferCurveType = GetGraphType(strTransferCurveType);
                if (!strVal2.ToLower().Equals("ignore"))
                {
                    string strTransferCurveUsedFor = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.TransferCurveUsedFor, strColorGrayTransferCurveType);
                    htTicket.Add((int)ErrorType.TransferUsedFor, strTransferCurveUsedFor);
                    object[] objCode = new object[] { "/TransferUsedFor [ (", strVal2, ") ", strTransferCurveType, " ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", objCode);
                    strTicket.AppendLine("");
                }
                //预置的UCR处理使用的图形类型
                XmlNode nodeUCRType = nodeRendering.SelectSingleNode("UCRUsedFor");
                string strVal3 = nodeUCRType.Attributes["FZ_Value"].Value;
                string strUCRType = nodeUCRType.Attributes["FZ_UCRUsedVal"].Value; 
                MapGraphTypeRules(ref strUCRType);
                // Same map-then-name sequence as for transfer curves; an unmapped code such as "5"
                // stays "5" in the ticket with an empty type name in the message.
                string strColorGrayUCRType = GetGraphType(strUCRType);
                if (!strVal3.ToLower().Equals("ignore"))
                {
                    string strUCRUsedFor = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.UCRUsedFor, strColorGrayUCRType);
                    htTicket.Add((int)ErrorType.UCRUsedFor, strUCRUsedFor);
                    object[] objCode = new object[] { "/UCRUsedFor [ (", strVal3, ") ", strUCRType, " ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", objCode);
                    strTicket.AppendLine("");
                }
                //预置的有色底染处理使用的图形类型
                XmlNode nodeBGType = nodeRendering.SelectSingleNode("BGUsedFor");
                string strVal4 = nodeBGType.Attributes["FZ_Value"].Value;
                string strBGType = nodeBGType.Attributes["FZ_BGUsedVal"].Value; 
                MapGraphTypeRules(ref strBGType);
                // Same sequence again for the BGUsedFor check.
                string strColorGrayBGType = GetGraphType(strBGType);
                if (!strVal4.ToLower().Equals("ignore"))
                {
                    string strBGUsedFor = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.BGUsedFor, strColorGrayBGType);
                    htTicket.Add((int)ErrorType.BGUsedFor, strBGUsedFor);
                    object[] objCode = new object[] { "/BGUsedFor [ (", strVal4, ") ", strBGType, " ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}", objCode);
                    strTicket.AppendLine("");
                }
                //预置的再现意图类型
                XmlNode nodeRenderIntentType = nodeRendering.SelectSingleNode("RenderIntentUsed");
                string strVal5 = nodeRenderIntentType.Attributes["FZ_Value"].Value; 
                if (!strVal5.ToLower().Equals("ignore"))
                {
                    // Presence-only check: the entry carries just the severity, and the message is
                    // fixed.
                    htTicket.Add((int)ErrorType.RenderingIntent, Beldevo.Brabetra.JTP.SimpleJTP.Resource.RenderingIntentUsed);
                    object[] objCode = new object[] { "/RenderIntentUsed [ (", strVal5, ") ]" };
                    strTicket.AppendFormat("{0}{1}{2}", objCode);
                    strTicket.AppendLine("");
                }

                //常用颜色的再现意图类型
                XmlNode nodeSpecificRenderIntentType = nodeRendering.SelectSingleNode("SpecificRenderIntent");
                string strVal6 = nodeSpecificRenderIntentType.Attributes["FZ_Value"].Value;
                string strRenderingFor = nodeSpecificRenderIntentType.Attributes["FZ_RenderingFor"].Value;
                // Only the target graph type is remapped, while FZ_RenderingIs is an intent code
                // used as stored. Example: RenderingFor "0" and RenderingIs "2" give
                // "/SpecificRenderIntent [ (error) 1 2 ]" and a message built from GraphType_One
                // and RenderIntent_Two.
                MapGraphTypeRules(ref strRenderingFor);
                string strRenderingIs = nodeSpecificRenderIntentType.Attributes["FZ_RenderingIs"].Value; 
                string strColorGraySpecificRenderIntent = GetGraphType(strRenderingFor);//彩色或灰度
                string strRenderIntent = GetRenderIntent(strRenderingIs);
                if (!strVal6.ToLower().Equals("ignore")) 
                {
                    string strHighTACAreaThanIsNot = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Resource.RenderingIntentForIs, strColorGraySpecificRenderIntent, strRenderIntent);
                    htTicket.Add((int)ErrorType.COMMONRendering, strHighTACAreaThanIsNot);
                    object[] objCode = new object[] { "/SpecificRenderIntent [ (", strVal6, ") ", strRenderingFor, " ", strRenderingIs, " ]" };
                    strTicket.AppendFormat("{0}{1}{2}{3}{4}{5}{6}", objCode);
                    strTicket.AppendLine("");
                }
            }
            strTicket.AppendLine(">>");
        }
        #endregion
          
        #region 主函数
        /// <summary>
        /// Builds the whole ticket inside an outer "&lt;&lt;" "&gt;&gt;" pair, with sections in a
        /// fixed order. If any section element or required attribute is missing, the exception
        /// propagates, and htTicket keeps whatever earlier sections had added.
        /// </summary>
        public string ParseXMLToTicket(XmlDocument doc)
        {
            Initialize();
            strTicket.AppendLine("<<");
            ParseTemplateParams(doc);
            ParseCompatibilityParams(doc);
            ParsePageParams(doc);
            ParseImageParams(doc);
            ParseColorParams(doc);
            ParseFontParams(doc);
            ParseRenderingParams(doc);
            strTicket.AppendLine(">>");
            string strRet = strTicket.ToString();
            // Reads a machine-wide flag under HKEY_LOCAL_MACHINE. OpenSubKey returns null when the
            // key does not exist, and the null test turns that into "do not save".
            using (RegistryKey regJTP = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Beldevo\\Elecroc"))
            {
                // GetValue returns the "false" default when the value is absent. The cast needs a
                // string value, and bool.Parse accepts only "true" or "false" in any case, so
                // other text throws here.
                bool isGenPreflightTicket = regJTP != null && bool.Parse((string)regJTP.GetValue("GenPreflightTicket", "false"));
                if (isGenPreflightTicket)
                {
                    SaveTicket(strRet);
                }
            }
            // strRet is already a string, so ToString returns the same text.
            return strRet.ToString();
        }
        /// <summary>
        /// Writes the ticket to one fixed file on drive C, replacing its contents each time (append
        /// is false), so only the latest ticket is kept.
        /// </summary>
        private void SaveTicket(string strTicket)
        { 
            // Any exception from creating the folder or writing the file is caught and discarded,
            // so saving never changes what ParseXMLToTicket returns.
            try
            {
                string strFilePath = string.Format("C:\\PreflightTicket\\ticket.txt");
                // Creates the folder on first use; CreateDirectory would also succeed if the
                // folder already existed, so this test only skips a redundant call.
                if (!System.IO.Directory.Exists("C:\\PreflightTicket"))
                {
                    System.IO.Directory.CreateDirectory("C:\\PreflightTicket");
                }
                // Encoding.Default is the platform's default text encoding, so the bytes written
                // depend on the system the code runs on.
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(strFilePath, false,System.Text.Encoding.Default))
                {
                    writer.Write(strTicket);
                }
            }
            catch
            {
                
            }
        }
        #endregion
    }
}
