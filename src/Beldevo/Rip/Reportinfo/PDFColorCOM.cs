namespace Beldevo.Rip.Reportinfo
{

	/// <summary>
	/// RIP status codes, grouped by value: 0xFFFF0xxx job control, 0xFFFF1xxx PostScript,
	/// 0xFFFF2xxx RIP, 0xFFFF3xxx PDF generation, 0xFFFF4xxx and 0xFFFF6xxx trapping, 0xFFFF5xxx
	/// PPML, and 0xFFFFFxxx PDF interpreter. Codes are compared as raw uint values, so a new code
	/// needs a value not already used here.
	/// </summary>
	public static class RipError
	{
		/// <summary>
		/// These two lie below MIN_RIP_ERROR, so a range test from MIN_RIP_ERROR to MAX_RIP_ERROR
		/// does not count them.
		/// </summary>
		public const uint USER_TERMINATED_ERROR = (0xFFFF0000);
		public const uint ALLREQUIREDPAGESOUTPUT_ERROR = (0xFFFF0001);	/*the PDL of page you have input have been output*/

		/// <summary>
		/// Together with MAX_RIP_ERROR this bounds 0xFFFF1000 to 0xFFFFF100. Every PostScript, RIP,
		/// generation, trap, PPML and PDF interpreter code lies inside that range. The 0xEEEE ICC
		/// wrapper codes lie below it.
		/// </summary>
		public const uint MIN_RIP_ERROR = (0xFFFF1000);

		//PostScript interpreter error
		public const uint MAX_RIP_ERROR = (0xFFFFF100);
		/// <summary>
		/// The standard PostScript errors form one contiguous block: 0xFFFF101D - 0xFFFF1001 + 1 =
		/// 29, which matches PSERROR_NUMBER. Inserting or renumbering a code here must also move
		/// MAX_PSERROR and PSERROR_NUMBER.
		/// </summary>
		public const uint VMerror_PSERROR = (0xFFFF1001);
		public const uint configurationerror_PSERROR = (0xFFFF1002);
		public const uint dictfull_PSERROR = (0xFFFF1003);
		public const uint dictstackoverflow_PSERROR = (0xFFFF1004);
		public const uint dictstackunderflow_PSERROR = (0xFFFF1005);
		public const uint execstackoverflow_PSERROR = (0xFFFF1006);
		public const uint interrupt_PSERROR = (0xFFFF1007);
		public const uint invalidaccess_PSERROR = (0xFFFF1008);
		public const uint invalidcontext_PSERROR = (0xFFFF1009);
		public const uint invalidexit_PSERROR = (0xFFFF100A);
		public const uint invalidfileaccess_PSERROR = (0xFFFF100B);
		public const uint invalidfont_PSERROR = (0xFFFF100C);
		public const uint invalidid_PSERROR = (0xFFFF100D);
		public const uint invalidrestore_PSERROR = (0xFFFF100E);
		public const uint ioerror_PSERROR = (0xFFFF100F);
		public const uint limitcheck_PSERROR = (0xFFFF1010);
		public const uint nocurrentpoint_PSERROR = (0xFFFF1011);
		public const uint rangecheck_PSERROR = (0xFFFF1012);
		public const uint stackoverflow_PSERROR = (0xFFFF1013);
		public const uint stackunderflow_PSERROR = (0xFFFF1014);
		public const uint syntaxerror_PSERROR = (0xFFFF1015);
		public const uint timeout_PSERROR = (0xFFFF1016);
		public const uint typecheck_PSERROR = (0xFFFF1017);
		public const uint undefined_PSERROR = (0xFFFF1018);
		public const uint undefinedfilename_PSERROR = (0xFFFF1019);
		public const uint undefinedresource_PSERROR = (0xFFFF101A);
		public const uint undefinedresult_PSERROR = (0xFFFF101B);
		public const uint unmatchedmark_PSERROR = (0xFFFF101C);
		public const uint unregistered_PSERROR = (0xFFFF101D);
		/// <summary>
		/// MIN_PSERROR and MAX_PSERROR are inclusive bounds, and PSERROR_NUMBER equals MAX_PSERROR
		/// - MIN_PSERROR + 1.
		/// </summary>
		public const uint MIN_PSERROR = (0xFFFF1001);
		public const uint MAX_PSERROR = (0xFFFF101D);
		public const uint PSERROR_NUMBER = (29);
		/// <summary>
		/// quit, stop and exit (0xFFFF1021 to 0xFFFF1023) lie above MAX_PSERROR. They fall outside
		/// the PostScript error count but still inside the RIP error range.
		/// </summary>
		public const uint quit_PSERROR = (0xFFFF1021);
		public const uint stop_PSERROR = (0xFFFF1022);
		public const uint exit_PSERROR = (0xFFFF1023);
		/*=========================================================*/
		/*RIP error */
		public const uint INSUFFICIENTMEMORY_ERROR = (0xFFFF2001);
		public const uint OPENFILE_ERROR = (0xFFFF2002);
		public const uint READFILE_ERROR = (0xFFFF2003);
		public const uint WRITEFILE_ERROR = (0xFFFF2004);
		public const uint SEEKFILE_ERROR = (0xFFFF2005);
		public const uint FAILLOADLIBRARY_ERROR = (0xFFFF2006);
		public const uint ILLEGALDLLFUNCTION_ERROR = (0xFFFF2007);
		public const uint NAMESTRINGBUFFER_ERROR = (0xFFFF2008);
		public const uint USERNAMETABLE_ERROR = (0xFFFF2009);
		public const uint USERNAMESTRINGBUFFER_ERROR = (0xFFFF200A);
		public const uint PATHBUFFER_OVERFLOW_ERROR = (0xFFFF200B);
		public const uint ENDPS3DATA_ERROR = (0xFFFF200C);
		public const uint INTERNAL_ERROR = (0xFFFF200D);
		public const uint ILLEGALDOTSHAP_ERROR = (0xFFFF200E);
		public const uint NULLVECTBMP_ERROR = (0xFFFF200F);
		public const uint FONT_ABSENT_ERROR = (0xFFFF2010); /* This font is absent. */
		public const uint FONT_ABSENTCHAR_ERROR = (0xFFFF2011); /* This character is absent. */
		public const uint FONT_ABSENTFile_ERROR = (0xFFFF2012);
		public const uint RESOURCE_ABSENT_ERROR = (0xFFFF2013);	/* Resource is absent. */
		public const uint REPORT_INCORRECTIMAGETIME_ERROR = (0xFFFF2014);/*the image time in the workflow is incorrect*/
		public const uint RIP_OUTOFDATE_ERROR = (0xFFFF2015); /*the RIP is out of date!!!*/
		public const uint WRONGBGTYPE_RGBTOCMYK_ERROR = (0xFFFF2016); /*Unknown black generation type*/
		public const uint WRONGMAXBLACK_RGBTOCMYK_ERROR = (0xFFFF2017); /*The maxblack is out of rang[0-255]*/
		public const uint WRONGMAXINK_RGBTOCMYK_ERROR = (0xFFFF2018); /*The maxink is out of rang[0-600]*/
		public const uint ICCWRAPPER_INTERNAL_ERROR = (0xFFFF2019);/*inside the ICCWrapper.dll, something goes wrong*/
		public const uint ICCWRAPPER_LOADLIB_ERROR = (0xFFFF201A);/*the ICCWrapper.dll cannot be found*/
		public const uint UNKNOWNCMSMODULE_ERROR = (0xFFFF201B);/*we donot known this cms module*/
		/// <summary>
		/// The ICC wrapper codes use the separate 0xEEEE high word. They fall below MIN_RIP_ERROR,
		/// so a range test for RIP errors will not classify them.
		/// </summary>
		public const uint ICCWRAPPER_INVALID_PARAMETERS = (0xEEEE0001);/*invalid parameters*/
		public const uint ICCWRAPPER_CREATEICCINST_ERROR = (0xEEEE0002);/*fail to create the iccapi instance*/
		public const uint ICCWRAPPER_NOPROFILE_ERRROR = (0xEEEE0003); /*fail to to find the icc profile*/
		public const uint ICCWRAPPER_INVALID_EMBEDDED = (0xEEEE0004);/*Only CMYK-->RGB, CMYK-->CMYKIm are supported*/
		public const uint ICCWRAPPER_CORRECTCOLOR_ERROR = (0xEEEE0005);/*corrected color values are out of 0.0f~255.0f when invoke corrcolor in iccapi*/
		/// <summary>
		/// Numbering resumes at 0xFFFF201C after the ICC wrapper block, so the 0xFFFF2xxx series
		/// stays contiguous from 0xFFFF2001 to 0xFFFF2021.
		/// </summary>
		public const uint INVALID_PAGE_NUMBER_ERROR = (0xFFFF201C); /* Read an invalid page number from PageSequence.dat */
		public const uint MODULE_LOWER_VERSION_ERROR = (0xFFFF201D);/*current module lower than the module in thread*/
		public const uint MIX_PAGE_SIZE_ERROR = (0xFFFF201E);/*can't support the job with mix page size*/
		public const uint ABORT_RGB_JOB_ERROR = (0xFFFF201F);/*Abort job while finding RGB pages*/
		public const uint ILLEGAL_PAGE_SIZE_ERROR = (0xFFFF2020);/*The page size of the document is out of the correct range*/
		public const uint FONT_EMBEDDED_FORBIDDEN_ERROR = (0xFFFF2021);/*This font is embedded font and forbidden to be embedded*/
		/*=========================================================*/ 
		/*PDF interpreter error */
		public const uint PDF_DataType_ERROR = (0xFFFFF001);
		/// <summary>
		/// The PDF interpreter codes run from 0xFFFFF001 to 0xFFFFF027. A new code here must stay
		/// below 0xFFFFF100 to remain inside MAX_RIP_ERROR.
		/// </summary>
		public const uint PDF_DataNotEnough_ERROR = (0xFFFFF002);
		public const uint PDF_OPNotEnough_ERROR = (0xFFFFF003);
		public const uint PDF_Decode_ERROR = (0xFFFFF004);	
		public const uint PDF_UnknowSecHandle_ERROR = (0xFFFFF005);	
		public const uint PDF_IncorrectPassword_ERROR = (0xFFFFF006);	
		public const uint PDF_FailLoadDLL_ERROR = (0xFFFFF007);		
		public const uint PDF_NoMemory_ERROR = (0xFFFFF008);
		public const uint PDF_Application_ERROR = (0xFFFFF009);
		public const uint PDF_OpenFile_ERROR = (0xFFFFF00A);
		public const uint PDF_OutputPS_ERROR = (0xFFFFF00B);
		public const uint PDF_IllegalFont_ERROR = (0xFFFFF00C);
		public const uint PDF_IllegalCS_ERROR = (0xFFFFF00D);
		public const uint PDF_IllegalGS_ERROR = (0xFFFFF00E);
		public const uint PDF_IllegalXObj_ERROR = (0xFFFFF00F);
		public const uint PDF_IllegalPattern_ERROR = (0xFFFFF010);
		public const uint PDF_IllegalShading_ERROR = (0xFFFFF011);
		public const uint PDF_IllegalFunc_ERROR = (0xFFFFF012);
		public const uint PDF_IllegalEncoding_ERROR = (0xFFFFF013);
		public const uint PDF_IllegalHalftone_ERROR = (0xFFFFF014);
		public const uint PDF_ResUnRegister_ERROR = (0xFFFFF015);
		public const uint PDF_UnsupportT3Img_ERROR = (0xFFFFF016);
		public const uint PDF_UndefColorSpace_ERROR = (0xFFFFF017);		
		public const uint PDF_LoseRequiredEntry_ERROR = (0xFFFFF018);
		public const uint PDF_ScanToken_ERROR = (0xFFFFF019);
		public const uint PDF_IllegalCMap_ERROR = (0xFFFFF01A);	
		public const uint PDF_IllegalFile_ERROR  = (0xFFFFF01B);
		public const uint PDF_InvalidFileAccess_ERROR = (0xFFFFF01C);
		public const uint PDF_InvalidCatalog_ERROR = (0xFFFFF01D);
		public const uint PDF_InvalidPage_ERROR = (0xFFFFF01E);
		public const uint PDF_InvalidOperator_ERROR = (0xFFFFF01F);
		public const uint PDF_StreamIsClosed_ERROR = (0xFFFFF020);
		public const uint PDF_IllegalFilterName_ERROR = (0xFFFFF021);
		public const uint PDF_OperandStackData_ERROR = (0xFFFFF022);
		public const uint PDF_ResourceFinding_ERROR =(0xFFFFF023);
		public const uint PDF_TransFileWhenPartialScreen = (0xFFFFF024);
		public const uint PDF_TransFileWhenPDFColor = (0xFFFFF025);
		public const uint PDF_OverprintFileWhenPDFColor = (0xFFFFF026);
		public const uint PDF_SepFileWhenPDFColor = (0xFFFFF027);
		
		/// <summary>
		/// PDF generation codes start at 0xFFFF3000, not at 0x...1 like the other blocks, and run
		/// to 0xFFFF300F.
		/// </summary>
		public const uint GENPDF_CatalogIsNull_ERROR = (0xFFFF3000);
		public const uint GENPDF_PageContentsCallGetData_ERROR = (0xFFFF3001);
		public const uint GENPDF_CurrentPageIsNull_ERROR = (0xFFFF3002);
		public const uint GENPDF_OutputPDFCreateFile_ERROR = (0xFFFF3003);
		public const uint GENPDF_OutputPDFGetFileName_ERROR = (0xFFFF3004);
		public const uint GENPDF_CompressType_ERROR = (0xFFFF3005);
		public const uint GENPDF_PageMediaBoxIsNull_ERROR = (0xFFFF3006);
		public const uint GENPDF_PageParentIsNull_ERROR = (0xFFFF3007);
		public const uint GENPDF_PageResourceIsNull_ERROR = (0xFFFF3008);
		public const uint GENPDF_PagesKidsIsNull_ERROR = (0xFFFF3009);
		public const uint GENPDF_PagesLeafKidsISNull_ERROR = (0xFFFF300A);
		public const uint GENPDF_PagesTreeCreateSepDict_ERROR = (0xFFFF300B);
		public const uint GENPDF_UnknownDcsFormat_ERROR = (0xFFFF300C);
		public const uint GENPDF_ShadingSrcDataRead_ERROR = (0xFFFF300D);
		public const uint GENARATE_NCOLOR_SAMPLEPOINT_ERROR = (0xFFFF300E);	/* generate n-color sample point error */
		public const uint GENARATE_NCOLOR_AbsentParam_INPDFColor_ERROR = (0xFFFF300F);

		/// <summary>
		/// The specific trap job codes run from 0xFFFF4001 to 0xFFFF400B. The internal and unknown
		/// codes sit apart at 0xFFFF4100 and 0xFFFF4101.
		/// </summary>
		public const uint TRAP_MEMORY_ALLOCATION_ERROR = (0xFFFF4001);
		public const uint TRAP_PROTECTION_FAULT_ERROR = (0xFFFF4002);
		public const uint TRAP_BAD_PARAM_FILE_ERROR = (0xFFFF4003);
		public const uint TRAP_INVALID_PARAM_ERROR = (0xFFFF4004);	
		public const uint TRAP_INVALID_HANDLE_ERROR = (0xFFFF4005);	
		public const uint TRAP_INVALID_FOLDER = (0xFFFF4006);		
		public const uint TRAP_COPYFILE_FAILED = (0xFFFF4007);
		public const uint TRAP_TIOFILECREATION_FAILED = (0xFFFF4008);
		public const uint TRAP_TIOFILEWRITING_FAILED = (0xFFFF4009);
		public const uint TRAP_OPEN_LTC_ERROR = (0xFFFF400A);
		public const uint TRAP_READ_LTC_ERROR = (0xFFFF400B);
		public const uint TRAP_INTERNAL_ERROR = (0xFFFF4100);	
		public const uint TRAP_UNKNOWN_ERROR = (0xFFFF4101);	

		//PPML RIP ERROR
		public const uint PPML_IsPDFButNotVDX_ERROR = (0XFFFF5000);   
		public const uint PPML_DataType_ERROR = (0XFFFF5001);   
		public const uint PPML_UnkownDataFormat_ERROR = (0XFFFF5002);
		public const uint PPML_ProhibitedDataFormat_ERROR = (0XFFFF5003);  //not permit data   
		public const uint PPML_InvalidMarkData_ERROR = (0XFFFF5004)  ;  //invalid mark data   
		public const uint PPML_LackRequiredAttr_ERROR = (0XFFFF5005);  //lack prequired attr   
		public const uint PPML_NotMatchMark_ERROR = (0XFFFF5006);  //not mate mark pair  
		public const uint PPML_InvalidScope_ERROR  = (0XFFFF5007);  
		public const uint PPML_OutOfRange_ERROR = (0XFFFF5008);
		public const uint PPML_InvalidURI_ERROR = (0XFFFF5009);      //Lack of url                      
		public const uint   PPML_PPMLParser_ERROR         = (0XFFFF500A);  //Call PPMLParser funciton error  
		public const uint PPML_FoundProhibitedElement_ERROR = (0XFFFF5010);
		public const uint PPML_NotBeSupportedFormat_ERROR = (0XFFFF5011);
		public const uint PPML_NotBeSupportedVersion_ERROR = (0XFFFF5012);
		public const uint PPML_IllegalTicketFormat_ERROR = (0XFFFF5013);
		public const uint PPML_IllegalDimension_ERROR = (0XFFFF5014);	   
		public const uint PPML_IllegalPosition_ERROR = (0XFFFF5015);	
		public const uint PPML_IllegalRectangle_ERROR = (0XFFFF5016);	
		public const uint PPML_IllegalMatrix_ERROR = (0XFFFF5017);	
		public const uint PPML_InsertOccurrenceFailure_ERROR = (0XFFFF5018);	
		public const uint PPML_FoundOccurrenceFailure_ERROR = (0XFFFF5019);	
		public const uint PPML_InsertBindingFailure_ERROR = (0XFFFF501A);	
		public const uint PPML_Context_ERROR = (0XFFFF501B);	
		public const uint PPML_UnknownSubset_ERROR = (0XFFFF501C);	
		public const uint PPML_NonstandardVDX_ERROR = (0XFFFF501D);	
		public const uint PPML_DisallowedInStrictVDX_ERROR = (0XFFFF501E);	
		public const uint PPML_UTF8toUnicodeFailure_ERROR = (0XFFFF501F);	
		public const uint PPML_UnicodeToANSIFailure_ERROR = (0XFFFF5020);	
		public const uint PPML_DownloadFileFailure_ERROR = (0XFFFF5021);	
		public const uint PPML_IllegalFileName_ERROR = (0XFFFF5022);
		public const uint PPML_AbsentContentFile_ERROR = (0XFFFF5023);
		/// <summary>
		/// This PDF code sits at the end of the PPML series rather than among the 0xFFFFFxxx PDF
		/// interpreter codes. A range test for PDF interpreter codes will not match it.
		/// </summary>
		public const uint PDF_Incompatible_Vesion = (0xFFFF5024);
		/*=========================================================*/

		/*==========================================================*/
		//Rip warning
		public const int MAXREPORT_ABSENTFONT_NUM = (64);
		public const int MAXREPORT_ABSENTCHAR_NUM = (64);
		public const int MAXREPORT_ABSENTCHARFONT_NUM = (64);
		public const int MAXREPORT_ABSENTFILE_NUM = (64);

		/// <summary>
		/// Warnings (0x8001 to 0x8013) and info codes (0x9xxx) keep the high word zero. A nonzero
		/// high word therefore separates errors from both.
		/// </summary>
		public const uint FONT_SUBSTITUTE_WARNING = (0x00008001); 	/* Absent font is substituted. */
		public const uint FONT_ABSENTCHAR_WARNING = (0x00008002); 	/* Absent character is exists. */
		public const uint ABSENTFILE_WARNING = (0x00008003); 	/* exists some absentfiles during the process. */
		public const uint RESOURCE_ABSENT_WARNING = (0x00008004); /*resource is absent */

		public const uint REPORT_INCORRECTIMAGETIME_WARNING = (0x00008005); /*the image time in the workflow is incorrect*/
		public const uint USING_CMYKGRAY_WHEN_NCOLOR_OUTPUT_WARNING = (0x00008006); /*convert dependent colorspace to device colorspace while doing colorseparation when the flag is 7*/
		public const uint REPORT_TRANSFILE_WHEN_PARTIAL_SCREEN_WARNING = (0x00008007);/*exists transfile in the job when the flag is 13(transfer can not perform,so transfile will not be used*/
		public const uint FONT_EMBEDDED_FORBIDDEN_WARNING = (0x00008008);/*found embedded font and prohibited */

		/*-------------051009,report warning info in outputPDF when OutPutPDF is 1--------------------*/
		public const uint REPORT_TEANSFILE_WHEN_PDFCOLOR_WARNING = (0x00008009);/*find transfile when output pdfcolor*/
		public const uint REPORT_OVERPRINTFILE_WHEN_PDFCOLOR_WARNING = (0x0000800A);/*find overprintfile when output pdfcolor*/
		/*-------------------------------------------------*/

		/*---------051213,when outputpdf(extension mode,color management-051214,flag=272) ,report warning info about iccprofile(Full color)-------------*/
		public const uint REPORT_HASGRAYG_BUTNOICCTRANSFER_WARNING = (0x0000800b);/*contains gray go but no iccprofile with proper content*/
		public const uint REPORT_HASGRAYIM_BUTNOICCTRANSFER_WARNING = (0x0000800c);/*contains gray image but no iccprofile with proper content*/
		public const uint REPORT_HASRGBG_BUTNOICCTRANSFER_WARNING = (0x0000800d);/*contains rgb go but no iccprofile with proper content*/
		public const uint REPORT_HASRGBIM_BUTNOICCTRANSFER_WARNING = (0x0000800e);/*contains rgb image  but no iccprofile with proper content*/
		public const uint REPORT_HASCMYKG_BUTNOICCTRANSFER_WARNING = (0x0000800f);/*contains cmyk go but no iccprofile with proper content*/
		public const uint REPORT_HASCMYKIM_BUTNOICCTRANSFER_WARNING = (0x00008010);/*contains cmyk image but no iccprofile with proper content*/
		public const uint REPORT_HASLABG_BUTNOICCTRANSFER_WARNING = (0x00008011);/*contains lab go but no iccprofile with proper content*/
		public const uint REPORT_HASLABIM_BUTNOICCTRANSFER_WARNING = (0x00008012);/*contains lab image  but no iccprofile with proper content*/
		public const uint REPORT_NOICCTRANSFERINPAGE_WARNING = (0x00008013);	/*the current page has on embedded iccprofile(Full color)*/		
		/*==========================================================*/

		public const uint FONT_LOAD_SUCCESS_INFO = (0x00009101); /* found font. */
		public const uint FONT_LOAD_FAIL_INFO = (0x00009102); /* not found font. */
		public const uint FONT_LOAD_FONTNUMBER_INFO = (0x00009103); /* allocate font number. */

		public const uint JOB_PAGESIZE_INFO = (0x00009201);
		public const uint JOB_PLATE_INFO = (0x00009202);
		public const uint JOB_GRAYPAGE_INFO = (0x00009203);
		public const uint JOB_TOTALPAGENUMBER_INFO = (0x00009204);
		public const uint JOB_PAGEORIETATION_INFO = (0x00009205);
		public const uint REPORT_CURRENTPAGE_TRAP_INFO = (0x00009206);	/* If current page has been trapped*/
		public const uint REPORT_HASTRANSPARENT_INFO = (0x00009207);	/* If the printing file has transparent objects */
		public const uint REPORT_HASUNFITCSTOTRAP_INFO = (0x00009208);	/* If the printing file has objects that need other color space except CMYK and lab*/
		public const uint REPORT_HASUNDEFSPOTCOLOR_INFO = (0x00009209);	/* If the printing file has undefined spot color*/
		public const uint REPORT_BEGINADJUSTOBJECTEDGE_INFO = (0x0000920A);	/* Begin to adjust edge*/
		public const uint REPORT_BEGINTRAPPING_INFO = (0x0000920B);	/* Begin to produce traps*/

		public const uint REPORT_READBYTES_INFO = (0x00009301);	/* Read bytes*/
		public const uint REPORT_WRITEDBYTES_INFO = (0x00009302);	/* write bytes*/

		public const uint REPORT_PLATEFIRST_PS3PROGRESS_INFO = (0x00009303);	/* plate first in ps3 mode*/
		public const uint REPORT_SEGMENTFIRST_PS3PROGRESS_INFO = (0x00009304);	/* segment first in ps3 mode*/


		public const uint REPORT_CURRENT_PAGENUMBER_INFO = (0x00009305);	/* the current rip page number*/
		public const uint REPORT_TRAPPROGRESS_INFO = (0x00009306);	/* trap page number*/

		/// <summary>
		/// REPORT_DEBUG_INFO is 0, the same value that means success for PDFColorErrCode.NoError
		/// and for the PDFColorProc result. A zero status cannot be told apart from it by value
		/// alone.
		/// </summary>
		public const uint REPORT_DEBUG_INFO = (0);	/* output some debug info*/
		public const uint RIP_DEMO_REMAININGDAYS_INFO = (0x00009401);
		//trap error
		public const uint TRAP_PATH_INTERSECT_ERROR = (0xFFFF6001);	
		public const uint TRAP_PATH_RECREATE_ERROR = (0xFFFF6002);
		public const uint TRAP_PATH_CNFVERV_ERROR = (0xFFFF6003);	
		public const uint TRAP_PATH_VECNOTEDGE_ERROR = (0xFFFF6004);	
		public const uint TRAP_PATH_NORMGENEDGE_ERROR = (0xFFFF6005);	
		public const uint TRAP_PATH_ITGENEDGE_ERROR =  (0xFFFF6006);	
		public const uint TRAP_PATH_SUBGENEDGE_ERROR = (0xFFFF6007);
		public const uint TRAP_PATH_UNIONGENEDGE_ERROR = (0xFFFF6008);
		public const uint PATH_CONSTRUCTOR_ERROR = (0xFFFF6009);	
		public const uint TRAP_PROCESSPATH_FAIL = (0xFFFF6010);
		public const uint TRAP_OUTPUT_NULLCLIPPATH_ERROR = (0xFFFF6011);	

		/// <summary>
		/// Later trap groups start on 0x100 boundaries: 0x6100, 0x6200, 0x6300, 0x6400, 0x6500 and
		/// 0x6600.
		/// </summary>
		public const uint TRAP_INCORPORATECS_SAMPLEPOINT_ERROR = (0xFFFF6100);	/* Incorporate Colorspace: Cannot get the sample point.*/
		public const uint TRAP_COMPUTEOPCS_ERROR = (0xFFFF6200);	/* Produce Traps : Illegal comp num in colorspace when computing override.*/
		public const uint TRAP_INCORPORATECS_SEPNUMBER_ERROR = (0xFFFF6201);	/* Produce Traps : When Incorporating some Colorspace , we met some colorspace needing too many colorants*/
		public const uint TRAP_ALLSEP_INVALID = (0xFFFF6202);
	
		//not trap error
		public const uint ASSISTDEBUG_ENDJOB = (0xFFFF6300);	

		//trap image error
		public const uint TRAP_IMAGE_INVALIDCSTYPE_ERROR = (0xFFFF6400);
		public const uint TRAP_IMAGE_INVALIDOBJTYPE_ERROR = (0xFFFF6401);
		public const uint TRAP_IMAGE_INVALIDCTM_ERROR = (0xFFFF6402);
		public const uint TRAP_IMAGE_INVALIDIMAGEPARAM_ERROR = (0xFFFF6403);
		
		//traped obj member overload
		public const uint TRAP_IMAGE_NEWOBJMEMBEROVERLOAD_ERROR = (0xFFFF6404);
		//trap traped obj number overload
		public const uint TRAP_IMAGE_TRAPOBJARRAYOVERLOAD_ERROR = (0xFFFF6405);

		public const uint TRAP_IMAGE_NOEDGEDOINGIMAGETRAP_ERROR = (0xFFFF6406);
		public const uint TRAP_IMAGE_READORGVALIDDATA_ERROR = (0xFFFF6407);

		public const uint TRAP_IMAGE_INCORPNULL_ERROR = (0xFFFF6408);
		public const uint TRAP_IMAGE_GETPNTMASKVALUEFAIL_ERROR = (0xFFFF6409);
		public const uint TRAP_IMAGE_GETPNTIMAGEVALUEFAIL_ERROR = (0xFFFF640A);

		public const uint TRAP_IMAGE_CANNOTFINDIMGINSTANCE_ERROR = (0xFFFF640B);

		public const uint TRAP_IMAGE_IMAGEOBJTYPEWRONG_ERROR = (0xFFFF640C);
		
		public const uint TRAP_IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR = (0xFFFF640D);
		
		public const uint TRAP_IMAGE_NOTFINPOINTEDOBJ = (0xFFFF640E);

		public const uint TRAP_IMAGE_CURPNTNOTMEETBLACKTRAP = (0xFFFF640F);

		/*==========================================================*/
		//trap other error
		public const uint TRAP_SHADING_NOGENNODE = (0xFFFF6500);/* Nothing can be traped */
		public const uint TRAP_SHADING_TYPE45_NODELINK_NULL = (0xFFFF6501);
		public const uint TRAP_SHADING_TYPE45_NODELINK_TOOSHORT = (0xFFFF6502);
		public const uint TRAP_SHADING_TYPE45_NOTFOUNDLINK = (0xFFFF6503);
		/* Page Error */
		public const uint TRAP_PAGE_TOOCOMPLEX_ERROR = (0xFFFF6601);
	}
}
