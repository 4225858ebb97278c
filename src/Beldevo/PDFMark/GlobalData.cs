/*
 * Holds the shared constants, names and small value types used when building marks. These include
 * the tolerance for near-zero sizes, default sizes and positions, and the two delimiters that pack
 * mark data into strings. It also holds the standard mark names, a CMYK identity table and enums
 * for mark types, positions and colour modes. The two structs serialise their fields with
 * SeparatorInComponent, while GlobalFunction splits such strings back and joins whole components
 * with ComponentSeparator.
 */
using System;
using System.Linq;


namespace Beldevo.PDFMark
{
    public static class GlobalData
    {
        #region Common





       
        /// <summary>
        /// const date
        /// </summary>
        public const int StandardMarkSize = 15;
        /// <summary>
        /// Tolerance for treating a float as zero; DrawCircle rejects a box whose width or height
        /// lies strictly between -0.001 and 0.001.
        /// </summary>
        public const float MINFLOAT = 0.001f;
        public const int DefaultFontSize = 8;
        public const float DefaultColorBarWidth = 10.0f;
        /// <summary>
        /// Cast from the enum, so the default is 2, the CMYK mode.
        /// </summary>
        public const int DefaultDeviceColorMode = (int)DEVICECOLORMODE.DeviceColorMode_CMYK;
        /// <summary>
        /// Evaluates to 1, the top position.
        /// </summary>
        public const int DefaultAdditionalMarkPos = (int)ADDITIONALMARK_POS.MarkInfoPos_Top;
        /// <summary>
        /// Individual component separator
        /// </summary>
        public static readonly string ComponentSeparator = "$damnedidiotsillyspotnameseparator1";//< Individual component separator
        /// <summary>
        /// Joins the fields inside one component, as in the structs' ToString methods;
        /// SplitOneComponent reverses it.
        /// </summary>
        public static readonly string SeparatorInComponent = "$damnedidiotsillyspotnameseparator2";//< Separator inside a single component
        /// <summary>
        /// Standard mark type's name list
        /// </summary>
        public static readonly string[] StdMarkList = new string[StandardMarkSize]{
            "CrossMark",
            "SolidCircle",
            "InternalCutLine",
            "ExternalCutLine",
            "FoldingLine",
            "BookSpine",
            "AntiCross",
            "RectMark",
            "SquareMark",
            "CircleMark",
            "LCross",
            "UCross",
            "CornerMark",
            "HollowCircle",
            "T_Shape"};
      
        #endregion

        /// <summary>
        /// 1C=100%,1M,1Y,1K
        /// </summary>
        public static float[,] CMYKValue = new float[,] { { 1.0f, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };
        /// <summary>
        /// CMYK name
        /// </summary>
        public static string[] CMYKChar = new string[] { "C", "M", "Y", "K" };
        /// <summary>
        /// composite Spot's component
        /// formart: "SpotName,C_value,M_value,Y_value,K_value"
        /// </summary>
        public struct ComSpotComponent
        {
            /// <summary>
            /// ToString serialises these in the order name, C, M, Y, K.
            /// </summary>
            private string _spotName;
            private float _c;
            private float _m;
            private float _y;
            private float _k;

            public string SpotName
            {
                get{return _spotName;}
                set { _spotName = value; }
            }
            public float C
            {
                get{ return _c; }
                set { _c = value; }
            }
            public float M
            {
                get { return _m; }
                set { _m = value; }
            }
            public float Y
            {
                get { return _y; }
                set { _y = value; }
            }
            public float K
            {
                get { return _k; }
                set { _k = value; }
            }

            public override string ToString()
            {
                // Floats use the invariant culture, so the decimal mark is a period. For example,
                // name P with C 0, M 0.5, Y 1 and K 0 yields P, 0, 0.5, 1 and 0 joined by
                // SeparatorInComponent.
                string[] component = new string[
                    5]{SpotName, C.ToString(System.Globalization.CultureInfo.InvariantCulture), 
                    M.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Y.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    K.ToString(System.Globalization.CultureInfo.InvariantCulture)};
                return string.Join(GlobalData.SeparatorInComponent, component);
            }
        };
        /// <summary>
        /// a single component of RipMark
        /// </summary>
        public struct RipInfoComponent
        {
            /// <summary>
            /// All six values are kept as text, and ToString joins them in declaration order.
            /// </summary>
            private string _resolution;
            private string _dotShape;
            private string _dotFrequency;
            private string _paneName;
            private string _dotAngle;
            private string _grayscaleLevel;

            public string Resolution
            {
                get { return _resolution; }
                set { _resolution = value; }
            }
            public string DotShape
            {
                get { return _dotShape; }
                set { _dotShape = value; }
            }
            public string DotFrequency
            {
                get { return _dotFrequency; }
                set { _dotFrequency = value; }
            }
            public string PaneName
            {
                get { return _paneName; }
                set { _paneName = value; }
            }
            public string DotAngle
            {
                get { return _dotAngle; }
                set { _dotAngle = value; }
            }
            public string GrayscaleLevel
            {
                get { return _grayscaleLevel; }
                set { _grayscaleLevel = value; }
            }

            public override string ToString()
            {
                // A null or empty property becomes an empty field. Because SplitOneComponent drops
                // empty entries, such a string splits into fewer than six parts and later fields
                // move up.
                string[] component = new string[
                    6]{
                    Resolution,
                    DotShape, 
                    DotFrequency, 
                    PaneName,
                    DotAngle,
                    GrayscaleLevel};
                return string.Join(GlobalData.SeparatorInComponent, component);
            }
        };


        public enum MARKTYPE
        {
            /// <summary>
            /// Members are numbered from 0 in declaration order, so ScrFileInfo is 6.
            /// </summary>
            StandardMarkInfo = 0,//< Standard mark
            FileAndCurrentTimeInfo ,//< FileInfo
            ColorBarInfo,
            CommentInfo,
            CMYKCharInfo,
            RipInfoMark,
            ScrFileInfo
        }
        /// <summary>
        /// The standard print mark type
        /// </summary>
        public enum STANDARDMARK_TYPE
        {
            /// <summary>
            /// StdMarkList holds the same names in this order, so StdMarkList[(int)type] gives the
            /// matching name; adding a member also means changing StandardMarkSize and the list.
            /// </summary>
            CrossMark,//0//+
            SolidCircle,//1	//实心圆
            InternalCutLine,//2	//书	

            ExternalCutLine,//3	//书	
            FoldingLine,//4	//书	
            BookSpine,//5	//书	
            AntiCross,//6
            RectMark,//7
            SquareMark,//8
            CircleMark,//9
            LCross,//10//L
            UCross,//11//Π
            CornerMark,//12
            HollowCircle,//13//空心圆
            T_Shape//14//T型
        };

        /// <summary>
        /// Each value is a distinct bit and they can be combined; for example, MarkPos_Corner |
        /// MarkPos_Middle is 0x05.
        /// </summary>
        [Flags]
        public enum STANDARDMARK_POS
        {
            MarkPos_Corner = 0x01,  //< In the corner
            MarkPos_Top = 0x02,//< In the top of page
            MarkPos_Middle = 0x04,  //< In the midlle of page
            MarkPos_Edge = 0x08,    //< On the edge of page
            MarkPos_BookMiddle = 0x10   //< In the midlle of book
        };
        /// <summary>
        /// The addtional mark position of color separation
        /// </summary>
        public enum ADDITIONALMARK_POS
        {
            /// <summary>
            /// Default is 0, and Top through Right follow as 1 to 4.
            /// </summary>
            MarkInfoPos_Default = 0,
            MarkInfoPos_Top,
            MarkInfoPos_Bottom,
            MarkInfoPos_Left,
            MarkInfoPos_Right
        }

        /// <summary>
        /// The device color mode of srcPDF
        /// </summary>
        public enum DEVICECOLORMODE
        {
            /// <summary>
            /// Gray is 0, RGB 1 and CMYK 2; DefaultDeviceColorMode stores the int.
            /// </summary>
            DeviceColorMode_Gray = 0,
            DeviceColorMode_RGB,
            DeviceColorMode_CMYK
        }


    };


}
