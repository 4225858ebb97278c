/*
 * Turns numeric status codes from the PDF color engine into a severity and a localized message.
 * GetErrType classifies a code only by its numeric range. GetErrString looks up text code by code,
 * so the two are independent and a code can have a severity but no text. PCCB treats an empty
 * string from GetErrString as nothing to show and skips the report, so a new code needs its own
 * case here as well as a range.
 */
using Beldevo.Workflow.Process;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFColor;
using Beldevo.Collections;
using Beldevo.PDFColor;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
	#region ReportInfo
	/// <summary>
	/// Holds no state; each result depends only on the arguments.
	/// </summary>
	public static class ReportInfo
	{
		/// <summary>
		/// The checks run in order and the first match wins; a code in none of the ranges falls
		/// through to Info.
		/// </summary>
		public static MessageType GetErrType(uint code)
		{
			// Integer division by 65536 keeps the upper 16 bits, so any code from 0xFFFF0000
			// upward is an error. For example 0xFFFF6100 / 65536 = 0xFFFF gives Error, while
			// 0x8001 / 65536 = 0 does not.
			if (code / 65536 == 0xFFFF)
			 return MessageType.Error;

			// The 0x8000–0x8FFF block holds warnings such as 0x800A. A code like 0x8003 also lands
			// here, but GetErrString has no text for it, so PCCB never reports it.
			if (code >= 0x8000 && code <= 0x8FFF)
				return MessageType.Warning;

			// Severity comes from this range, not from the resource name, so all four codes
			// 0x9206–0x9209 are warnings. Their neighbours 0x9205 and 0x920A drop to Info.
			if (code >= 0x9206 && code <= 0x9209)
				return MessageType.Warning;

			return MessageType.Info;
		}

		/// <summary>
		/// Inserts info only in the cases that call string.Format; the other cases ignore it. Codes
		/// without a case yield string.Empty.
		/// </summary>
		public static string GetErrString(uint code, string info)
		{
			switch (code)
			{
				// These are warning templates from the 0x8000 block, and each receives the
				// engine-supplied parameter text.
				case 0x8001: return string.Format(Resource.FONT_SUBSTITUTION, info);
				case 0x800A: return string.Format(Resource.REPORT_OVERPRINTFILE_WHEN_PDFCOLOR_WARNING, info);
				case 0x8009: return string.Format(Resource.REPORT_TEANSFILE_WHEN_PDFCOLOR_WARNING, info);
				case 0x8002: return string.Format(Resource.CHARACTER_ABSENT, info);
				case 0x800B: return string.Format(Resource.REPORT_HASGRAYG_BUTNOICCTRANSFER_WARNING, info);
				case 0x800C: return string.Format(Resource.REPORT_HASGRAYIM_BUTNOICCTRANSFER_WARNING, info);
				case 0x800D: return string.Format(Resource.REPORT_HASRGBG_BUTNOICCTRANSFER_WARNING, info);
				case 0x800E: return string.Format(Resource.REPORT_HASRGBIM_BUTNOICCTRANSFER_WARNING, info);
				case 0x800F: return string.Format(Resource.REPORT_HASCMYKG_BUTNOICCTRANSFER_WARNING, info);
				case 0x8010: return string.Format(Resource.REPORT_HASCMYKIM_BUTNOICCTRANSFER_WARNING, info);
				case 0x8011: return string.Format(Resource.REPORT_HASLABG_BUTNOICCTRANSFER_WARNING, info);
				case 0x8012: return string.Format(Resource.REPORT_HASLABIM_BUTNOICCTRANSFER_WARNING, info);
				case 0x8013: return string.Format(Resource.REPORT_NOICCTRANSFERINPAGE_WARNING, info);
				// This error has fixed text, so the engine parameter is dropped.
				case 0xFFFF300F: return Resource.GENARATE_NCOLOR_AbsentParam_INPDFColor_ERROR;
				// These eleven codes share one message. The codes in the gap, 0xFFFF600A through
				// 0xFFFF600F, have no case and return empty.
				case 0xFFFF6001:
				case 0xFFFF6002:
				case 0xFFFF6003:
				case 0xFFFF6004:
				case 0xFFFF6005:
				case 0xFFFF6006:
				case 0xFFFF6007:
				case 0xFFFF6008:
				case 0xFFFF6009:
				case 0xFFFF6010:
				case 0xFFFF6011: return Resource.PATH_ERROR;

				case 0xFFFF6100: return Resource.INCORPORATECS_SAMPLEPOINT_ERROR;
				case 0xFFFF6200: return Resource.COMPUTEOPCS_ERROR;
				case 0xFFFF6201: return Resource.INCORPORATECS_SEPNUMBER_ERROR;
				case 0xFFFF6202: return Resource.ALLSEP_INVALID;
				case 0xFFFF6300: return Resource.ASSISTDEBUG_ENDJOB;

				case 0x9206: return Resource.CURRENTPAGE_TRAP_INFO;
				case 0x9207: return string.Format(Resource.HASTRANSPARENT_INFO, info);
				case 0x9208: return string.Format(Resource.HASUNFITCSTOTRAP_INFO, info);
				case 0x9209: return string.Format(Resource.HASUNDEFSPOTCOLOR_INFO, info);

				// Image errors in the 0xFFFF64xx block, all with fixed text.
				case 0xFFFF6400: return Resource.IMAGE_INVALIDCSTYPE_ERROR;
				case 0xFFFF6401: return Resource.IMAGE_INVALIDOBJTYPE_ERROR;
				case 0xFFFF6402: return Resource.IMAGE_INVALIDCTM_ERROR;
				case 0xFFFF6403: return Resource.IMAGE_INVALIDIMAGEPARAM_ERROR;
				case 0xFFFF6404: return Resource.IMAGE_NEWOBJMEMBEROVERLOAD_ERROR;
				case 0xFFFF6405: return Resource.IMAGE_TRAPOBJARRAYOVERLOAD_ERROR;
				case 0xFFFF6406: return Resource.IMAGE_NOEDGEDOINGIMAGETRAP_ERROR;
				case 0xFFFF6407: return Resource.IMAGE_READORGVALIDDATA_ERROR;
				case 0xFFFF6408: return Resource.IMAGE_INCORPNULL_ERROR;
				case 0xFFFF6409: return Resource.IMAGE_GETPNTMASKVALUEFAIL_ERROR;
				case 0xFFFF640A: return Resource.IMAGE_GETPNTIMAGEVALUEFAIL_ERROR;
				case 0xFFFF640B: return Resource.IMAGE_CANNOTFINDIMGINSTANCE_ERROR;
				case 0xFFFF640C: return Resource.IMAGE_IMAGEOBJTYPEWRONG_ERROR;
				case 0xFFFF640D: return Resource.IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR;
				case 0xFFFF640E: return Resource.IMAGE_NOTFINPOINTEDOBJ;
				case 0xFFFF640F: return Resource.IMAGE_CURPNTNOTMEETBLACKTRAP;

				case 0xFFFF6500: return Resource.SHADING_NOGENNODE;
				case 0xFFFF6501: return Resource.SHADING_TYPE45_NODELINK_NULL;
				case 0xFFFF6502: return Resource.SHADING_TYPE45_NODELINK_TOOSHORT;
				case 0xFFFF6503: return Resource.SHADING_TYPE45_NOTFOUNDLINK;
				case 0xFFFF6601: return Resource.PAGE_TOOCOMPLEX_ERROR;

				//Custom defined
				case 0xFFFF1001: return Resource.FFFF1001;
				// Each resource name repeats its hex code. 0xFFFF101E through 0xFFFF1020 have no
				// case and produce no text.
				case 0xFFFF1002: return Resource.FFFF1002;
				case 0xFFFF1003: return Resource.FFFF1003;
				case 0xFFFF1004: return Resource.FFFF1004;
				case 0xFFFF1005: return Resource.FFFF1005;
				case 0xFFFF1006: return Resource.FFFF1006;
				case 0xFFFF1007: return Resource.FFFF1007;
				case 0xFFFF1008: return Resource.FFFF1008;
				case 0xFFFF1009: return Resource.FFFF1009;
				case 0xFFFF100A: return Resource.FFFF100A;
				case 0xFFFF100B: return Resource.FFFF100B;
				case 0xFFFF100C: return Resource.FFFF100C;
				case 0xFFFF100D: return Resource.FFFF100D;
				case 0xFFFF100E: return Resource.FFFF100E;
				case 0xFFFF100F: return Resource.FFFF100F;
				case 0xFFFF1010: return Resource.FFFF1010;
				case 0xFFFF1011: return Resource.FFFF1011;
				case 0xFFFF1012: return Resource.FFFF1012;
				case 0xFFFF1013: return Resource.FFFF1013;
				case 0xFFFF1014: return Resource.FFFF1014;
				case 0xFFFF1015: return Resource.FFFF1015;
				case 0xFFFF1016: return Resource.FFFF1016;
				case 0xFFFF1017: return Resource.FFFF1017;
				case 0xFFFF1018: return Resource.FFFF1018;
				case 0xFFFF1019: return Resource.FFFF1019;
				case 0xFFFF101A: return Resource.FFFF101A;
				case 0xFFFF101B: return Resource.FFFF101B;
				case 0xFFFF101C: return Resource.FFFF101C;
				case 0xFFFF101D: return Resource.FFFF101D;
				case 0xFFFF1021: return Resource.FFFF1021;
				case 0xFFFF1022: return Resource.FFFF1022;
				case 0xFFFF1023: return Resource.FFFF1023;
				
				//FCA
				case 0xFFFF2001: return Resource.FFFF2001;
				// In this block only 0xFFFF2002–2007 and 0xFFFF2010–2013 use info; the rest have
				// fixed text.
				case 0xFFFF2002: return string.Format(Resource.FFFF2002, info);
				case 0xFFFF2003: return string.Format(Resource.FFFF2003, info);
				case 0xFFFF2004: return string.Format(Resource.FFFF2004, info);
				case 0xFFFF2005: return string.Format(Resource.FFFF2005, info);
				case 0xFFFF2006: return string.Format(Resource.FFFF2006, info);
				case 0xFFFF2007: return string.Format(Resource.FFFF2007, info);
				case 0xFFFF2008: return Resource.FFFF2008;
				case 0xFFFF2009: return Resource.FFFF2009;
				case 0xFFFF200A: return Resource.FFFF200A;
				case 0xFFFF200B: return Resource.FFFF200B;
				case 0xFFFF200C: return Resource.FFFF200C;
				case 0xFFFF200D: return Resource.FFFF200D;
				case 0xFFFF200E: return Resource.FFFF200E;
				case 0xFFFF200F: return Resource.FFFF200F;
				case 0xFFFF2010: return string.Format(Resource.FFFF2010, info);
				case 0xFFFF2011: return string.Format(Resource.FFFF2011, info);
				case 0xFFFF2012: return string.Format(Resource.FFFF2012, info);
				case 0xFFFF2013: return string.Format(Resource.FFFF2013, info);

				// These codes still begin with 0xFFFF, so GetErrType reports them as errors.
				case 0xFFFFF025: return Resource.PDF_TransFileWhenPDFColor;
				case 0xFFFFF026: return Resource.PDF_OverprintFileWhenPDFColor;
				case 0xFFFFF027: return Resource.PDF_SepFileWhenPDFColor;
			}
			// Reached by every code without a case, whatever its severity.
			return string.Empty;
		}
	}
	#endregion	
}
