/*
 * Lists the uint codes a RIP reports, split by value: 0xffffxxxx for errors, 0xeeee000x for ICC
 * wrapper errors, 0x8001 to 0x8013 for warnings, 0x9xxx for information and zero for debug output.
 * Among the errors, the hex digit after ffff groups them by name prefix: 1 for PostScript, 2 for
 * general, 3 for PDF generation, 4 and 6 for trapping, 5 for PPML and f for PDF reading. The
 * constants are plain values with no checks, so nothing prevents two groups from sharing a number.
 * The MIN and MAX pairs give ranges for inclusive comparisons.
 */
using System;

namespace Beldevo.Rip.Reportinfo
{
    public static class RipError
    {
        /// <summary>
        /// Both of these sit below MIN_RIP_ERROR, so an inclusive test from MIN_RIP_ERROR to
        /// MAX_RIP_ERROR does not count them.
        /// </summary>
        public const UInt32 USER_TERMINATED_ERROR = 0xffff0000;
        public const UInt32 ALLREQUIREDPAGESOUTPUT_ERROR = 0xffff0001;

        /// <summary>
        /// Inclusive bounds of the span that holds the PostScript, general, GENPDF, trap, PPML and
        /// PDF codes. For example, 0xffff2002 and 0xfffff027 fall inside, while 0xffff0000, the
        /// 0xeeee000x codes and every warning or info code fall outside. As Int32 these values are
        /// negative (0xffff1000 is -61440), so comparisons must stay unsigned.
        /// </summary>
        public const UInt32 MIN_RIP_ERROR = 0xffff1000;
        public const UInt32 MAX_RIP_ERROR = 0xfffff100;
        /// <summary>
        /// PostScript errors are numbered without gaps from 0xffff1001 to 0xffff101D, so a code
        /// minus MIN_PSERROR gives a zero-based index from 0 to 28.
        /// </summary>
        public const UInt32 VMerror_PSERROR = 0xffff1001;
        public const UInt32 configurationerror_PSERROR = 0xffff1002;
        public const UInt32 dictfull_PSERROR = 0xffff1003;
        public const UInt32 dictstackoverflow_PSERROR = 0xffff1004;
        public const UInt32 dictstackunderflow_PSERROR = 0xffff1005;
        public const UInt32 execstackoverflow_PSERROR = 0xffff1006;
        public const UInt32 interrupt_PSERROR = 0xffff1007;
        public const UInt32 invalidaccess_PSERROR = 0xffff1008;
        public const UInt32 invalidcontext_PSERROR = 0xffff1009;
        public const UInt32 invalidexit_PSERROR = 0xffff100A;
        public const UInt32 invalidfileaccess_PSERROR = 0xffff100B;
        public const UInt32 invalidfont_PSERROR = 0xffff100C;
        public const UInt32 invalidid_PSERROR = 0xffff100D;
        public const UInt32 invalidrestore_PSERROR = 0xffff100E;
        public const UInt32 ioerror_PSERROR = 0xffff100F;
        public const UInt32 limitcheck_PSERROR = 0xffff1010;
        public const UInt32 nocurrentpoint_PSERROR = 0xffff1011;
        public const UInt32 rangecheck_PSERROR = 0xffff1012;
        public const UInt32 stackoverflow_PSERROR = 0xffff1013;
        public const UInt32 stackunderflow_PSERROR = 0xffff1014;
        public const UInt32 syntaxerror_PSERROR = 0xffff1015;
        public const UInt32 timeout_PSERROR = 0xffff1016;
        public const UInt32 typecheck_PSERROR = 0xffff1017;
        public const UInt32 undefined_PSERROR = 0xffff1018;
        public const UInt32 undefinedfilename_PSERROR = 0xffff1019;
        public const UInt32 undefinedresource_PSERROR = 0xffff101A;
        public const UInt32 undefinedresult_PSERROR = 0xffff101B;
        public const UInt32 unmatchedmark_PSERROR = 0xffff101C;
        public const UInt32 unregistered_PSERROR = 0xffff101D;

        /// <summary>
        /// These bounds must match the first and last PostScript error above. A new one appended
        /// after 0xffff101D needs MAX_PSERROR moved with it, or PSERROR_NUMBER undercounts.
        /// </summary>
        public const UInt32 MIN_PSERROR = 0xffff1001;
        public const UInt32 MAX_PSERROR = 0xffff101D;

        /// <summary>
        /// 0xffff101D minus 0xffff1001 plus 1 is 0x1D, that is 29, the number of PostScript errors.
        /// The subtraction is a constant expression, so bounds that made it overflow would fail to
        /// compile.
        /// </summary>
        public const UInt32 PSERROR_NUMBER = (MAX_PSERROR - MIN_PSERROR + 1);

        /// <summary>
        /// Numbered from 0xffff1021, past MAX_PSERROR, so these fall outside the PostScript index
        /// range and PSERROR_NUMBER but still inside the RIP error span.
        /// </summary>
        public const UInt32 quit_PSERROR = 0xffff1021;
        public const UInt32 stop_PSERROR = 0xffff1022;
        public const UInt32 exit_PSERROR = 0xffff1023;

        /// <summary>
        /// General errors run without gaps from 0xffff2001 to 0xffff2021, continuing after the ICC
        /// wrapper block below, so the next free value in this series is 0xffff2022.
        /// </summary>
        public const UInt32 INSUFFICIENTMEMORY_ERROR = 0xffff2001;
        public const UInt32 OPENFILE_ERROR = 0xffff2002;
        public const UInt32 READFILE_ERROR = 0xffff2003;
        public const UInt32 WRITEFILE_ERROR = 0xffff2004;
        public const UInt32 SEEKFILE_ERROR = 0xffff2005;
        public const UInt32 FAILLOADLIBRARY_ERROR = 0xffff2006;
        public const UInt32 ILLEGALDLLFUNCTION_ERROR = 0xffff2007;

        public const UInt32 NAMESTRINGBUFFER_ERROR = 0xffff2008;
        public const UInt32 USERNAMETABLE_ERROR = 0xffff2009;
        public const UInt32 USERNAMESTRINGBUFFER_ERROR = 0xffff200A;
        public const UInt32 PATHBUFFER_OVERFLOW_ERROR = 0xffff200B;
        public const UInt32 ENDPS3DATA_ERROR = 0xffff200C;
        public const UInt32 INTERNAL_ERROR = 0xffff200D;
        public const UInt32 ILLEGALDOTSHAP_ERROR = 0xffff200E;
        public const UInt32 NULLVECTBMP_ERROR = 0xffff200F;

        /// <summary>
        /// Font, resource, image-time and version errors continue the series from 0xffff2010 to
        /// 0xffff2015.
        /// </summary>
        public const UInt32 FONT_ABSENT_ERROR = 0xffff2010;
        public const UInt32 FONT_ABSENTCHAR_ERROR = 0xffff2011;
        public const UInt32 FONT_ABSENTFile_ERROR = 0xffff2012;
        public const UInt32 RESOURCE_ABSENT_ERROR = 0xffff2013;
        public const UInt32 REPORT_INCORRECTIMAGETIME_ERROR = 0xffff2014;
        public const UInt32 RIP_OUTOFDATE_ERROR = 0xffff2015;

        public const UInt32 WRONGBGTYPE_RGBTOCMYK_ERROR = 0xffff2016;
        public const UInt32 WRONGMAXBLACK_RGBTOCMYK_ERROR = 0xffff2017;
        public const UInt32 WRONGMAXINK_RGBTOCMYK_ERROR = 0xffff2018;

        public const UInt32 ICCWRAPPER_INTERNAL_ERROR = 0xffff2019;
        public const UInt32 ICCWRAPPER_LOADLIB_ERROR = 0xffff201a;
        public const UInt32 UNKNOWNCMSMODULE_ERROR = 0xffff201b;

        /// <summary>
        /// The 0xeeee prefix puts these below MIN_RIP_ERROR, so a RIP span test treats them as
        /// outside it.
        /// </summary>
        public const UInt32 ICCWRAPPER_INVALID_PARAMETERS = 0xeeee0001;
        public const UInt32 ICCWRAPPER_CREATEICCINST_ERROR = 0xeeee0002;
        public const UInt32 ICCWRAPPER_NOPROFILE_ERRROR = 0xeeee0003;
        public const UInt32 ICCWRAPPER_INVALID_EMBEDDED = 0xeeee0004;
        public const UInt32 ICCWRAPPER_CORRECTCOLOR_ERROR = 0xeeee0005;

        /// <summary>
        /// Resumes the 0xffff20xx series right after UNKNOWNCMSMODULE_ERROR at 0xffff201b.
        /// </summary>
        public const UInt32 INVALID_PAGE_NUMBER_ERROR = 0xffff201c;

        public const UInt32 MODULE_LOWER_VERSION_ERROR = 0xffff201d;
        public const UInt32 MIX_PAGE_SIZE_ERROR = 0xffff201e;

        public const UInt32 ABORT_RGB_JOB_ERROR = 0xffff201f;

        public const UInt32 ILLEGAL_PAGE_SIZE_ERROR = 0xffff2020;

        public const UInt32 FONT_EMBEDDED_FORBIDDEN_ERROR = 0xffff2021;

        /// <summary>
        /// PDF reading errors run without gaps from 0xfffff001 to 0xfffff027, 39 values, all below
        /// MAX_RIP_ERROR at 0xfffff100.
        /// </summary>
        public const UInt32 PDF_DataType_ERROR = 0xfffff001;
        public const UInt32 PDF_DataNotEnough_ERROR = 0xfffff002;
        public const UInt32 PDF_OPNotEnough_ERROR = 0xfffff003;
        public const UInt32 PDF_Decode_ERROR = 0xfffff004;
        public const UInt32 PDF_UnknowSecHandle_ERROR = 0xfffff005;
        public const UInt32 PDF_IncorrectPassword_ERROR = 0xfffff006;
        public const UInt32 PDF_FailLoadDLL_ERROR = 0xfffff007;
        public const UInt32 PDF_NoMemory_ERROR = 0xfffff008;
        public const UInt32 PDF_Application_ERROR = 0xfffff009;
        public const UInt32 PDF_OpenFile_ERROR = 0xfffff00A;
        public const UInt32 PDF_OutputPS_ERROR = 0xfffff00B;
        public const UInt32 PDF_IllegalFont_ERROR = 0xfffff00C;
        public const UInt32 PDF_IllegalCS_ERROR = 0xfffff00D;
        public const UInt32 PDF_IllegalGS_ERROR = 0xfffff00E;
        public const UInt32 PDF_IllegalXObj_ERROR = 0xfffff00F;
        public const UInt32 PDF_IllegalPattern_ERROR = 0xfffff010;
        public const UInt32 PDF_IllegalShading_ERROR = 0xfffff011;
        public const UInt32 PDF_IllegalFunc_ERROR = 0xfffff012;
        public const UInt32 PDF_IllegalEncoding_ERROR = 0xfffff013;
        public const UInt32 PDF_IllegalHalftone_ERROR = 0xfffff014;
        public const UInt32 PDF_ResUnRegister_ERROR = 0xfffff015;
        public const UInt32 PDF_UnsupportT3Img_ERROR = 0xfffff016;
        public const UInt32 PDF_UndefColorSpace_ERROR = 0xfffff017;
        public const UInt32 PDF_LoseRequiredEntry_ERROR = 0xfffff018;
        public const UInt32 PDF_ScanToken_ERROR = 0xfffff019;
        public const UInt32 PDF_IllegalCMap_ERROR = 0xfffff01A;
        public const UInt32 PDF_IllegalFile_ERROR = 0xfffff01B;
        public const UInt32 PDF_InvalidFileAccess_ERROR = 0xfffff01C;
        public const UInt32 PDF_InvalidCatalog_ERROR = 0xfffff01D;
        public const UInt32 PDF_InvalidPage_ERROR = 0xfffff01E;
        public const UInt32 PDF_InvalidOperator_ERROR = 0xfffff01F;
        public const UInt32 PDF_StreamIsClosed_ERROR = 0xfffff020;
        public const UInt32 PDF_IllegalFilterName_ERROR = 0xfffff021;
        public const UInt32 PDF_OperandStackData_ERROR = 0xfffff022;
        public const UInt32 PDF_ResourceFinding_ERROR = 0xfffff023;
        public const UInt32 PDF_TransFileWhenPartialScreen = 0xfffff024;
        public const UInt32 PDF_TransFileWhenPDFColor = 0xfffff025;
        public const UInt32 PDF_OverprintFileWhenPDFColor = 0xfffff026;
        public const UInt32 PDF_SepFileWhenPDFColor = 0xfffff027;
        /// <summary>
        /// Its value lies in the 0xffff5xxx block, directly after PPML_AbsentContentFile_ERROR at
        /// 0xffff5023, not in the 0xfffff0xx series with the other PDF codes.
        /// </summary>
        public const UInt32 PDF_Incompatible_Vesion = 0xffff5024;



        /// <summary>
        /// GENPDF codes start at 0xffff3000 rather than at an 01 suffix and run without gaps to
        /// 0xffff300F, 16 values in all.
        /// </summary>
        public const UInt32 GENPDF_CatalogIsNull_ERROR = 0xffff3000;
        public const UInt32 GENPDF_PageContentsCallGetData_ERROR = 0xffff3001;
        public const UInt32 GENPDF_CurrentPageIsNull_ERROR = 0xffff3002;
        public const UInt32 GENPDF_OutputPDFCreateFile_ERROR = 0xffff3003;
        public const UInt32 GENPDF_OutputPDFGetFileName_ERROR = 0xffff3004;
        public const UInt32 GENPDF_CompressType_ERROR = 0xffff3005;
        public const UInt32 GENPDF_PageMediaBoxIsNull_ERROR = 0xffff3006;
        public const UInt32 GENPDF_PageParentIsNull_ERROR = 0xffff3007;
        public const UInt32 GENPDF_PageResourceIsNull_ERROR = 0xffff3008;
        public const UInt32 GENPDF_PagesKidsIsNull_ERROR = 0xffff3009;
        public const UInt32 GENPDF_PagesLeafKidsISNull_ERROR = 0xffff300A;
        public const UInt32 GENPDF_PagesTreeCreateSepDict_ERROR = 0xffff300B;
        public const UInt32 GENPDF_UnknownDcsFormat_ERROR = 0xffff300C;
        public const UInt32 GENPDF_ShadingSrcDataRead_ERROR = 0xffff300D;
        public const UInt32 GENARATE_NCOLOR_SAMPLEPOINT_ERROR = 0xffff300E;
        public const UInt32 GENARATE_NCOLOR_AbsentParam_INPDFColor_ERROR = 0xffff300F;




        /// <summary>
        /// Trap errors use 0xffff4001 to 0xffff400b, then jump to 0xffff4100 for the internal and
        /// unknown codes.
        /// </summary>
        public const UInt32 TRAP_MEMORY_ALLOCATION_ERROR = 0xffff4001;
        public const UInt32 TRAP_PROTECTION_FAULT_ERROR = 0xffff4002;
        public const UInt32 TRAP_BAD_PARAM_FILE_ERROR = 0xffff4003;
        public const UInt32 TRAP_INVALID_PARAM_ERROR = 0xffff4004;
        public const UInt32 TRAP_INVALID_HANDLE_ERROR = 0xffff4005;
        public const UInt32 TRAP_INVALID_FOLDER = 0xffff4006;
        public const UInt32 TRAP_COPYFILE_FAILED = 0xffff4007;
        public const UInt32 TRAP_TIOFILECREATION_FAILED = 0xffff4008;
        public const UInt32 TRAP_TIOFILEWRITING_FAILED = 0xffff4009;
        public const UInt32 TRAP_OPEN_LTC_ERROR = 0xffff400a;
        public const UInt32 TRAP_READ_LTC_ERROR = 0xffff400b;

        public const UInt32 TRAP_INTERNAL_ERROR = 0xffff4100;
        public const UInt32 TRAP_UNKNOWN_ERROR = 0xffff4101;




        /// <summary>
        /// PPML codes run from 0xffff5000 to 0xffff500a and from 0xffff5010 to 0xffff5023;
        /// 0xffff500b to 0xffff500f are unassigned.
        /// </summary>
        public const UInt32 PPML_IsPDFButNotVDX_ERROR = 0xffff5000;
        public const UInt32 PPML_DataType_ERROR = 0xffff5001;
        public const UInt32 PPML_UnkownDataFormat_ERROR = 0xffff5002;
        public const UInt32 PPML_ProhibitedDataFormat_ERROR = 0xffff5003;
        public const UInt32 PPML_InvalidMarkData_ERROR = 0xffff5004;
        public const UInt32 PPML_LackRequiredAttr_ERROR = 0xffff5005;
        public const UInt32 PPML_NotMatchMark_ERROR = 0xffff5006;
        public const UInt32 PPML_InvalidScope_ERROR = 0xffff5007;
        public const UInt32 PPML_OutOfRange_ERROR = 0xffff5008;
        public const UInt32 PPML_InvalidURI_ERROR = 0xffff5009;
        public const UInt32 PPML_PPMLParser_ERROR = 0xffff500a;
        public const UInt32 PPML_FoundProhibitedElement_ERROR = 0xffff5010;
        public const UInt32 PPML_NotBeSupportedFormat_ERROR = 0xffff5011;
        public const UInt32 PPML_NotBeSupportedVersion_ERROR = 0xffff5012;
        public const UInt32 PPML_IllegalTicketFormat_ERROR = 0xffff5013;
        public const UInt32 PPML_IllegalDimension_ERROR = 0xffff5014;
        public const UInt32 PPML_IllegalPosition_ERROR = 0xffff5015;
        public const UInt32 PPML_IllegalRectangle_ERROR = 0xffff5016;
        public const UInt32 PPML_IllegalMatrix_ERROR = 0xffff5017;
        public const UInt32 PPML_InsertOccurrenceFailure_ERROR = 0xffff5018;
        public const UInt32 PPML_FoundOccurrenceFailure_ERROR = 0xffff5019;
        public const UInt32 PPML_InsertBindingFailure_ERROR = 0xffff501a;
        public const UInt32 PPML_Context_ERROR = 0xffff501b;
        public const UInt32 PPML_UnknownSubset_ERROR = 0xffff501c;
        public const UInt32 PPML_NonstandardVDX_ERROR = 0xffff501d;
        public const UInt32 PPML_DisallowedInStrictVDX_ERROR = 0xffff501e;
        public const UInt32 PPML_UTF8toUnicodeFailure_ERROR = 0xffff501f;
        public const UInt32 PPML_UnicodeToANSIFailure_ERROR = 0xffff5020;
        public const UInt32 PPML_DownloadFileFailure_ERROR = 0xffff5021;
        public const UInt32 PPML_IllegalFileName_ERROR = 0xffff5022;
        public const UInt32 PPML_AbsentContentFile_ERROR = 0xffff5023;




        /// <summary>
        /// These are int counts, all 64, rather than uint codes.
        /// </summary>
        public const int MAXREPORT_ABSENTFONT_NUM = 64;
        public const int MAXREPORT_ABSENTCHAR_NUM = 64;
        public const int MAXREPORT_ABSENTCHARFONT_NUM = 64;
        public const int MAXREPORT_ABSENTFILE_NUM = 64;

        /// <summary>
        /// Warnings run without gaps from 0x8001 to 0x8013. Every warning, info and debug code is
        /// below 0xeeee0001, the smallest error value, so a test such as code &lt; 0xeeee0001 puts
        /// all of them on one side and every error on the other.
        /// </summary>
        public const UInt32 FONT_SUBSTITUTE_WARNING = 0x8001;
        public const UInt32 FONT_ABSENTCHAR_WARNING = 0x8002;
        public const UInt32 ABSENTFILE_WARNING = 0x8003;
        public const UInt32 RESOURCE_ABSENT_WARNING = 0x8004;
        public const UInt32 REPORT_INCORRECTIMAGETIME_WARNING = 0x8005;
        public const UInt32 USING_CMYKGRAY_WHEN_NCOLOR_OUTPUT_WARNING = 0x8006;
        public const UInt32 REPORT_TRANSFILE_WHEN_PARTIAL_SCREEN_WARNING = 0x8007;
        public const UInt32 FONT_EMBEDDED_FORBIDDEN_WARNING = 0x8008;

        public const UInt32 REPORT_TEANSFILE_WHEN_PDFCOLOR_WARNING = 0x8009;

        public const UInt32 REPORT_OVERPRINTFILE_WHEN_PDFCOLOR_WARNING = 0x800a;

        /// <summary>
        /// Eight warnings from 0x800b to 0x8012 each pair a color family (gray, RGB, CMYK or Lab)
        /// with a G or IM variant in the name; 0x8013 follows with a page-level name.
        /// </summary>
        public const UInt32 REPORT_HASGRAYG_BUTNOICCTRANSFER_WARNING = 0x800b;
        public const UInt32 REPORT_HASGRAYIM_BUTNOICCTRANSFER_WARNING = 0x800c;
        public const UInt32 REPORT_HASRGBG_BUTNOICCTRANSFER_WARNING = 0x800d;
        public const UInt32 REPORT_HASRGBIM_BUTNOICCTRANSFER_WARNING = 0x800e;
        public const UInt32 REPORT_HASCMYKG_BUTNOICCTRANSFER_WARNING = 0x800f;
        public const UInt32 REPORT_HASCMYKIM_BUTNOICCTRANSFER_WARNING = 0x8010;
        public const UInt32 REPORT_HASLABG_BUTNOICCTRANSFER_WARNING = 0x8011;
        public const UInt32 REPORT_HASLABIM_BUTNOICCTRANSFER_WARNING = 0x8012;
        public const UInt32 REPORT_NOICCTRANSFERINPAGE_WARNING = 0x8013;


        /// <summary>
        /// Information codes use the second hex digit as a group: 0x91xx for font loading, 0x92xx
        /// for job, page and trap details, 0x93xx for byte counts and progress, and 0x94xx for
        /// remaining demo days.
        /// </summary>
        public const UInt32 FONT_LOAD_SUCCESS_INFO = 0x9101;
        public const UInt32 FONT_LOAD_FAIL_INFO = 0x9102;
        public const UInt32 FONT_LOAD_FONTNUMBER_INFO = 0x9103;

        public const UInt32 JOB_PAGESIZE_INFO = 0x9201;
        public const UInt32 JOB_PLATE_INFO = 0x9202;
        public const UInt32 JOB_GRAYPAGE_INFO = 0x9203;
        public const UInt32 JOB_TOTALPAGENUMBER_INFO = 0x9204;
        public const UInt32 JOB_PAGEORIETATION_INFO = 0x9205;

        public const UInt32 REPORT_CURRENTPAGE_TRAP_INFO = 0x9206;
        public const UInt32 REPORT_HASTRANSPARENT_INFO = 0x9207;
        public const UInt32 REPORT_HASUNFITCSTOTRAP_INFO = 0x9208;

        public const UInt32 REPORT_HASUNDEFSPOTCOLOR_INFO = 0x9209;
        public const UInt32 REPORT_BEGINADJUSTOBJECTEDGE_INFO = 0x920a;
        public const UInt32 REPORT_BEGINTRAPPING_INFO = 0x920b;

        public const UInt32 REPORT_READBYTES_INFO = 0x9301;
        public const UInt32 REPORT_WRITEDBYTES_INFO = 0x9302;
        public const UInt32 REPORT_PLATEFIRST_PS3PROGRESS_INFO = 0x9303;
        public const UInt32 REPORT_SEGMENTFIRST_PS3PROGRESS_INFO = 0x9304;

        public const UInt32 REPORT_CURRENT_PAGENUMBER_INFO = 0x9305;
        public const UInt32 REPORT_TRAPPROGRESS_INFO = 0x9306;

        /// <summary>
        /// Zero is the same as default(uint), so an unset code reads as this debug value.
        /// </summary>
        public const UInt32 REPORT_DEBUG_INFO = 0x0;

        public const UInt32 RIP_DEMO_REMAININGDAYS_INFO = 0x9401;



        /// <summary>
        /// Trap path errors run from 0xffff6001 through 0xffff6009. The 0xffff6xxx block is further
        /// split by its third hex digit: 0 for paths, 1 and 2 for color space work, 3 for the debug
        /// job end, 4 for images, 5 for shadings and 6 for page complexity.
        /// </summary>
        public const UInt32 TRAP_PATH_INTERSECT_ERROR = 0xffff6001;
        public const UInt32 TRAP_PATH_RECREATE_ERROR = 0xffff6002;
        public const UInt32 TRAP_PATH_CNFVERV_ERROR = 0xffff6003;
        public const UInt32 TRAP_PATH_VECNOTEDGE_ERROR = 0xffff6004;
        public const UInt32 TRAP_PATH_NORMGENEDGE_ERROR = 0xffff6005;
        public const UInt32 TRAP_PATH_ITGENEDGE_ERROR = 0xffff6006;
        public const UInt32 TRAP_PATH_SUBGENEDGE_ERROR = 0xffff6007;
        public const UInt32 TRAP_PATH_UNIONGENEDGE_ERROR = 0xffff6008;
        public const UInt32 PATH_CONSTRUCTOR_ERROR = 0xffff6009;


        /// <summary>
        /// The values jump from 0xffff6011 to 0xffff6100 and 0xffff6200, so these are not
        /// contiguous with the path codes.
        /// </summary>
        public const UInt32 TRAP_PROCESSPATH_FAIL = 0xffff6010;
        public const UInt32 TRAP_OUTPUT_NULLCLIPPATH_ERROR = 0xffff6011;
        public const UInt32 TRAP_INCORPORATECS_SAMPLEPOINT_ERROR = 0xffff6100;
        public const UInt32 TRAP_COMPUTEOPCS_ERROR = 0xffff6200;
        public const UInt32 TRAP_INCORPORATECS_SEPNUMBER_ERROR = 0xffff6201;
        public const UInt32 TRAP_ALLSEP_INVALID = 0xffff6202;

        /// <summary>
        /// Lies inside the RIP error span, so a span test reports it as an error.
        /// </summary>
        public const UInt32 ASSISTDEBUG_ENDJOB = 0xffff6300;


        /// <summary>
        /// Image trap errors run without gaps from 0xffff6400 to 0xffff640f.
        /// </summary>
        public const UInt32 TRAP_IMAGE_INVALIDCSTYPE_ERROR = 0xffff6400;
        public const UInt32 TRAP_IMAGE_INVALIDOBJTYPE_ERROR = 0xffff6401;
        public const UInt32 TRAP_IMAGE_INVALIDCTM_ERROR = 0xffff6402;
        public const UInt32 TRAP_IMAGE_INVALIDIMAGEPARAM_ERROR = 0xffff6403;
        public const UInt32 TRAP_IMAGE_NEWOBJMEMBEROVERLOAD_ERROR = 0xffff6404;
        public const UInt32 TRAP_IMAGE_TRAPOBJARRAYOVERLOAD_ERROR = 0xffff6405;
        public const UInt32 TRAP_IMAGE_NOEDGEDOINGIMAGETRAP_ERROR = 0xffff6406;
        public const UInt32 TRAP_IMAGE_READORGVALIDDATA_ERROR = 0xffff6407;
        public const UInt32 TRAP_IMAGE_INCORPNULL_ERROR = 0xffff6408;
        public const UInt32 TRAP_IMAGE_GETPNTMASKVALUEFAIL_ERROR = 0xffff6409;
        public const UInt32 TRAP_IMAGE_GETPNTIMAGEVALUEFAIL_ERROR = 0xffff640a;
        public const UInt32 TRAP_IMAGE_CANNOTFINDIMGINSTANCE_ERROR = 0xffff640b;
        public const UInt32 TRAP_IMAGE_IMAGEOBJTYPEWRONG_ERROR = 0xffff640c;
        public const UInt32 TRAP_IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR = 0xffff640d;
        public const UInt32 TRAP_IMAGE_NOTFINPOINTEDOBJ = 0xffff640e;
        public const UInt32 TRAP_IMAGE_CURPNTNOTMEETBLACKTRAP = 0xffff640f;

        /// <summary>
        /// Shading trap codes 0xffff6500 to 0xffff6503 carry no _ERROR suffix but sit in the same
        /// error block.
        /// </summary>
        public const UInt32 TRAP_SHADING_NOGENNODE = 0xffff6500;
        public const UInt32 TRAP_SHADING_TYPE45_NODELINK_NULL = 0xffff6501;
        public const UInt32 TRAP_SHADING_TYPE45_NODELINK_TOOSHORT = 0xffff6502;
        public const UInt32 TRAP_SHADING_TYPE45_NOTFOUNDLINK = 0xffff6503;


        /// <summary>
        /// At 0xffff6601, the highest code in the 0xffff6xxx block.
        /// </summary>
        public const UInt32 TRAP_PAGE_TOOCOMPLEX_ERROR = 0xffff6601;
    }
}
