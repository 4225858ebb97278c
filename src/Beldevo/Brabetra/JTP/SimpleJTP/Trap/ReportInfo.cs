/*
 * Turns numeric status codes into a severity and a message text taken from resources. GetErrType
 * classifies a code by its bit pattern and value ranges alone. GetErrString maps known codes to
 * resource strings, inserting the caller's info text for some of them. The two methods share no
 * state and can be called in any order for the same code.
 */
namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    public static class ReportInfo
    {
        /// <summary>
        /// Checks are ordered: the error mask is tested first, then the two warning ranges, and
        /// everything else counts as information.
        /// </summary>
        public static MessageType GetErrType(uint code)
        {
            // A code is an error when its upper 16 bits are all set. For example, 0xFFFF4001 &
            // 0xFFFF0000 = 0xFFFF0000 gives Error, while 0xFFFE4001 masks to 0xFFFE0000 and falls
            // through.
            if ((code & 0xffff0000) == 0xffff0000)
            {
                return MessageType.Error;
            }
            // Both ranges are inclusive. 0x8001 and 0x9207 give Warn, while 0x9205 and 0x920A do
            // not.
            if (   ((code >= 0x8000) && (code <= 0x8fff))
                || ((code >= 0x9206) && (code <= 0x9209)))
            {
                return MessageType.Warn;
            }
            // Any code not matched above, such as 0x00001000 or 0xFFFE4001, counts as information.
            return MessageType.Info;
        }

        /// <summary>
        /// Returns the message for a known code. The info argument is used only in the cases that
        /// call string.Format, where it fills the {0} placeholder; a null info formats as an empty
        /// string.
        /// </summary>
        public static string GetErrString(uint code, string info)
        {
            // Case labels compare the full 32-bit value, and the letter case in hex literals does
            // not matter, so 0xFFFF400a and 0xFFFF400A are the same code.
            switch (code)
            {
                // This group, 0xFFFF4001 to 0xFFFF400b, returns fixed resource strings with no
                // info inserted.
                case 0xFFFF4001:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.MEMORY_ALLOCATION_ERROR;

                case 0xFFFF4002:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.PROTECTION_FAULT_ERROR;

                case 0xFFFF4003:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.BAD_PARAM_FILE_ERROR;

                case 0xFFFF4004:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.INVALID_PARAM_ERROR;

                case 0xFFFF4005:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.INVALID_HANDLE_ERROR;

                case 0xFFFF4006:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.INVALID_FOLDER;

                case 0xFFFF4007:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.COPYFILE_FAILED;

                case 0xFFFF4008:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.TIOFILECREATION_FAILED;

                case 0xFFFF4009:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.TIOFILEWRITING_FAILED;

                case 0xFFFF400a:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.OPEN_LTC_ERROR;

                case 0xFFFF400b:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.READ_LTC_ERROR;

                // 0xFFFF4100 and 0xFFFF4101 are separate from the 0xFFFF400x group; codes between
                // them have no case and yield the empty string.
                case 0xFFFF4100:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.TRAP_INTERNAL_ERROR;

                case 0xFFFF4101:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.UNKNOWN_ERROR;

                // The font and character messages include info, so the caller must pass the
                // relevant detail or the placeholder is left empty.
                case 0x00008001:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FONT_SUBSTITUTION, info);
                
                case 0x00008002:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.CHARACTER_ABSENT, info);

                // 0x9206 returns a fixed text, while 0x9207 and 0x9208 insert info. 0x9209 counts
                // as a warning to GetErrType but has no case here, so it yields the empty string.
                case 0x00009206:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.CURRENTPAGE_TRAP_INFO;

                case 0x00009207:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.HASTRANSPARENT_INFO, info);

                case 0x00009208:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.HASUNFITCSTOTRAP_INFO, info);

                // Eleven codes share one message: 0xFFFF6001 to 0xFFFF6009, then 0xFFFF6010 and
                // 0xFFFF6011. 0xFFFF600A to 0xFFFF600F are not listed and yield the empty string.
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
                case 0xFFFF6011:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.PATH_ERROR;

                // The 0xFFFF61xx, 62xx and 63xx codes each have their own fixed message with no
                // info inserted.
                case 0xFFFF6100:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.INCORPORATECS_SAMPLEPOINT_ERROR;

                case 0xFFFF6200:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.COMPUTEOPCS_ERROR;

                case 0xFFFF6201:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.INCORPORATECS_SEPNUMBER_ERROR;

                case 0xFFFF6202:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.ALLSEP_INVALID;

                case 0xFFFF6300:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.ASSISTDEBUG_ENDJOB;

                // The image group covers 0xFFFF6400 to 0xFFFF640f, one message per code and none
                // formatted.
                case 0xFFFF6400:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_INVALIDCSTYPE_ERROR;

                case 0xFFFF6401:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_INVALIDOBJTYPE_ERROR;

                case 0xFFFF6402:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_INVALIDCTM_ERROR;

                case 0xFFFF6403:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_INVALIDIMAGEPARAM_ERROR;

                case 0xFFFF6404:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_NEWOBJMEMBEROVERLOAD_ERROR;

                case 0xFFFF6405:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_TRAPOBJARRAYOVERLOAD_ERROR;

                case 0xFFFF6406:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_NOEDGEDOINGIMAGETRAP_ERROR;

                case 0xFFFF6407:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_READORGVALIDDATA_ERROR;

                case 0xFFFF6408:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_INCORPNULL_ERROR;

                case 0xFFFF6409:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_GETPNTMASKVALUEFAIL_ERROR;

                case 0xFFFF640a:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_GETPNTIMAGEVALUEFAIL_ERROR;

                case 0xFFFF640b:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_CANNOTFINDIMGINSTANCE_ERROR;

                case 0xFFFF640c:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_IMAGEOBJTYPEWRONG_ERROR;

                case 0xFFFF640d:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_NOTFINDCOMPDATAINIMGOBJ_ERROR;

                case 0xFFFF640e:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_NOTFINPOINTEDOBJ;

                case 0xFFFF640f:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.IMAGE_CURPNTNOTMEETBLACKTRAP;

                // The order of cases has no effect on a switch, so this 0xFFFF66xx entry being
                // listed before the 0xFFFF65xx group changes nothing.
                case 0xFFFF6601:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.PAGE_TOOCOMPLEX_ERROR;

                // The shading group covers 0xFFFF6500 to 0xFFFF6503 only.
                case 0xFFFF6500:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.SHADING_NOGENNODE;

                case 0xFFFF6501:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.SHADING_TYPE45_NODELINK_NULL;

                case 0xFFFF6502:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.SHADING_TYPE45_NODELINK_TOOSHORT;

                case 0xFFFF6503:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.SHADING_TYPE45_NOTFOUNDLINK;

                // Each code from 0xFFFF1001 to 0xFFFF101d maps to the resource of the same name.
                // 0xFFFF101e to 0xFFFF1020 have no case.
                case 0xFFFF1001:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1001;

                case 0xFFFF1002:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1002;

                case 0xFFFF1003:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1003;

                case 0xFFFF1004:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1004;

                case 0xFFFF1005:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1005;

                case 0xFFFF1006:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1006;

                case 0xFFFF1007:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1007;

                case 0xFFFF1008:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1008;

                case 0xFFFF1009:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1009;

                case 0xFFFF100a:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF100A;

                case 0xFFFF100b:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF100B;

                case 0xFFFF100c:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF100C;

                case 0xFFFF100d:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF100D;

                case 0xFFFF100e:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF100E;

                case 0xFFFF100f:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF100F;

                case 0xFFFF1010:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1010;

                case 0xFFFF1011:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1011;

                case 0xFFFF1012:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1012;

                case 0xFFFF1013:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1013;

                case 0xFFFF1014:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1014;

                case 0xFFFF1015:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1015;

                case 0xFFFF1016:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1016;

                case 0xFFFF1017:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1017;

                case 0xFFFF1018:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1018;

                case 0xFFFF1019:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1019;

                case 0xFFFF101a:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF101A;

                case 0xFFFF101b:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF101B;

                case 0xFFFF101c:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF101C;

                case 0xFFFF101d:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF101D;

                // The 0xFFFF1021 to 0xFFFF1023 entries continue the same one-code-one-resource
                // pattern after the gap.
                case 0xFFFF1021:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1021;

                case 0xFFFF1022:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1022;

                case 0xFFFF1023:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF1023;

                // In the 0xFFFF20xx group, 2001 and 2008 to 200F are fixed texts, while 2002 to
                // 2007 and 2010 to 2013 insert info.
                case 0xFFFF2001:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2001;

                // These formatted cases rely on the resource text holding a {0} placeholder for
                // info.
                case 0xFFFF2002:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2002, info);

                case 0xFFFF2003:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2003, info);

                case 0xFFFF2004:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2004, info);

                case 0xFFFF2005:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2005, info);

                case 0xFFFF2006:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2006, info);

                case 0xFFFF2007:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2007, info);

                // Fixed texts resume here through 0xFFFF200F; info is ignored for them.
                case 0xFFFF2008:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2008;

                case 0xFFFF2009:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2009;

                case 0xFFFF200A:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF200A;

                case 0xFFFF200B:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF200B;

                case 0xFFFF200C:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF200C;

                case 0xFFFF200D:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF200D;

                case 0xFFFF200E:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF200E;

                case 0xFFFF200F:
                    return Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF200F;

                // The last formatted group, 0xFFFF2010 to 0xFFFF2013, is followed by no further
                // cases.
                case 0xFFFF2010:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2010, info);

                case 0xFFFF2011:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2011, info);

                case 0xFFFF2012:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2012, info);

                case 0xFFFF2013:
                    return string.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.FFFF2013, info);
            }
            // Unknown codes give an empty string while GetErrType still rates them. For example,
            // 0xFFFF4FFF is an Error with no message text.
            return string.Empty;
        }
    }
}
