using System.Globalization;
using System.Resources;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 简单过程框架的本地化字符串(Resource.resx)
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Beldevo.Brabetra.JTP.SimpleJTP.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Abort_Timeout
        {
            get { return ResourceManager.GetString("Abort_Timeout", Culture); }
        }

        internal static string BGUsedFor
        {
            get { return ResourceManager.GetString("BGUsedFor", Culture); }
        }

        internal static string BlackTextNotOverprint
        {
            get { return ResourceManager.GetString("BlackTextNotOverprint", Culture); }
        }

        internal static string BoxType_Four
        {
            get { return ResourceManager.GetString("BoxType_Four", Culture); }
        }

        internal static string BoxType_One
        {
            get { return ResourceManager.GetString("BoxType_One", Culture); }
        }

        internal static string BoxType_Three
        {
            get { return ResourceManager.GetString("BoxType_Three", Culture); }
        }

        internal static string BoxType_Two
        {
            get { return ResourceManager.GetString("BoxType_Two", Culture); }
        }

        internal static string BoxType_Zero
        {
            get { return ResourceManager.GetString("BoxType_Zero", Culture); }
        }

        internal static string CalibratedGrayORRgbUsed
        {
            get { return ResourceManager.GetString("CalibratedGrayORRgbUsed", Culture); }
        }

        internal static string ContoneImageResAbove
        {
            get { return ResourceManager.GetString("ContoneImageResAbove", Culture); }
        }

        internal static string ContoneImageResBelow
        {
            get { return ResourceManager.GetString("ContoneImageResBelow", Culture); }
        }

        internal static string ContoneImagesWithSpecifiedCompressionMethods
        {
            get { return ResourceManager.GetString("ContoneImagesWithSpecifiedCompressionMethods", Culture); }
        }

        internal static string DocEncodeType
        {
            get { return ResourceManager.GetString("DocEncodeType", Culture); }
        }

        internal static string DocEncodeType_One
        {
            get { return ResourceManager.GetString("DocEncodeType_One", Culture); }
        }

        internal static string DocEncodeType_Zero
        {
            get { return ResourceManager.GetString("DocEncodeType_Zero", Culture); }
        }

        internal static string DoubleBytesFontUsed
        {
            get { return ResourceManager.GetString("DoubleBytesFontUsed", Culture); }
        }

        internal static string EmbeddedFontIsNotSubset
        {
            get { return ResourceManager.GetString("EmbeddedFontIsNotSubset", Culture); }
        }

        internal static string EmbeddedFontIsSubset
        {
            get { return ResourceManager.GetString("EmbeddedFontIsSubset", Culture); }
        }

        internal static string ExistAmbiguousSpotsColor
        {
            get { return ResourceManager.GetString("ExistAmbiguousSpotsColor", Culture); }
        }

        internal static string File_NoExist
        {
            get { return ResourceManager.GetString("File_NoExist", Culture); }
        }

        internal static string File_NotPDF
        {
            get { return ResourceManager.GetString("File_NotPDF", Culture); }
        }

        internal static string FlippedImages
        {
            get { return ResourceManager.GetString("FlippedImages", Culture); }
        }

        internal static string FontNotEmbeded
        {
            get { return ResourceManager.GetString("FontNotEmbeded", Culture); }
        }

        internal static string FontNotEmbededAndIgnore
        {
            get { return ResourceManager.GetString("FontNotEmbededAndIgnore", Culture); }
        }

        internal static string GraphType_One
        {
            get { return ResourceManager.GetString("GraphType_One", Culture); }
        }

        internal static string GraphType_Seven
        {
            get { return ResourceManager.GetString("GraphType_Seven", Culture); }
        }

        internal static string GraphType_Six
        {
            get { return ResourceManager.GetString("GraphType_Six", Culture); }
        }

        internal static string HalftonePhaseUsed
        {
            get { return ResourceManager.GetString("HalftonePhaseUsed", Culture); }
        }

        internal static string ICCBasedUsed
        {
            get { return ResourceManager.GetString("ICCBasedUsed", Culture); }
        }

        internal static string IndexedUsed
        {
            get { return ResourceManager.GetString("IndexedUsed", Culture); }
        }

        internal static string InkCoverageHighThan
        {
            get { return ResourceManager.GetString("InkCoverageHighThan", Culture); }
        }

        internal static string InternalError
        {
            get { return ResourceManager.GetString("InternalError", Culture); }
        }

        internal static string Is
        {
            get { return ResourceManager.GetString("Is", Culture); }
        }

        internal static string Isnot
        {
            get { return ResourceManager.GetString("Isnot", Culture); }
        }

        internal static string JPEGHighThan
        {
            get { return ResourceManager.GetString("JPEGHighThan", Culture); }
        }

        internal static string LabUsed
        {
            get { return ResourceManager.GetString("LabUsed", Culture); }
        }

        internal static string LineLessThan
        {
            get { return ResourceManager.GetString("LineLessThan", Culture); }
        }

        internal static string LineLessThanAndSeps
        {
            get { return ResourceManager.GetString("LineLessThanAndSeps", Culture); }
        }

        internal static string LineNodesMorethan
        {
            get { return ResourceManager.GetString("LineNodesMorethan", Culture); }
        }

        internal static string MergeFace_Err
        {
            get { return ResourceManager.GetString("MergeFace_Err", Culture); }
        }

        internal static string MergeSheet_Err
        {
            get { return ResourceManager.GetString("MergeSheet_Err", Culture); }
        }

        internal static string MoneImageResAbove
        {
            get { return ResourceManager.GetString("MoneImageResAbove", Culture); }
        }

        internal static string MoneImageResBelow
        {
            get { return ResourceManager.GetString("MoneImageResBelow", Culture); }
        }

        internal static string MoneImagesWithSpecifiedCompressionMethods
        {
            get { return ResourceManager.GetString("MoneImagesWithSpecifiedCompressionMethods", Culture); }
        }

        internal static string MultiMasterFontUsed
        {
            get { return ResourceManager.GetString("MultiMasterFontUsed", Culture); }
        }

        internal static string NChannelUsed
        {
            get { return ResourceManager.GetString("NChannelUsed", Culture); }
        }

        internal static string NOUseICC
        {
            get { return ResourceManager.GetString("NOUseICC", Culture); }
        }

        internal static string OverprintedSpotFills
        {
            get { return ResourceManager.GetString("OverprintedSpotFills", Culture); }
        }

        internal static string PageContainsLayers
        {
            get { return ResourceManager.GetString("PageContainsLayers", Culture); }
        }

        internal static string PageContainsSmoothShadings
        {
            get { return ResourceManager.GetString("PageContainsSmoothShadings", Culture); }
        }

        internal static string PageContainsTransparent
        {
            get { return ResourceManager.GetString("PageContainsTransparent", Culture); }
        }

        internal static string PageIsBlack
        {
            get { return ResourceManager.GetString("PageIsBlack", Culture); }
        }

        internal static string PageSize
        {
            get { return ResourceManager.GetString("PageSize", Culture); }
        }

        internal static string PANTONESufixNotCV
        {
            get { return ResourceManager.GetString("PANTONESufixNotCV", Culture); }
        }

        internal static string PatternUsed
        {
            get { return ResourceManager.GetString("PatternUsed", Culture); }
        }

        internal static string PDFVersionCompare_Five
        {
            get { return ResourceManager.GetString("PDFVersionCompare_Five", Culture); }
        }

        internal static string PDFVersionCompare_Four
        {
            get { return ResourceManager.GetString("PDFVersionCompare_Four", Culture); }
        }

        internal static string PDFVersionCompare_One
        {
            get { return ResourceManager.GetString("PDFVersionCompare_One", Culture); }
        }

        internal static string PDFVersionCompare_Three
        {
            get { return ResourceManager.GetString("PDFVersionCompare_Three", Culture); }
        }

        internal static string PDFVersionCompare_Two
        {
            get { return ResourceManager.GetString("PDFVersionCompare_Two", Culture); }
        }

        internal static string PDFVersionCompare_Zero
        {
            get { return ResourceManager.GetString("PDFVersionCompare_Zero", Culture); }
        }

        internal static string PDFVersionCompareResult
        {
            get { return ResourceManager.GetString("PDFVersionCompareResult", Culture); }
        }

        internal static string PDFXCompatible
        {
            get { return ResourceManager.GetString("PDFXCompatible", Culture); }
        }

        internal static string PDFXLevel_Five
        {
            get { return ResourceManager.GetString("PDFXLevel_Five", Culture); }
        }

        internal static string PDFXLevel_Four
        {
            get { return ResourceManager.GetString("PDFXLevel_Four", Culture); }
        }

        internal static string PDFXLevel_One
        {
            get { return ResourceManager.GetString("PDFXLevel_One", Culture); }
        }

        internal static string PDFXLevel_six
        {
            get { return ResourceManager.GetString("PDFXLevel_six", Culture); }
        }

        internal static string PDFXLevel_Three
        {
            get { return ResourceManager.GetString("PDFXLevel_Three", Culture); }
        }

        internal static string PDFXLevel_Two
        {
            get { return ResourceManager.GetString("PDFXLevel_Two", Culture); }
        }

        internal static string PDFXLevel_Zero
        {
            get { return ResourceManager.GetString("PDFXLevel_Zero", Culture); }
        }

        internal static string Preview_Fail
        {
            get { return ResourceManager.GetString("Preview_Fail", Culture); }
        }

        internal static string RenderingIntentForIs
        {
            get { return ResourceManager.GetString("RenderingIntentForIs", Culture); }
        }

        internal static string RenderingIntentUsed
        {
            get { return ResourceManager.GetString("RenderingIntentUsed", Culture); }
        }

        internal static string RenderIntent_One
        {
            get { return ResourceManager.GetString("RenderIntent_One", Culture); }
        }

        internal static string RenderIntent_Three
        {
            get { return ResourceManager.GetString("RenderIntent_Three", Culture); }
        }

        internal static string RenderIntent_Two
        {
            get { return ResourceManager.GetString("RenderIntent_Two", Culture); }
        }

        internal static string RenderIntent_Zero
        {
            get { return ResourceManager.GetString("RenderIntent_Zero", Culture); }
        }

        internal static string RGBUsed
        {
            get { return ResourceManager.GetString("RGBUsed", Culture); }
        }

        internal static string RotatedNot90TimesImages
        {
            get { return ResourceManager.GetString("RotatedNot90TimesImages", Culture); }
        }

        internal static string ScaleSameInXY
        {
            get { return ResourceManager.GetString("ScaleSameInXY", Culture); }
        }

        internal static string SeparationNumberAbove
        {
            get { return ResourceManager.GetString("SeparationNumberAbove", Culture); }
        }

        internal static string SkewedImages
        {
            get { return ResourceManager.GetString("SkewedImages", Culture); }
        }

        internal static string SpotAlternateNotDeviceCMYK
        {
            get { return ResourceManager.GetString("SpotAlternateNotDeviceCMYK", Culture); }
        }

        internal static string SpotColorUsed
        {
            get { return ResourceManager.GetString("SpotColorUsed", Culture); }
        }

        internal static string TextIsInvisible
        {
            get { return ResourceManager.GetString("TextIsInvisible", Culture); }
        }

        internal static string TextORLineNotUsedICC
        {
            get { return ResourceManager.GetString("TextORLineNotUsedICC", Culture); }
        }

        internal static string TextORLineUsedICC
        {
            get { return ResourceManager.GetString("TextORLineUsedICC", Culture); }
        }

        internal static string TextSmaller
        {
            get { return ResourceManager.GetString("TextSmaller", Culture); }
        }

        internal static string TextSmallerAndSeps
        {
            get { return ResourceManager.GetString("TextSmallerAndSeps", Culture); }
        }

        internal static string Time_Info
        {
            get { return ResourceManager.GetString("Time_Info", Culture); }
        }

        internal static string Time_Out
        {
            get { return ResourceManager.GetString("Time_Out", Culture); }
        }

        internal static string TransferCurveUsedFor
        {
            get { return ResourceManager.GetString("TransferCurveUsedFor", Culture); }
        }

        internal static string TransparentSpotFills
        {
            get { return ResourceManager.GetString("TransparentSpotFills", Culture); }
        }

        internal static string TrueTypeFontUsed
        {
            get { return ResourceManager.GetString("TrueTypeFontUsed", Culture); }
        }

        internal static string Type1FontUsed
        {
            get { return ResourceManager.GetString("Type1FontUsed", Culture); }
        }

        internal static string Type3FontUsed
        {
            get { return ResourceManager.GetString("Type3FontUsed", Culture); }
        }

        internal static string UCRUsedFor
        {
            get { return ResourceManager.GetString("UCRUsedFor", Culture); }
        }

        internal static string Use16BitsImages
        {
            get { return ResourceManager.GetString("Use16BitsImages", Culture); }
        }

        internal static string UseICC
        {
            get { return ResourceManager.GetString("UseICC", Culture); }
        }

        internal static string WhiteGraphicsNotKnockout
        {
            get { return ResourceManager.GetString("WhiteGraphicsNotKnockout", Culture); }
        }

        internal static string WhiteTextNotKnockout
        {
            get { return ResourceManager.GetString("WhiteTextNotKnockout", Culture); }
        }

        internal static string Running_On
        {
            get { return ResourceManager.GetString("Running_On", Culture); }
        }

        internal static string Param_Error
        {
            get { return ResourceManager.GetString("Param_Error", Culture); }
        }

        internal static string DoubleBurn
        {
            get { return ResourceManager.GetString("DoubleBurn", Culture); }
        }

        internal static string DoubleBurn_Suc
        {
            get { return ResourceManager.GetString("DoubleBurn_Suc", Culture); }
        }

        internal static string Impose
        {
            get { return ResourceManager.GetString("Impose", Culture); }
        }

        internal static string Impose_Suc
        {
            get { return ResourceManager.GetString("Impose_Suc", Culture); }
        }

        internal static string Impose_NoPage
        {
            get { return ResourceManager.GetString("Impose_NoPage", Culture); }
        }
    }
}
