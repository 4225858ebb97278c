using System;
using System.Linq;
using Beldevo.Workflow.Document;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Color;
using Beldevo.Color.IJP;

namespace Beldevo.Workflow.Resource.IJP
{
    #region IResInstIJP 成员
    /// <summary>
    /// 版式资源
    /// </summary>
    public interface IResInstIJP : IResInstIA
    {
        /// <summary>
        /// 模块名
        /// </summary>
        string ModuleName { get; set; }
    }
    #endregion

    public interface IProofIJP
    {
        string ModuleName
        {
            get;set;
        }
        /// <summary>
        /// 定制时需要编译的名称
        /// </summary>
        IComHost ComHost
        {
            get;
        }
        /// <summary>
        /// 调用的接口
        /// </summary>
        IPrintMan ComFace
        {
            get;
        }
        /// <summary>
        /// 引起IJP的内嵌调用
        /// 需要立即初始化rip
        /// 初始化时，将读出版式文件与参数
        /// 节省到每次执行的时间
        /// 读出的参数有
        /// * 版式文件中的阵列参数
        /// * 版式文件中内置的画幅
        /// * 制版参数文件中BITPERSAMPLEJOB
        /// * 制版参数文件中NameRuleByIndex
        /// * 制版参数文件中NewNameRuleFile
        /// 更改参数见 PresetIJPEntries
        /// </summary>
        void Print(ref PrintItem item);
    }
    public enum ParamIndex
    {
        DEVICE_PARAM_INDEX_BEGIN = 0,
        DEVICE_PARAM_INDEX_Resolution = 1,					/* CHAR** */
        DEVICE_PARAM_INDEX_ColorMode = 2,					/* INT    */
        DEVICE_PARAM_INDEX_PageSize = 3,					/* CHAR** */
        DEVICE_PARAM_INDEX_Margin = 4,						/* CHAR** */
        DEVICE_PARAM_INDEX_Copies = 5,						/* INT    */
        DEVICE_PARAM_INDEX_ColorModePlanes = 6,				/* CHAR** */
        DEVICE_PARAM_INDEX_OutputColorPlaneOrder = 7,		/* CHAR** */
        DEVICE_PARAM_INDEX_MirrorPrint = 9,					/* INT    */
        DEVICE_PARAM_INDEX_NegativePrint = 10,				/* INT    */
        DEVICE_PARAM_INDEX_DisableOutPaper = 11,			/* CHAR** */
        DEVICE_PARAM_INDEX_TuneFileName = 12,				/* CHAR** */
        DEVICE_PARAM_INDEX_TamplateMode = 13,				/* INT    */
        DEVICE_PARAM_INDEX_Sts_TiffTag = 14,				/* CHAR** */
        DEVICE_PARAM_INDEX_JobType = 15,					/* INT    */
        DEVICE_PARAM_INDEX_TemplateType = 16,				/* INT    */
        DEVICE_PARAM_INDEX_SpotFileTag = 18,				/* CHAR** */
        DEVICE_PARAM_INDEX_Border = 19,						/* INT    */
        DEVICE_PARAM_INDEX_BorderSize = 20,					/* INT    */
        DEVICE_PARAM_INDEX_BorderMargin = 21,				/* INT    */
        DEVICE_PARAM_INDEX_CyanReplace = 22,				/* INT    */
        DEVICE_PARAM_INDEX_MagentaReplace = 23,				/* INT    */
        DEVICE_PARAM_INDEX_YellowReplace = 24,				/* INT    */
        DEVICE_PARAM_INDEX_BlackReplace = 25,				/* INT    */
        DEVICE_PARAM_INDEX_PaperWhite = 26,					/* CHAR** */
        DEVICE_PARAM_INDEX_SpotFileName = 27,				/* CHAR** */
        DEVICE_PARAM_INDEX_SpotReplace = 28,				/* INT    */
        DEVICE_PARAM_INDEX_PrintStatus = 29,				/* INT    */
        DEVICE_PARAM_INDEX_ProductVersion = 30,				/* Double    */
        DEVICE_PARAM_INDEX_UseSolution = 31,				/* INT    */
        DEVICE_PARAM_INDEX_ColorTuneName = 32,				/* CHAR** */
        DEVICE_PARAM_INDEX_BlackCompensate = 33,				/* INT    */
        DEVICE_PARAM_INDEX_PrintMeasure = 34,                      /* INT    */
        DEVICE_PARAM_INDEX_ScreenType = 35,						/* INT    */
        DEVICE_PARAM_INDEX_BitFM = 36,							/* INT    */
        DEVICE_PARAM_INDEX_PrinterLevel = 37,						/* INT    */
        DEVICE_PARAM_INDEX_MulticolorFile = 38,						/* INT 是否为多色位文件 */
        DEVICE_PARAM_INDEX_SolutionName = 39,						/* INT 制版方案名称 */
        DEVICE_PARAM_INDEX_OutColorPlaneMask = 40,                     //INT
        /*存放内置信息参数*/
        DEVICE_PARAM_INDEX_TEXT_PrintText = 41,                        // INT是否打印所有内置文本信息
        DEVICE_PARAM_INDEX_TEXT_PrintTime = 42,
        DEVICE_PARAM_INDEX_TEXT_PrintSolution = 43,
        DEVICE_PARAM_INDEX_TEXT_PrintColorTune = 44,
        DEVICE_PARAM_INDEX_TEXT_PrintTemplate = 45,
        DEVICE_PARAM_INDEX_TEXT_PrintHotfolder = 46,
        DEVICE_PARAM_INDEX_TEXT_PrintSpot = 47,
        DEVICE_PARAM_INDEX_TEXT_PrintJobName = 48,                     //INT
        DEVICE_PARAM_INDEX_TEXT_AttachedInfo = 49,                     // INT   是否附加附加信息
        DEVICE_PARAM_INDEX_BorderLineWidthXY = 50,
        DEVICE_PARAM_INDEX_COLORBAR_PrintColorbar = 51,
        DEVICE_PARAM_INDEX_COLORBAR_TiffName = 52,
        DEVICE_PARAM_INDEX_COLORBAR_ColorManage = 53,
        DEVICE_PARAM_INDEX_COLORBAR_OnlyOneStrip = 54,
        /*存放内置信息参数*/
        DEVICE_PARAM_INDEX_TRIM_Name = 55,                             //STRING 内置圆标
        DEVICE_PARAM_INDEX_TRIM_Size = 56,                             //STRING 尺寸
        DEVICE_PARAM_INDEX_TRIM_NameList = 57,                         //STRING 详细信息
        DEVICE_PARAM_INDEX_AutoSplitPage = 58,                         //INT 自动分页
        DEVICE_PARAM_INDEX_SplitGap = 59,                              //INT 开裁时多余的间隙
        DEVICE_PARAM_INDEX_PortType = 60,                              //INT //0:COM 连接打印机; 1:USB 连接;
        DEVICE_PARAM_INDEX_TEXT_PrintPeedPage = 61,                    //INT 打印抓纸头标识
        DEVICE_PARAM_INDEX_AlignType = 62,                             //INT glue对齐方式 0:左 1:中 2:右
        DEVICE_PARAM_INDEX_PaperSizeIndex = 63,                        //INT 适应版面纸张大小的索引
        DEVICE_PARAM_INDEX_FMScreenType = 64,                          //INT 0:FM,1调幅，2无
        DEVICE_PARAM_INDEX_DeviceName = 65,                            //SString 输出设备名称
        DEVICE_PARAM_INDEX_JobName = 66,                               //SString 稿件名*****************
        DEVICE_PARAM_INDEX_DropSize = 67,                              //INT滴墨/喷墨尺寸
        DEVICE_PARAM_INDEX_SupportColorModeList = 68,                  //STRING 此打印机支持的工作模式列表
        DEVICE_PARAM_INDEX_BlueProof = 69,                             //INT 是否网打
        DEVICE_PARAM_INDEX_UnPrintSize = 70,                           //INT 无制品尺寸
        DEVICE_PARAM_INDEX_CoatedProof = 71,                           //INT 是否网打铜版 / 非铜版
        DEVICE_PARAM_INDEX_PaperTag = 72,                              //INT 纸张类型标签*(优先级比DEVICE_PARAM_INDEX_DisableOutPaper）=0:没有纸张标签 1:白边标签 2:白底标签*/
        DEVICE_PARAM_INDEX_SubJobPosition = 73,                        //子JOB在整JOB中的位置
        DEVICE_PARAM_INDEX_SubJobSize = 74,                            //子JOB的画幅尺寸
        DEVICE_PARAM_INDEX_Density = 75,                               //dpi,打印密度
        DEVICE_PARAM_INDEX_PlaneIndex = 76,                           //RDT处理时的色版号
        DEVICE_PARAM_INDEX_Gray = 77,                                   //灰度打印标记
        DEVICE_PARAM_INDEX_Combine = 78,                                //Combine打印标记
        DEVICE_PARAM_INDEX_LastJob = 79,								//结尾一页
        DEVICE_PARAM_INDEX_Node = 80,								//5035输出档集
        DEVICE_PARAM_INDEX_JobTag = 81,								//输出时给出的写入档集第一位的数值
        DEVICE_PARAM_INDEX_RDT = 82,
        DEVICE_PARAM_ADV_BEGIN = 65536,
        DEVICE_PARAM_ADV_INDEX_InkType = 65537,							/* CHAR** 墨水类型 */
        DEVICE_PARAM_ADV_INDEX_BlackType = 65538,							/* CHAR** 黑版类型 */
        DEVICE_PARAM_ADV_INDEX_MediaType = 65539,							/* CHAR** 胶片材料 */
        DEVICE_PARAM_ADV_INDEX_MediaName = 65540,							/* CHAR** FILM卷筒名称 */
        DEVICE_PARAM_ADV_INDEX_FeedPageAdj = 65541,							/* CHAR** 调整送纸量 */
        DEVICE_PARAM_ADV_INDEX_NoMargin = 65542,							/* INT 取消无制品区 */
        DEVICE_PARAM_ADV_INDEX_BiDirection = 65543,							/* INT 是否双向打印 */
        DEVICE_PARAM_ADV_INDEX_DropSize = 65544,							/* INT 滴墨量 */
        DEVICE_PARAM_ADV_INDEX_AutoCut = 65545,								/* INT 自动剪切 */
        DEVICE_PARAM_ADV_INDEX_PaperPath = 65546,							/* INT 纸张路径 */
        DEVICE_PARAM_ADV_INDEX_Vacuum = 65547,								/* INT 压力 */
        DEVICE_PARAM_ADV_INDEX_Quality = 65548,								/* INT 打印质量 */
        DEVICE_PARAM_ADV_INDEX_PrintSpeed = 65549,							/* INT 打印速度 */
        DEVICE_PARAM_ADV_INDEX_PrintPass = 65550,							/* INT 打印过数 */
        DEVICE_PARAM_ADV_INDEX_Drytime = 65551,								/* INT 干燥时间 */
        DEVICE_PARAM_ADV_INDEX_CutSpeed = 65552,							/* INT 剪切速度 */
        DEVICE_PARAM_ADV_INDEX_Nozzle = 65553,							/* INT 喷头列表 */

        DEVICE_PARAM_ADV_SPECIAL_BEGIN = 131056,
        DEVICE_PARAM_ADV_SPECIAL_OKI = 131057,
             
        COLORSOLUTION_PARAM_BEGIN = 131072,
        COLORSOLUTION_PARAM_INDEX_CalibrationType = 131073,  /* 0:feedback, 1:feedforward                                  (char19*)c_szCalibrationType */
        COLORSOLUTION_PARAM_INDEX_MeasureDeviceID = 131074,  /* legal ID defined in the file ..\ICC\Data\MeasureDevice.ini (char19*)c_szMeasureDeviceID */
        COLORSOLUTION_PARAM_INDEX_DensityStatus = 131075,    /* legal ID defined in the file ..\ICC\Data\DensityStatus.ini (char19*)c_szDensityStatus */
        COLORSOLUTION_PARAM_INDEX_CalcCurveMethod = 131076,  /* 0:use cubic method, 1:use            (char19*)c_szCalcCurveMethod */
        COLORSOLUTION_PARAM_INDEX_DoCalibration = 131077,    /* 0:disable, 1:Enable                   (char19*)c_szDoCalibration */
        COLORSOLUTION_PARAM_INDEX_DoLinearization = 131078,  /* 0:disable, 1:Enable                 (char19*)c_szDoLinearization */
        COLORSOLUTION_PARAM_INDEX_MaxBlackInkByPercent = 131079,  /* max inking of black                                    (char19*)c_szMaxBlackInkByPercent */
        COLORSOLUTION_PARAM_INDEX_MaxInkByPercent = 131080,  /* max inking of C, M, Y                                        (char19*)c_szMaxInkByPercent */
        COLORSOLUTION_PARAM_INDEX_CurrentPos = 131081,       /* 0~5. 0:CMYK 1:CMYKL1 2:CMYKL1L2 3:CMYKL1L2L3 4:CMYKL1L2L3L4  5:CMYKL1L2L3L4P1.
        add colorbar, the count of patch must be 20 or 10, for colorbar method curve, remove
        white at the end of strip, and resample to 256 data, then transfer to printer, add
        the encoded data to 2dMatrix, the linearization data_structure bumped up from size     (char19*)c_szCurrentPos
        3 to 1000+ size
        0~5. 0:CMYK  1:CMYKLcLm   2:CMYKLcLmLk  3:CMYKLcLmLkGO  4:CMYKLcLmLkG   */
        COLORSOLUTION_PARAM_INDEX_DeviceProfile = 131082,    /* file path or legal profile ID      (char19*)c_szDeviceProfile_Visual */
        COLORSOLUTION_PARAM_INDEX_SourceProfile = 131083,    /* file path or legal profile ID    (char19*)c_szSourceProfile_Visual */
        COLORSOLUTION_PARAM_INDEX_DeviceLinkProfile = 131085, /* file path or legal profile ID*/
        COLORSOLUTION_PARAM_INDEX_OtherDeviceLinkProfile = 131086,
        COLORSOLUTION_PARAM_INDEX_LinearizationFile = 131087,  //线性化文件
        COLORSOLUTION_PARAM_INDEX_PaperName = 131088,  /* INT */
        COLORSOLUTION_PARAM_INDEX_CreateTime = 131089,  /*制版时间-INT*/
        COLORSOLUTION_PARAM_INDEX_AddPaperWhite = 131090,  /* INT */
        COLORSOLUTION_PARAM_INDEX_DeviceCount = 131095,//int
        COLORSOLUTION_PARAM_INDEX_DeltaE = 131096,  /* INT */
        COLORSOLUTION_PARAM_INDEX_RenderIntent = 131097,  /* INT */        
        COLORSOLUTION_PARAM_INDEX_UseDevicelinkICC = 131098,  /* 0:未选择使用  1 ：选择使用 */
        COLORSOLUTION_PARAM_INDEX_DevicelinkICCFile = 131099,  /* ICC文件名 */
        COLORSOLUTION_PARAM_INDEX_DeviceIDs = 131100,
        COLORSOLUTION_PARAM_INDEX_Resolution = 131101,
        COLORSOLUTION_PARAM_INDEX_ColorMode = 131103,
        COLORSOLUTION_PARAM_INDEX_InkType = 131104,
        COLORSOLUTION_PARAM_INDEX_BlackType = 131105,
        COLORSOLUTION_PARAM_INDEX_MediaType = 131106,
        COLORSOLUTION_PARAM_INDEX_MaxInkByPercent1 = 131107,
        COLORSOLUTION_PARAM_INDEX_MaxInkByPercent2 = 131108,
        COLORSOLUTION_PARAM_INDEX_FMScreenType = 131109,        /*deviceindex-int*/
        COLORSOLUTION_PARAM_INDEX_OriginalWhitePoint = 131110,  //DWORD
        COLORSOLUTION_PARAM_INDEX_WhitePointOffset = 131111,      //INT
        SPOTCOLOR_PARAM_BEGIN = 196608,
        SPOTCOLOR_PARAM_INDEX_SpotStructure = 196609,        //镭射专色
        MAIN_PARAM_BEGIN = 262144,
        MAIN_PARAM_BEGIN_Tpl = 266240,
        MAIN_PARAM_INDEX_TemplateName = 266242,
        MAIN_PARAM_INDEX_EnableGanging = 266243,
        /* ---------------------------------------------- */
        MAIN_PARAM_BEGIN_Tpl_Dev_Independ = 270336,
        MAIN_PARAM_INDEX_PrintMode = 270339,  /*Separation | Composite | CompositeGray */
        MAIN_PARAM_INDEX_BitsPerSampleOfJob = 270340,
        MAIN_PARAM_INDEX_PlateNameList = 270341,
        MAIN_PARAM_INDEX_NameRuleByIndex = 270342,       /* RULE_UseColor = 1,  RULE_NoUseSPOTNUMBER = 2, */
        MAIN_PARAM_INDEX_NewNameRuleFile = 270343,       /* NameRuleFile */
        MAIN_PARAM_INDEX_IgnoreNumberMode = 270344,        //每个色单独一页时，忽略切大版的页码设置
        /* ---------------------------------------------- */
        MAIN_PARAM_BEGIN_job = 274432,
        MAIN_PARAM_INDEX_HotFolderName = 274433,
        MAIN_PARAM_INDEX_PageName = 274434,
        MAIN_PARAM_INDEX_JobName = 274435,
        PARAM_INDEX_Compare_GangingInOnePage = 983041, /* whether put ganging sheet in one page */
        PARAM_INDEX_Compare_DeviceParamAndColorSolution = 983042, /* compare after submit  */

        /* 027 所用的短名: 同名参数的长名之值; 其余的值未见于代码(0x100 起) */
        ResolutionInX = DEVICE_PARAM_INDEX_Resolution,
        ColorMode = DEVICE_PARAM_INDEX_ColorMode,
        PageSize = DEVICE_PARAM_INDEX_PageSize,
        DisableOutPut = DEVICE_PARAM_INDEX_DisableOutPaper,
        ColorToneCurve = DEVICE_PARAM_INDEX_ColorTuneName,
        SplitGap = DEVICE_PARAM_INDEX_SplitGap,
        PaperSize = DEVICE_PARAM_INDEX_PaperSizeIndex,
        FMScreenType_ScreenMode = DEVICE_PARAM_INDEX_FMScreenType,
        BlueProof = DEVICE_PARAM_INDEX_BlueProof,
        PRF_CoatedProof = DEVICE_PARAM_INDEX_CoatedProof,
        PaperType = DEVICE_PARAM_INDEX_PaperTag,
        CombineReader = DEVICE_PARAM_INDEX_Combine,
        PARAM_INT_SPOT_FILE = DEVICE_PARAM_INDEX_SpotFileName,
        InkType = DEVICE_PARAM_ADV_INDEX_InkType,
        INKTYPE = DEVICE_PARAM_ADV_INDEX_InkType,
        BkInkType = DEVICE_PARAM_ADV_INDEX_BlackType,
        MediaType = DEVICE_PARAM_ADV_INDEX_MediaType,
        MediaString = DEVICE_PARAM_ADV_INDEX_MediaName,
        PaperName = DEVICE_PARAM_ADV_INDEX_MediaName,
        FeedAdjust = DEVICE_PARAM_ADV_INDEX_FeedPageAdj,
        BiDirection = DEVICE_PARAM_ADV_INDEX_BiDirection,
        BIDIRECTION = DEVICE_PARAM_ADV_INDEX_BiDirection,
        PrintDir = DEVICE_PARAM_ADV_INDEX_BiDirection,
        AutoCut = DEVICE_PARAM_ADV_INDEX_AutoCut,
        AUTOCUT = DEVICE_PARAM_ADV_INDEX_AutoCut,
        RollCutPaper = DEVICE_PARAM_ADV_INDEX_AutoCut,
        PaperPath = DEVICE_PARAM_ADV_INDEX_PaperPath,
        Vaccum = DEVICE_PARAM_ADV_INDEX_Vacuum,
        PrintQuality = DEVICE_PARAM_ADV_INDEX_Quality,
        PRINTQUALITY = DEVICE_PARAM_ADV_INDEX_Quality,
        PRINTSPEED = DEVICE_PARAM_ADV_INDEX_PrintSpeed,
        PRINTPASS = DEVICE_PARAM_ADV_INDEX_PrintPass,
        NozzleCheck = DEVICE_PARAM_ADV_INDEX_Nozzle,
        RenderIntent = COLORSOLUTION_PARAM_INDEX_RenderIntent,
        WhitePoint = COLORSOLUTION_PARAM_INDEX_WhitePointOffset,
        PrintName = 0x100,
        ColoePackPath,
        CenterAcross,
        InDicatePageSize,
        RetainBlack,
        DeviceGrayToDeviceRGB,
        NodeID,
        JDFJobID,

    } /* END ENUM Param_Index */
}
