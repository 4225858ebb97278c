/*
 * Defines the numeric IDs used in preflight report PreflightDetail elements. ParsePreflightXML
 * parses each ID attribute as hex and switches on these constants to choose how to localise the
 * value and the rule. The font-name IDs are derived from one base, and that run forms the
 * contiguous range the translator checks.
 */
namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    /// <summary>
    /// 所有code均为这里指定的，提供给预飞，PDFChecker端做的映射
    /// </summary>
    internal static class PreflightParameter
    {
        //前两个
        public const uint PF_INFO_INVALID = 0xffffffff;
        /// <summary>
        /// PF_INFO_INVALID is the largest uint value, and PF_INFO_XML is zero. No translation case
        /// handles either.
        /// </summary>
        public const uint PF_INFO_XML = 0x00000000;

        //文件部分 0x010000KK,KK为序号
        public const uint PF_INFO_PDFVERSION = 0x01000001;
        public const uint PF_INFO_PDFXVERSION = 0x01000002;
        public const uint PF_INFO_DOCENCODETYPE = 0x01000003;

        //页面部分 0x020000KK,KK为序号
        public const uint PF_INFO_PAGESIZE = 0x02000001;
        public const uint PF_INFO_BLANKPAGE = 0x02000002;
        public const uint PF_INFO_MULTILAYER = 0x02000003;

        //矢量部分 0x040000KK,KK为序号
        public const uint PF_INFO_LINELESSTHAN = 0x04000001;    //<0.012 pt
        public const uint PF_INFO_LINELTSEPEMT = 0x04000002;    //in separation other than 'All'
        public const uint PF_INFO_NODESMORETHAN = 0x04000003;   //>500nodes(对curve) >4096nodes (per path)
        /// <summary>
        /// This ID has no case in TranslatePreflightXMLValue, so its report value passes through
        /// untranslated.
        /// </summary>
        public const uint PF_INFO_WHITEFILSTROKNOTKT = 0x04000004;//white filled strokes not knocked out

        //颜色部分 0x050000KK,KK为序号
        public const uint PF_INFO_PATTERNUSED = 0x05000001;
        public const uint PF_INFO_RGBUSED = 0x05000002;
        public const uint PF_INFO_CALGRAYRGBUSED = 0x05000003;
        public const uint PF_INFO_LABUSED = 0x05000004;
        public const uint PF_INFO_ICCBASEDUSED = 0x05000005;
        public const uint PF_INFO_INDEXEDUSED = 0x05000006;
        public const uint PF_INFO_NCHANNELUSED = 0x05000007;
        public const uint PF_INFO_SPOTCOLORUSED = 0x05000008; //spot color used
        public const uint PF_INFO_INKCOVERAGEHT = 0x05000009;
        public const uint PF_INFO_TOTALSEPMT = 0x0500000A;
        public const uint PF_INFO_EXISTAMBSPOT = 0x0500000B;
        public const uint PF_INFO_SPOTALTNOTGCMYK = 0x0500000C;
        public const uint PF_INFO_PANTONESUFXNOT = 0x0500000D;
        public const uint PF_INFO_TEXTCHARUSEICC = 0x0500000E;
        /// <summary>
        /// These two IDs get fixed resource strings. They are also the details
        /// TranslatePreflightXML moves from the Color section to the Page section.
        /// </summary>
        public const uint PF_INFO_OVERPRINTEDSPOT = 0x0500000F;
        public const uint PF_INFO_TRANSPARENTSPOT = 0x05000010;


        //图片部分 0x060000KK,KK为序号
        public const uint PF_INFO_ROTATEDNOT90T = 0x06000001;
        public const uint PF_INFO_SKEWED = 0x06000002;
        public const uint PF_INFO_FLIPPED = 0x06000003;
        public const uint PF_INFO_XYSCALEDSAME = 0x06000004;
        public const uint PF_INFO_CONTONERESBELOW = 0x06000005;
        public const uint PF_INFO_CONTONERESABOVE = 0x06000006;
        public const uint PF_INFO_MONORESBELOW = 0x06000007;
        public const uint PF_INFO_MONORESABOVE = 0x06000008;
        public const uint PF_INFO_USE16BITS = 0x06000009;
        public const uint PF_INFO_USEOPI = 0x0600000A;
        public const uint PF_INFO_CONTONECOMRESS = 0x0600000B;
        public const uint PF_INFO_MONOCOMPRESS = 0x0600000C;
        public const uint PF_INFO_JPEGQFHT = 0x0600000D;
        public const uint PF_INFO_USEICCBASED = 0x0600000E;

        //渐变部分 0x070000KK,KK为序号
        public const uint PF_INFO_EXISTSHADING = 0x07000001;

        //字体部分 0x080000KK,KK为序号
        public const uint PF_INFO_TRUETYPEUSED = 0x08000001;
        public const uint PF_INFO_TYPE1USED = 0x08000002;
        public const uint PF_INFO_TYPE3USED = 0x08000003;
        public const uint PF_INFO_DBYTEFONTUSED = 0x08000004;
        public const uint PF_INFO_MMFONTUSED = 0x08000005;
        public const uint PF_INFO_FONTNOTEMBEDDED = 0x08000006;
        public const uint PF_INFO_EMBEDSUBSET = 0x08000007;
        /// <summary>
        /// FONTNAMEIS1 through FONTNAMEIS8 run 0x08000008 to 0x0800000F. TranslatePreflightXML
        /// tests membership with a &gt;= / &lt;= range check, so these eight must stay consecutive.
        /// </summary>
        public const uint PF_INFO_FONTNAMEIS1 = 0x08000008;
        public const uint PF_INFO_FONTNAMEIS2 = PF_INFO_FONTNAMEIS1 + 1;
        public const uint PF_INFO_FONTNAMEIS3 = PF_INFO_FONTNAMEIS1 + 2;
        public const uint PF_INFO_FONTNAMEIS4 = PF_INFO_FONTNAMEIS1 + 3;
        public const uint PF_INFO_FONTNAMEIS5 = PF_INFO_FONTNAMEIS1 + 4;
        public const uint PF_INFO_FONTNAMEIS6 = PF_INFO_FONTNAMEIS1 + 5;
        public const uint PF_INFO_FONTNAMEIS7 = PF_INFO_FONTNAMEIS1 + 6;
        public const uint PF_INFO_FONTNAMEIS8 = PF_INFO_FONTNAMEIS1 + 7;
        /// <summary>
        /// One past the last font-name slot, 0x08000010.
        /// </summary>
        public const uint PF_INFO_NEXT = PF_INFO_FONTNAMEIS1 + 8;

        //文字部分 0x090000KK,KK为序号
        public const uint PF_INFO_TEXTSMALLER = 0x09000001;
        public const uint PF_INFO_TEXTSTSEPEMT = 0x09000002;
        public const uint PF_INFO_BLACKCHARNOTOP = 0x09000003;
        public const uint PF_INFO_WHITECHARNOTKT = 0x09000004;
        public const uint PF_INFO_TEXTINVISIBLE = 0x09000005;

        //透明部分 0x0A000000
        public const uint PF_INFO_EXISTTRANS = 0x0A000001;

        /// <summary>
        /// In this group, HT, TR, BG, UCR and SPECIFICRI values get True/False translation, and
        /// RIUSED has its "Rendering intent" label replaced.
        /// </summary>
        public const uint PF_INFO_HTUSED = 0x0C000001;
        public const uint PF_INFO_TRUSED = 0x0C000002;
        public const uint PF_INFO_BGUSED = 0x0C000003;
        public const uint PF_INFO_UCRUSED = 0x0C000004;
        public const uint PF_INFO_RIUSED = 0x0C000005;
        public const uint PF_INFO_SPECIFICRI = 0x0C000006;
    }
}
