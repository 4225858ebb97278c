namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    /// <summary>
    /// 预飞规则(票据项)的类别, 即引擎报告的信息码 PF_INFO_*(PreflightParameter)
    /// </summary>
    public enum ErrorType : uint
    {
        //兼容性
        PDFVersion = PreflightParameter.PF_INFO_PDFVERSION,
        PDFX = PreflightParameter.PF_INFO_PDFXVERSION,
        DocEncode = PreflightParameter.PF_INFO_DOCENCODETYPE,

        //页面
        PageSize = PreflightParameter.PF_INFO_PAGESIZE,
        Blank = PreflightParameter.PF_INFO_BLANKPAGE,
        Layer = PreflightParameter.PF_INFO_MULTILAYER,

        //线条
        LineLessThan = PreflightParameter.PF_INFO_LINELESSTHAN,
        AreaTooManyAndSmaller = PreflightParameter.PF_INFO_LINELTSEPEMT,
        NodeOfLine = PreflightParameter.PF_INFO_NODESMORETHAN,
        WhiteGraphicsNotKnock = PreflightParameter.PF_INFO_WHITEFILSTROKNOTKT,

        //颜色
        PatternUsed = PreflightParameter.PF_INFO_PATTERNUSED,
        ColourSpaceRGB = PreflightParameter.PF_INFO_RGBUSED,
        ColorSpaceCalGray = PreflightParameter.PF_INFO_CALGRAYRGBUSED,
        ColorSpaceLAB = PreflightParameter.PF_INFO_LABUSED,
        ColorSpaceICCBased = PreflightParameter.PF_INFO_ICCBASEDUSED,
        ColorSpaceIndexed = PreflightParameter.PF_INFO_INDEXEDUSED,
        ColorSpaceNChanel = PreflightParameter.PF_INFO_NCHANNELUSED,
        ColorSpaceSpot = PreflightParameter.PF_INFO_SPOTCOLORUSED,
        TAC = PreflightParameter.PF_INFO_INKCOVERAGEHT,
        SeparationCount = PreflightParameter.PF_INFO_TOTALSEPMT,
        ColorSpaceSeparation = PreflightParameter.PF_INFO_EXISTAMBSPOT,
        SpotAlternateSpace = PreflightParameter.PF_INFO_SPOTALTNOTGCMYK,
        PantoneSuffix = PreflightParameter.PF_INFO_PANTONESUFXNOT,
        TextORLineUsedICC = PreflightParameter.PF_INFO_TEXTCHARUSEICC,
        OverPrintSpot = PreflightParameter.PF_INFO_OVERPRINTEDSPOT,
        NotOverPrintSpot = PreflightParameter.PF_INFO_TRANSPARENTSPOT,

        //图像
        RotateAngle = PreflightParameter.PF_INFO_ROTATEDNOT90T,
        Slant = PreflightParameter.PF_INFO_SKEWED,
        Mirror = PreflightParameter.PF_INFO_FLIPPED,
        SamePixelScale = PreflightParameter.PF_INFO_XYSCALEDSAME,
        TrueGoryRes = PreflightParameter.PF_INFO_CONTONERESBELOW,
        TrueGoryResAbove = PreflightParameter.PF_INFO_CONTONERESABOVE,
        BlackWhiteRes = PreflightParameter.PF_INFO_MONORESBELOW,
        BlackWhiteResAbove = PreflightParameter.PF_INFO_MONORESABOVE,
        Use16Byte = PreflightParameter.PF_INFO_USE16BITS,
        TrueGorayCompress = PreflightParameter.PF_INFO_CONTONECOMRESS,
        MoneCompress = PreflightParameter.PF_INFO_MONOCOMPRESS,
        JPEGQFactor = PreflightParameter.PF_INFO_JPEGQFHT,
        ImageIccTagged = PreflightParameter.PF_INFO_USEICCBASED,

        //渐变
        Shading = PreflightParameter.PF_INFO_EXISTSHADING,

        //字体
        FontTypeTrueType = PreflightParameter.PF_INFO_TRUETYPEUSED,
        FontTypeType1 = PreflightParameter.PF_INFO_TYPE1USED,
        FontTypeType3 = PreflightParameter.PF_INFO_TYPE3USED,
        FontTypeType0 = PreflightParameter.PF_INFO_DBYTEFONTUSED,
        FontTypeMultiType1 = PreflightParameter.PF_INFO_MMFONTUSED,
        FontEmbeded = PreflightParameter.PF_INFO_FONTNOTEMBEDDED,
        SubsetEmbed = PreflightParameter.PF_INFO_EMBEDSUBSET,

        //文字
        TextSmallerThan = PreflightParameter.PF_INFO_TEXTSMALLER,
        TextSepTooManyAndSmaller = PreflightParameter.PF_INFO_TEXTSTSEPEMT,
        BlackTextNotOp = PreflightParameter.PF_INFO_BLACKCHARNOTOP,
        WhiteTextNotKnock = PreflightParameter.PF_INFO_WHITECHARNOTKT,
        TextInvalid = PreflightParameter.PF_INFO_TEXTINVISIBLE,

        //透明
        Transparency = PreflightParameter.PF_INFO_EXISTTRANS,

        //渲染
        HalftonePhaseUsed = PreflightParameter.PF_INFO_HTUSED,
        TransferUsedFor = PreflightParameter.PF_INFO_TRUSED,
        BGUsedFor = PreflightParameter.PF_INFO_BGUSED,
        UCRUsedFor = PreflightParameter.PF_INFO_UCRUSED,
        RenderingIntent = PreflightParameter.PF_INFO_RIUSED,
        COMMONRendering = PreflightParameter.PF_INFO_SPECIFICRI,
    }
}
