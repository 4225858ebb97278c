/*
 * Defines status codes for errors, warnings and info messages as UInt32 constants, grouped into
 * numeric bands so that callers can classify a code by comparing it with range bounds. Error codes
 * have 0xFFFF (or 0xEEEE for the ICC wrapper group) in their high 16 bits. Warnings occupy 0x8001
 * to 0x8013, and info codes sit in 0x91xx to 0x94xx, plus a zero debug code. There are no methods
 * and no state. C# inlines const values into every assembly that references them, so changing a
 * value also requires recompiling those assemblies.
 */
using System;

namespace Beldevo.Rip.Reportinfo
{
    /// <summary>
    /// Summary description for ERRORWARNINGINFO.
    /// </summary>
    public static class RipError
    {
        // the value below must be larger than 65536 and less than 32bit's max number, and it
        // cann't be changed ,otherwise the error and warning code in JTP will be wrong
        public const UInt32 USER_TERMINATED_ERROR			= 0xFFFF0000;
        /// <summary>
        /// USER_TERMINATED_ERROR (0xFFFF0000) and this code (0xFFFF0001) sit below MIN_RIP_ERROR,
        /// so a comparison against the MIN/MAX_RIP_ERROR bounds does not count either of them as a
        /// RIP error.
        /// </summary>
        public const UInt32 ALLREQUIREDPAGESOUTPUT_ERROR		= 0xFFFF0001;

        //¿⁄÷®£⁄“˝«Ê¥ÌŒÛ¬Î
        public const UInt32 MIN_RIP_ERROR					= 0xFFFF1000; 
        /// <summary>
        /// In decimal the bounds are 0xFFFF1000 = 4294905856 and 0xFFFFF100 = 4294963456. Every
        /// 0xFFFF1xxx through 0xFFFF6xxx code below lies between them, and so does every 0xFFFFF0xx
        /// PDF code. The 0xEEEE000x ICC wrapper codes fall below the lower bound.
        /// </summary>
        public const UInt32 MAX_RIP_ERROR					= 0xFFFFF100; // Errors between min and max are rip error

        //PostScript¥ÌŒÛ¬Î
        public const UInt32 VMerror_PSERROR					= 0xFFFF1001;
        public const UInt32 configurationerror_PSERROR		= 0xFFFF1002;
        public const UInt32 dictfull_PSERROR					= 0xFFFF1003;
        public const UInt32 dictstackoverflow_PSERROR		= 0xFFFF1004;
        public const UInt32 dictstackunderflow_PSERROR		= 0xFFFF1005;
        public const UInt32 execstackoverflow_PSERROR		= 0xFFFF1006;
        public const UInt32 interrupt_PSERROR				= 0xFFFF1007;
        public const UInt32 invalidaccess_PSERROR			= 0xFFFF1008;
        public const UInt32 invalidcontext_PSERROR			= 0xFFFF1009;
        public const UInt32 invalidexit_PSERROR				= 0xFFFF100A;
        public const UInt32 invalidfileaccess_PSERROR		= 0xFFFF100B;
        public const UInt32 invalidfont_PSERROR				= 0xFFFF100C;
        public const UInt32 invalidid_PSERROR				= 0xFFFF100D;
        public const UInt32 invalidrestore_PSERROR			= 0xFFFF100E;
        public const UInt32 ioerror_PSERROR					= 0xFFFF100F;
        public const UInt32 limitcheck_PSERROR				= 0xFFFF1010;
        public const UInt32 nocurrentpoint_PSERROR			= 0xFFFF1011;
        public const UInt32 rangecheck_PSERROR				= 0xFFFF1012;
        public const UInt32 stackoverflow_PSERROR			= 0xFFFF1013;
        public const UInt32 stackunderflow_PSERROR			= 0xFFFF1014;
        public const UInt32 syntaxerror_PSERROR				= 0xFFFF1015;
        public const UInt32 timeout_PSERROR					= 0xFFFF1016;
        public const UInt32 typecheck_PSERROR				= 0xFFFF1017;
        public const UInt32 undefined_PSERROR				= 0xFFFF1018;
        public const UInt32 undefinedfilename_PSERROR		= 0xFFFF1019;
        public const UInt32 undefinedresource_PSERROR 		= 0xFFFF101A;
        public const UInt32 undefinedresult_PSERROR			= 0xFFFF101B;
        public const UInt32 unmatchedmark_PSERROR			= 0xFFFF101C;
        public const UInt32 unregistered_PSERROR				= 0xFFFF101D;
        public const UInt32 MIN_PSERROR						= 0xFFFF1001; 
        /// <summary>
        /// PSERROR_NUMBER evaluates to 0xFFFF101D - 0xFFFF1001 + 1 = 0x1D = 29, one for each code
        /// declared above. It is a checked constant expression, so a MIN_PSERROR greater than
        /// MAX_PSERROR would fail to compile instead of wrapping.
        /// </summary>
        public const UInt32 MAX_PSERROR						= 0xFFFF101D;
        /// <summary>
        /// quit, stop and exit take 0xFFFF1021 to 0xFFFF1023, past MAX_PSERROR, which leaves
        /// 0xFFFF101E to 0xFFFF1020 unassigned. These three are not counted in PSERROR_NUMBER, but
        /// they still lie inside the RIP error range.
        /// </summary>
        public const UInt32 quit_PSERROR						= 0xFFFF1021;
        public const UInt32 stop_PSERROR                     = 0xFFFF1022;
        public const UInt32 exit_PSERROR                     = 0xFFFF1023;      
        //for system
        public const UInt32 PSERROR_NUMBER					= MAX_PSERROR-MIN_PSERROR+1;

        //PostScript interpreter¥ÌŒÛ¬Î
        public const UInt32 INSUFFICIENTMEMORY_ERROR			= 0xFFFF2001;
        /// <summary>
        /// The interpreter and system codes count up from 0xFFFF2001 to 0xFFFF2021, which is 33
        /// values. The ICC wrapper group declared partway through uses its own 0xEEEE prefix and
        /// takes no slot in this sequence.
        /// </summary>
        public const UInt32 OPENFILE_ERROR					= 0xFFFF2002;
        public const UInt32 READFILE_ERROR                   = 0xFFFF2003;
        public const UInt32 WRITEFILE_ERROR                  = 0xFFFF2004;
        public const UInt32 SEEKFILE_ERROR                   = 0xFFFF2005;
        public const UInt32 FAILLOADLIBRARY_ERROR			= 0xFFFF2006;
        public const UInt32 ILLEGALDLLFUNCTION_ERROR			= 0xFFFF2007;
        public const UInt32 NAMESTRINGBUFFER_ERROR			= 0xFFFF2008;
        public const UInt32 USERNAMETABLE_ERROR				= 0xFFFF2009;
        public const UInt32 USERNAMESTRINGBUFFER_ERROR		= 0xFFFF200A;
        public const UInt32 PATHBUFFER_OVERFLOW_ERROR		= 0xFFFF200B;
        public const UInt32 ENDPS3DATA_ERROR					= 0xFFFF200C;
        public const UInt32 INTERNAL_ERROR					= 0xFFFF200D;
        public const UInt32 ILLEGALDOTSHAP_ERROR				= 0xFFFF200E;
        public const UInt32 NULLVECTBMP_ERROR				= 0xFFFF200F;
        public const UInt32 FONT_ABSENT_ERROR				= 0xFFFF2010;
        public const UInt32 FONT_ABSENTCHAR_ERROR			= 0xFFFF2011;
        public const UInt32 FONT_ABSENTFile_ERROR			= 0xFFFF2012;
        public const UInt32 RESOURCE_ABSENT_ERROR			= 0xFFFF2013;
        public const UInt32 REPORT_INCORRECTIMAGETIME_ERROR  = 0xFFFF2014;		
        public const UInt32 RIP_OUTOFDATE_ERROR              = 0xFFFF2015;
        public const UInt32 WRONGBGTYPE_RGBTOCMYK_ERROR		= 0xFFFF2016;
        public const UInt32 WRONGMAXBLACK_RGBTOCMYK_ERROR    = 0xFFFF2017;
        public const UInt32 WRONGMAXINK_RGBTOCMYK_ERROR      = 0xFFFF2018;
        public const UInt32 ICCWRAPPER_INTERNAL_ERROR		= 0xFFFF2019; // not used by outside, include some error case, use defined in ICCwrapper_Interface.h|
        /// <summary>
        /// Unlike the detail codes that follow, ICC wrapper load and internal failures keep the
        /// 0xFFFF2xxx numbering, so they fall inside the RIP error range.
        /// </summary>
        public const UInt32 ICCWRAPPER_LOADLIB_ERROR			= 0xFFFF201A;
        public const UInt32 UNKNOWNCMSMODULE_ERROR			= 0xFFFF201B;

        /// <summary>
        /// 0xEEEE0001 is 4008574977. That is well above 65536 but below MIN_RIP_ERROR, so these
        /// five codes fail a RIP range test even though they are errors.
        /// </summary>
        public const UInt32 ICCWRAPPER_INVALID_PARAMETERS	= 0xEEEE0001; //- some code as IMAGE_COLORSPACE_INVALID_PARAMETERS
        public const UInt32 ICCWRAPPER_CREATEICCINST_ERROR	= 0xEEEE0002; //- some code as IMAGE_COLORSPACE_CREATEICCINST_ERROR
        public const UInt32 ICCWRAPPER_NOPROFILE_ERRROR		= 0xEEEE0003; //- some code as IMAGE_COLORSPACE_NOPROFILE_ERRROR
        public const UInt32 ICCWRAPPER_INVALID_EMBEDDED		= 0xEEEE0004; //- some code as IMAGE_COLORSPACE_INVALID_EMBEDDED
        public const UInt32 ICCWRAPPER_CORRECTCOLOR_ERROR	= 0xEEEE0005; //- some code as IMAGE_COLORSPACE_CORRECTCOLOR_ERROR

        /// <summary>
        /// Numbering resumes at 0xFFFF201C, right after UNKNOWNCMSMODULE_ERROR at 0xFFFF201B, and
        /// ends at 0xFFFF2021. Within this class the next unused value in the block is 0xFFFF2022.
        /// </summary>
        public const UInt32 INVALID_PAGE_NUMBER_ERROR		= 0xFFFF201C;
        public const UInt32 MODULE_LOWER_VERSION_ERROR		= 0xFFFF201D;
        public const UInt32 MIX_PAGE_SIZE_ERROR				= 0xFFFF201E;
        public const UInt32 ABORT_RGB_JOB_ERROR				= 0xFFFF201F;
        public const UInt32 ILLEGAL_PAGE_SIZE_ERROR			= 0xFFFF2020;
        public const UInt32 FONT_EMBEDDED_FORBIDDEN_ERROR	= 0xFFFF2021;
        /// <summary>
        /// The PDF codes start at 0xFFFFF001, above every other family yet below MAX_RIP_ERROR
        /// (0xFFFFF100). The band therefore holds at most 255 codes, 0xFFFFF001 to 0xFFFFF0FF, and
        /// it currently reaches 0xFFFFF027.
        /// </summary>
        public const UInt32 PDF_DataType_ERROR                      = 0xFFFFF001;
        public const UInt32 PDF_DataNotEnough_ERROR      = 0xFFFFF002;
        public const UInt32 PDF_OPNotEnough_ERROR          = 0xFFFFF003;
        public const UInt32 PDF_Decode_ERROR                        = 0xFFFFF004;
        public const UInt32 PDF_UnknowSecHandle_ERROR     = 0xFFFFF005;
        public const UInt32 PDF_IncorrectPassword_ERROR   = 0xFFFFF006;
        public const UInt32 PDF_FailLoadDLL_ERROR              = 0xFFFFF007;
        public const UInt32 PDF_NoMemory_ERROR                     = 0xFFFFF008;
        public const UInt32 PDF_Application_ERROR             = 0xFFFFF009;
        public const UInt32 PDF_OpenFile_ERROR                       = 0xFFFFF00A;
        public const UInt32 PDF_OutputPS_ERROR                       = 0xFFFFF00B;
        public const UInt32 PDF_IllegalFont_ERROR                     = 0xFFFFF00C;
        public const UInt32 PDF_IllegalCS_ERROR                        = 0xFFFFF00D;
        public const UInt32 PDF_IllegalGS_ERROR                        = 0xFFFFF00E;
        public const UInt32 PDF_IllegalXObj_ERROR                      = 0xFFFFF00F;
        public const UInt32 PDF_IllegalPattern_ERROR                  = 0xFFFFF010;
        public const UInt32 PDF_IllegalShading_ERROR                  = 0xFFFFF011;
        public const UInt32 PDF_IllegalFunc_ERROR                     = 0xFFFFF012;
        public const UInt32 PDF_IllegalEncoding_ERROR                = 0xFFFFF013;
        public const UInt32 PDF_IllegalHalftone_ERROR                = 0xFFFFF014;
        public const UInt32 PDF_ResUnRegister_ERROR                   = 0xFFFFF015;
        public const UInt32 PDF_UnsupportT3Img_ERROR                 = 0xFFFFF016;
        public const UInt32 PDF_UndefColorSpace_ERROR               = 0xFFFFF017;
        public const UInt32 PDF_LoseRequiredEntry_ERROR            = 0xFFFFF018;
        public const UInt32 PDF_ScanToken_ERROR                       = 0xFFFFF019;
        public const UInt32 PDF_IllegalCMap_ERROR                     = 0xFFFFF01A;
        public const UInt32 PDF_IllegalFile_ERROR                      = 0xFFFFF01B;
        public const UInt32 PDF_InvalidFileAccess_ERROR            = 0xFFFFF01C;
        public const UInt32 PDF_InvalidCatalog_ERROR                = 0xFFFFF01D;
        public const UInt32 PDF_InvalidPage_ERROR                      = 0xFFFFF01E;
        public const UInt32 PDF_InvalidOperator_ERROR                = 0xFFFFF01F;
        public const UInt32 PDF_StreamIsClosed_ERROR                = 0xFFFFF020;
        public const UInt32 PDF_IllegalFilterName_ERROR            = 0xFFFFF021;
        public const UInt32 PDF_OperandStackData_ERROR            = 0xFFFFF022;
        public const UInt32 PDF_ResourceFinding_ERROR               = 0xFFFFF023;


        /// <summary>
        /// These four entries drop the _ERROR suffix but continue the same sequence, from
        /// 0xFFFFF024 to 0xFFFFF027, so they are still classified as RIP errors by range.
        /// </summary>
        public const UInt32 PDF_TransFileWhenPartialScreen = 0xFFFFF024;
        public const UInt32 PDF_TransFileWhenPDFColor = 0xFFFFF025;
        public const UInt32 PDF_OverprintFileWhenPDFColor = 0xFFFFF026;
        public const UInt32 PDF_SepFileWhenPDFColor = 0xFFFFF027;


        //gen output pdf error
        public const UInt32 GENPDF_CatalogIsNull_ERROR					= 0xFFFF3000;
        /// <summary>
        /// The output-PDF block starts at 0xFFFF3000 rather than xx01 as the other families do, and
        /// runs without gaps to 0xFFFF300E, which is 15 codes.
        /// </summary>
        public const UInt32 GENPDF_PageContentsCallGetData_ERROR			= 0xFFFF3001;
        public const UInt32 GENPDF_CurrentPageIsNull_ERROR				= 0xFFFF3002;
        public const UInt32 GENPDF_OutputPDFCreateFile_ERROR				= 0xFFFF3003;
        public const UInt32 GENPDF_OutputPDFGetFileName_ERROR			= 0xFFFF3004;
        public const UInt32 GENPDF_CompressType_ERROR					= 0xFFFF3005;
        public const UInt32 GENPDF_PageMediaBoxIsNull_ERROR				= 0xFFFF3006;
        public const UInt32 GENPDF_PageParentIsNull_ERROR				= 0xFFFF3007;
        public const UInt32 GENPDF_PageResourceIsNull_ERROR				= 0xFFFF3008;
        public const UInt32 GENPDF_PagesKidsIsNull_ERROR					= 0xFFFF3009;
        public const UInt32 GENPDF_PagesLeafKidsISNull_ERROR				= 0xFFFF300A;
        public const UInt32 GENPDF_PagesTreeCreateSepDict_ERROR			= 0xFFFF300B;

        public const UInt32 GENPDF_UnknownDcsFormat_ERROR				= 0xFFFF300C;
        public const UInt32 GENPDF_ShadingSrcDataRead_ERROR				= 0xFFFF300D;
        public const UInt32 GENARATE_NCOLOR_SAMPLEPOINT_ERROR             = 0xFFFF300E;
        //trap error                                                      
        public const UInt32 TRAP_MEMORY_ALLOCATION_ERROR		    = 0xFFFF4001;
        /// <summary>
        /// Trap errors in this band run from 0xFFFF4001 to 0xFFFF400B (11 codes). The internal and
        /// unknown codes jump to 0xFFFF4100, which leaves 0xFFFF400C to 0xFFFF40FF free.
        /// </summary>
        public const UInt32 TRAP_PROTECTION_FAULT_ERROR			= 0xFFFF4002;
        public const UInt32 TRAP_BAD_PARAM_FILE_ERROR			= 0xFFFF4003;
        public const UInt32 TRAP_INVALID_PARAM_ERROR			    = 0xFFFF4004;
        public const UInt32 TRAP_INVALID_HANDLE_ERROR			    = 0xFFFF4005;
        public const UInt32 TRAP_INVALID_FOLDER			        = 0xFFFF4006;
        public const UInt32 TRAP_COPYFILE_FAILED			        = 0xFFFF4007;
        public const UInt32 TRAP_TIOFILECREATION_FAILED			= 0xFFFF4008;
        public const UInt32 TRAP_TIOFILEWRITING_FAILED			= 0xFFFF4009;
        public const UInt32 TRAP_OPEN_LTC_ERROR                 = 0xFFFF400A;
        public const UInt32 TRAP_READ_LTC_ERROR                 = 0xFFFF400B;
        /// <summary>
        /// TRAP_INTERNAL_ERROR and TRAP_UNKNOWN_ERROR are consecutive at 0xFFFF4100 and 0xFFFF4101,
        /// apart from the numbered trap failures above.
        /// </summary>
        public const UInt32 TRAP_INTERNAL_ERROR					= 0xFFFF4100;
        public const UInt32 TRAP_UNKNOWN_ERROR					= 0xFFFF4101;
        //ppml error                                                      
        public const UInt32 PPML_IsPDFButNotVDX_ERROR			= 0xFFFF5000;
        /// <summary>
        /// PPML codes run from 0xFFFF5000 to 0xFFFF500A, then continue at 0xFFFF5010, because these
        /// literals are hex. Values 0xFFFF500B to 0xFFFF500F are not assigned.
        /// </summary>
        public const UInt32 PPML_DataType_ERROR					= 0xFFFF5001;
        public const UInt32 PPML_UnkownDataFormat_ERROR			= 0xFFFF5002;
        public const UInt32 PPML_ProhibitedDataFormat_ERROR		= 0xFFFF5003;
        public const UInt32 PPML_InvalidMarkData_ERROR			= 0xFFFF5004;
        public const UInt32 PPML_LackRequiredAttr_ERROR			= 0xFFFF5005;
        public const UInt32 PPML_NotMatchMark_ERROR				= 0xFFFF5006;
        public const UInt32 PPML_InvalidScope_ERROR				= 0xFFFF5007;
        public const UInt32 PPML_OutOfRange_ERROR				= 0xFFFF5008;
        public const UInt32 PPML_InvalidURI_ERROR				= 0xFFFF5009;
        public const UInt32 PPML_PPMLParser_ERROR				= 0xFFFF500A;
        public const UInt32 PPML_FoundProhibitedElement_ERROR	= 0xFFFF5010;
        public const UInt32 PPML_NotBeSupportedFormat_ERROR		= 0xFFFF5011;
        public const UInt32 PPML_NotBeSupportedVersion_ERROR		= 0xFFFF5012;
        public const UInt32 PPML_IllegalTicketFormat_ERROR		= 0xFFFF5013;
        public const UInt32 PPML_IllegalDimension_ERROR			= 0xFFFF5014;
        public const UInt32 PPML_IllegalPosition_ERROR			= 0xFFFF5015;
        public const UInt32 PPML_IllegalRectangle_ERROR			= 0xFFFF5016;
        public const UInt32 PPML_IllegalMatrix_ERROR				= 0xFFFF5017;
        public const UInt32 PPML_InsertOccurrenceFailure_ERROR	= 0xFFFF5018;
        public const UInt32 PPML_FoundOccurrenceFailure_ERROR	= 0xFFFF5019;
        public const UInt32 PPML_InsertBindingFailure_ERROR		= 0xFFFF501A;
        public const UInt32 PPML_Context_ERROR					= 0xFFFF501B;
        public const UInt32 PPML_UnknownSubset_ERROR				= 0xFFFF501C;
        public const UInt32 PPML_NonstandardVDX_ERROR			= 0xFFFF501D;
        public const UInt32 PPML_DisallowedInStrictVDX_ERROR		= 0xFFFF501E;
        public const UInt32 PPML_UTF8toUnicodeFailure_ERROR		= 0xFFFF501F;
        public const UInt32 PPML_UnicodeToANSIFailure_ERROR		= 0xFFFF5020;
        public const UInt32 PPML_DownloadFileFailure_ERROR		= 0xFFFF5021;
        public const UInt32 PPML_IllegalFileName_ERROR			= 0xFFFF5022;
        public const UInt32 PPML_AbsentContentFile_ERROR			= 0xFFFF5023;
        /// <summary>
        /// Despite its PDF_ prefix, this code continues the PPML sequence at 0xFFFF5024, so a test
        /// for the 0xFFFF5xxx band groups it with the PPML errors.
        /// </summary>
        public const UInt32 PDF_Incompatible_Vesion  = 0xFFFF5024; 
        /// <summary>
        /// The four MAXREPORT_* entries are int counts of 64, not status codes, and they take no
        /// part in any of the value ranges.
        /// </summary>
        public const int MAXREPORT_ABSENTFONT_NUM			= 64;
        public const int MAXREPORT_ABSENTCHAR_NUM			= 64;
        public const int MAXREPORT_ABSENTCHARFONT_NUM		= 64;
        public const int MAXREPORT_ABSENTFILE_NUM			= 64;

        //warning code
        public const UInt32 FONT_SUBSTITUTE_WARNING				= 0x00008001;
        /// <summary>
        /// Warnings run without gaps from 0x8001 to 0x8013, which is 19 codes. 0x8013 is 32787,
        /// below 65536, so no warning can equal an error code with its 0xFFFF or 0xEEEE high half.
        /// </summary>
        public const UInt32 FONT_ABSENTCHAR_WARNING				= 0x00008002;
        public const UInt32 ABSENTFILE_WARNING					= 0x00008003;
        public const UInt32 RESOURCE_ABSENT_WARNING				= 0x00008004;
        public const UInt32 REPORT_INCORRECTIMAGETIME_WARNING	= 0x00008005;		
        public const UInt32 USING_CMYKGRAY_WHEN_NCOLOR_OUTPUT_WARNING	
            = 0x00008006;
        public const UInt32 REPORT_TRANSFILE_WHEN_PARTIAL_SCREEN_WARNING = 0x00008007;
        public const UInt32 FONT_EMBEDDED_FORBIDDEN_WARNING				 = 0x00008008;	
        public const UInt32 REPORT_TEANSFILE_WHEN_PDFCOLOR_WARNING              = 0x00008009;
        /// <summary>
        /// Lower-case 0x0000800a is the same value as 0x800A; the sequence continues at 0x800B
        /// below with no gap.
        /// </summary>
        public const UInt32 REPORT_OVERPRINTFILE_WHEN_PDFCOLOR_WARNING          = 0x0000800a;

        public const UInt32 REPORT_HASGRAYG_BUTNOICCTRANSFER_WARNING            = 0x0000800B;
        public const UInt32 REPORT_HASGRAYIM_BUTNOICCTRANSFER_WARNING           = 0x0000800C;
        public const UInt32 REPORT_HASRGBG_BUTNOICCTRANSFER_WARNING             = 0x0000800D;
        public const UInt32 REPORT_HASRGBIM_BUTNOICCTRANSFER_WARNING            = 0x0000800E;
        public const UInt32 REPORT_HASCMYKG_BUTNOICCTRANSFER_WARNING            = 0x0000800F;
        public const UInt32 REPORT_HASCMYKIM_BUTNOICCTRANSFER_WARNING           = 0x00008010;
        public const UInt32 REPORT_HASLABG_BUTNOICCTRANSFER_WARNING             = 0x00008011;
        public const UInt32 REPORT_HASLABIM_BUTNOICCTRANSFER_WARNING            = 0x00008012;
        public const UInt32 REPORT_NOICCTRANSFERINPAGE_WARNING                  = 0x00008013;

        //info                                                            
        public const UInt32 FONT_LOAD_SUCCESS_INFO				= 0x00009101;
        /// <summary>
        /// The second hex digit groups the info codes: 0x91xx for font loading, 0x92xx for job and
        /// page reports, 0x93xx for byte and progress reports, and 0x94xx for the demo notice. Each
        /// group starts at xx01.
        /// </summary>
        public const UInt32 FONT_LOAD_FAIL_INFO					= 0x00009102;
        public const UInt32 FONT_LOAD_FONTNUMBER_INFO			= 0x00009103;
        public const UInt32 JOB_PAGESIZE_INFO					= 0x00009201;
        public const UInt32 JOB_PLATE_INFO						= 0x00009202;
        public const UInt32 JOB_GRAYPAGE_INFO					= 0x00009203;
        public const UInt32 JOB_TOTALPAGENUMBER_INFO				= 0x00009204;
        public const UInt32 JOB_PAGEORIETATION_INFO				= 0x00009205;	
        public const UInt32 REPORT_CURRENTPAGE_TRAP_INFO			= 0x00009206;
        public const UInt32 REPORT_HASTRANSPARENT_INFO			= 0x00009207;	
        public const UInt32 REPORT_HASUNFITCSTOTRAP_INFO			= 0x00009208;
        public const UInt32 REPORT_HASUNDEFSPOTCOLOR_INFO		= 0x00009209;	
        public const UInt32 REPORT_BEGINADJUSTOBJECTEDGE_INFO	= 0x0000920A;	
        public const UInt32 REPORT_BEGINTRAPPING_INFO			= 0x0000920B;	
        public const UInt32 REPORT_READBYTES_INFO				= 0x00009301;		
        public const UInt32 REPORT_WRITEDBYTES_INFO				= 0x00009302;		
        public const UInt32 REPORT_PLATEFIRST_PS3PROGRESS_INFO	= 0x00009303;		
        public const UInt32 REPORT_SEGMENTFIRST_PS3PROGRESS_INFO = 0x00009304;		
        public const UInt32 REPORT_CURRENT_PAGENUMBER_INFO		= 0x00009305;		
        public const UInt32 REPORT_TRAPPROGRESS_INFO				= 0x00009306;	
        /// <summary>
        /// The debug code is 0, which lies outside every 0x9xxx info group, so a range test on the
        /// info groups does not find it.
        /// </summary>
        public const UInt32 REPORT_DEBUG_INFO					= 0x00000000;	
        public const UInt32 RIP_DEMO_REMAININGDAYS_INFO			= 0x00009401;
        //trap error                                                      
        //traprect.cpp and traprect.h portion                             
        public const UInt32 TRAP_PATH_INTERSECT_ERROR			= 0xFFFF6001;
        /// <summary>
        /// The second trap band uses 0xFFFF6xxx, with sub-blocks chosen by the lower digits:
        /// 6001–6011 for paths, 6100–6202 for color spaces, 6300, 6400–640F for images, 6500–6503
        /// for shading and 6601 for the page.
        /// </summary>
        public const UInt32 TRAP_PATH_RECREATE_ERROR				= 0xFFFF6002;
        public const UInt32 TRAP_PATH_CNFVERV_ERROR				= 0xFFFF6003;
        public const UInt32 TRAP_PATH_VECNOTEDGE_ERROR			= 0xFFFF6004;
        public const UInt32 TRAP_PATH_NORMGENEDGE_ERROR			= 0xFFFF6005;
        public const UInt32 TRAP_PATH_ITGENEDGE_ERROR			= 0xFFFF6006;
        public const UInt32 TRAP_PATH_SUBGENEDGE_ERROR			= 0xFFFF6007;
        public const UInt32 TRAP_PATH_UNIONGENEDGE_ERROR			= 0xFFFF6008;
        /// <summary>
        /// PATH_CONSTRUCTOR_ERROR has no TRAP_ prefix, but it completes the 0xFFFF6001–0xFFFF6009
        /// run and so falls in the same bands.
        /// </summary>
        public const UInt32 PATH_CONSTRUCTOR_ERROR				= 0xFFFF6009;
        //pathobject.cpp and pathobject.h                                 
        public const UInt32 TRAP_PROCESSPATH_FAIL				= 0xFFFF6010;
        /// <summary>
        /// 0xFFFF6010 is hex, so it does not follow 0xFFFF6009 directly; 0xFFFF600A to 0xFFFF600F
        /// remain unassigned.
        /// </summary>
        public const UInt32 TRAP_OUTPUT_NULLCLIPPATH_ERROR	    = 0xFFFF6011;
        //trappingcs.cpp               
        public const UInt32 TRAP_INCORPORATECS_SAMPLEPOINT_ERROR = 0xFFFF6100;
        /// <summary>
        /// The color-space codes skip from 0xFFFF6100 to 0xFFFF6200 and continue to 0xFFFF6202;
        /// ASSISTDEBUG_ENDJOB at 0xFFFF6300 still falls in the RIP error range by value.
        /// </summary>
        public const UInt32 TRAP_COMPUTEOPCS_ERROR               = 0xFFFF6200;
        public const UInt32 TRAP_INCORPORATECS_SEPNUMBER_ERROR	= 0xFFFF6201;
        public const UInt32 TRAP_ALLSEP_INVALID					= 0xFFFF6202;
        public const UInt32 ASSISTDEBUG_ENDJOB					= 0xFFFF6300;
        //for imagetrapping                                               
        public const UInt32 TRAP_IMAGE_INVALIDCSTYPE_ERROR       = 0xFFFF6400;
        /// <summary>
        /// The image-trapping codes fill 0xFFFF6400 to 0xFFFF640F, 16 consecutive values, so the
        /// next one in this sub-block would need 0xFFFF6410.
        /// </summary>
        public const UInt32 TRAP_IMAGE_INVALIDOBJTYPE_ERROR      = 0xFFFF6401;  //imageobjtype  
        public const UInt32 TRAP_IMAGE_INVALIDCTM_ERROR          = 0xFFFF6402;
        public const UInt32 TRAP_IMAGE_INVALIDIMAGEPARAM_ERROR   = 0xFFFF6403;
        public const UInt32 TRAP_IMAGE_NEWOBJMEMBEROVERLOAD_ERROR= 0xFFFF6404;
        public const UInt32 TRAP_IMAGE_TRAPOBJARRAYOVERLOAD_ERROR= 0xFFFF6405;
        public const UInt32 TRAP_IMAGE_NOEDGEDOINGIMAGETRAP_ERROR= 0xFFFF6406;
        public const UInt32 TRAP_IMAGE_READORGVALIDDATA_ERROR    = 0xFFFF6407;
        public const UInt32 TRAP_IMAGE_INCORPNULL_ERROR          = 0xFFFF6408;
        public const UInt32 TRAP_IMAGE_GETPNTMASKVALUEFAIL_ERROR = 0xFFFF6409;
        public const UInt32 TRAP_IMAGE_GETPNTIMAGEVALUEFAIL_ERROR= 0xFFFF640A;
        public const UInt32 TRAP_IMAGE_CANNOTFINDIMGINSTANCE_ERROR=0xFFFF640B;
        public const UInt32 TRAP_IMAGE_IMAGEOBJTYPEWRONG_ERROR   = 0xFFFF640C;
        public const UInt32 TRAP_IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR= 0xFFFF640D;
        public const UInt32 TRAP_IMAGE_NOTFINPOINTEDOBJ          = 0xFFFF640E;
        public const UInt32 TRAP_IMAGE_CURPNTNOTMEETBLACKTRAP    = 0xFFFF640F;
        //doing shading                                                   
        //backgroundgen.cpp                                               
        public const UInt32 TRAP_SHADING_NOGENNODE               = 0xFFFF6500;
        //generatenode45.cpp                                              
        public const UInt32 TRAP_SHADING_TYPE45_NODELINK_NULL    = 0xFFFF6501;
        /// <summary>
        /// 0xFFFF6601 is the highest trap code and is still far below MAX_RIP_ERROR (0xFFFFF100).
        /// </summary>
        public const UInt32 TRAP_SHADING_TYPE45_NODELINK_TOOSHORT= 0xFFFF6502;
        public const UInt32 TRAP_SHADING_TYPE45_NOTFOUNDLINK     = 0xFFFF6503;
        public const UInt32 TRAP_PAGE_TOOCOMPLEX_ERROR    =   0xFFFF6601;
    }
}
