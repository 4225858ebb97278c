/*
 * Maps numeric engine report codes to message severity and localised text. GetErrType classifies a
 * code, and ParseReportInfo turns it into a resource string, formatting in the param text for
 * codes whose message takes one. Codes not listed give empty text.
 */
namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    public static class ReportInfo
    {
        /// <summary>
        /// 0xFFFF7513 is checked first and is informational. Otherwise uint division by 0xFFFF0000
        /// can only give 0 or 1, so any code from 0xFFFF0000 up is an error. Example: 0xFFFF1001 /
        /// 0xFFFF0000 = 1, so Err. 0x01000001 / 0xFFFF0000 = 0, so Warning.
        /// </summary>
        public static MessageType GetErrType(uint code)
        {
            if (code == 0xFFFF7513)
                return MessageType.highMsg;
            if (code / 0xFFFF0000 == 1)
                return MessageType.Err;
            return MessageType.Warning;
        }

        /// <summary>
        /// Codes formatted with param are 0xFFFF2002 to 2007, 0xFFFF2010 to 2013 and 0xFFFF7513.
        /// All others return a fixed string.
        /// </summary>
        public static string ParseReportInfo(uint code, string param)
        {
            switch (code)
            {
                case 0xFFFF2001:
                    return Resource.FFFF2001;
                case 0xFFFF2002:
                    return  string.Format(Resource.FFFF2002, param);
                case 0xFFFF2003:
                    return  string.Format(Resource.FFFF2003, param);
                case 0xFFFF2004:
                    return  string.Format(Resource.FFFF2004, param);
                case 0xFFFF2005:
                    return  string.Format(Resource.FFFF2005, param);
                case 0xFFFF2006:
                    return  string.Format(Resource.FFFF2006, param);
                case 0xFFFF2007:
                    return  string.Format(Resource.FFFF2007, param);
                case 0xFFFF2008:
                    return Resource.FFFF2008;
                case 0xFFFF2009:
                    return Resource.FFFF2009;
                case 0xFFFF200A:
                    return Resource.FFFF200A;
                case 0xFFFF200B:
                    return Resource.FFFF200B;
                case 0xFFFF200C:
                    return Resource.FFFF200C;
                case 0xFFFF200D:
                    return Resource.FFFF200D;
                case 0xFFFF200E:
                    return Resource.FFFF200E;
                case 0xFFFF200F:
                    return Resource.FFFF200F;
                case 0xFFFF2010:
                    return  string.Format(Resource.FFFF2010, param);
                case 0xFFFF2011:
                    return  string.Format(Resource.FFFF2011, param);
                case 0xFFFF2012:
                    return  string.Format(Resource.FFFF2012, param);
                case 0xFFFF2013:
                    return  string.Format(Resource.FFFF2013, param);
                case 0xFFFF1001:
                    return Resource.FFFF1001;
                case 0xFFFF1002:
                    return Resource.FFFF1002;
                case 0xFFFF1003:
                    return Resource.FFFF1003;
                case 0xFFFF1004:
                    return Resource.FFFF1004;
                case 0xFFFF1005:
                    return Resource.FFFF1005;
                case 0xFFFF1006:
                    return Resource.FFFF1006;
                case 0xFFFF1007:
                    return Resource.FFFF1007;
                case 0xFFFF1008:
                    return Resource.FFFF1008;
                case 0xFFFF1009:
                    return Resource.FFFF1009;
                case 0xFFFF100A:
                    return Resource.FFFF100A;
                case 0xFFFF100B:
                    return Resource.FFFF100B;
                case 0xFFFF100C:
                    return Resource.FFFF100C;
                case 0xFFFF100D:
                    return Resource.FFFF100D;
                case 0xFFFF100E:
                    return Resource.FFFF100E;
                case 0xFFFF100F:
                    return Resource.FFFF100F;
                case 0xFFFF1010:
                    return Resource.FFFF1010;
                case 0xFFFF1011:
                    return Resource.FFFF1011;
                case 0xFFFF1012:
                    return Resource.FFFF1012;
                case 0xFFFF1013:
                    return Resource.FFFF1013;
                case 0xFFFF1014:
                    return Resource.FFFF1014;
                case 0xFFFF1015:
                    return Resource.FFFF1015;
                case 0xFFFF1016:
                    return Resource.FFFF1016;
                case 0xFFFF1017:
                    return Resource.FFFF1017;
                case 0xFFFF1018:
                    return Resource.FFFF1018;
                case 0xFFFF1019:
                    return Resource.FFFF1019;
                case 0xFFFF101A:
                    return Resource.FFFF101A;
                case 0xFFFF101B:
                    return Resource.FFFF101B;
                case 0xFFFF101C:
                    return Resource.FFFF101C;
                case 0xFFFF101D:
                    return Resource.FFFF101D;
                // Codes 0xFFFF101E to 0xFFFF1020 have no case and fall to the empty-string
                // default.
                case 0xFFFF1021:
                    return Resource.FFFF1021;
                case 0xFFFF1022:
                    return Resource.FFFF1022;
                case 0xFFFF1023:
                    return Resource.FFFF1023;
                case 0xFFFF7513:
                    return string.Format(Resource.FFFF7513, param);
                default:
                    // An empty string, never null, signals an unrecognised code.
                    return string.Empty; 
            }
        }



    }
}
