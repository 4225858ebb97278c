/*
 * Turns a VerifyInfo into a lowercase hex string for a PDF tag, and turns such a string back.
 * Encoding uses BinaryFormatter. Decoding installs a binder that resolves only three kinds of
 * type: types from VerifyInfo's own assembly, a fixed set of primitive and simple value types, and
 * core collections whose type arguments are themselves allowed. Any other type stops
 * deserialization with a SerializationException.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    public class InfoHexConvert
    {
        /// <summary>
        /// convert info class to hex string for pdf lib
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string ConvertInfo2HexStr(VerifyInfo info)
        {
            System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
            MemoryStream RIPDictStream = new MemoryStream();
            formatter.Serialize(RIPDictStream, info);
            // Rewound so the whole serialized buffer is copied into the byte array.
            RIPDictStream.Seek(0, SeekOrigin.Begin);
            byte[] RIPDict = new byte[RIPDictStream.Length];
            RIPDictStream.Read(RIPDict, 0, (int)RIPDictStream.Length);
            RIPDictStream.Close();
            return ConvertHash2Hex(RIPDict);
        }

        public static VerifyInfo ConvertHexStr2Info(string HexStr)
        {
            byte[] infoarray = ConvertHex2Hash(HexStr);
            System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
            formatter.Binder = new VerifyInfoBinder();
            MemoryStream RIPDictStream = new MemoryStream();
            RIPDictStream.Write(infoarray, 0, infoarray.Length);
            RIPDictStream.Seek(0, SeekOrigin.Begin);
            VerifyInfo info = (VerifyInfo)formatter.Deserialize(RIPDictStream);
            RIPDictStream.Close();
            return info;
        }

        private sealed class VerifyInfoBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type that cannot be resolved is refused in the same way as a type that is not
                // allowed.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new System.Runtime.Serialization.SerializationException("Unexpected type in verify info: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays and generic arguments are checked recursively. So List<VerifyInfo>
                // passes, while a dictionary with a disallowed key or value type is refused.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                }
                if (type.Assembly == typeof(VerifyInfo).Assembly)
                    return true;
                if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                    return true;
                // A type qualifies either as a generic type from System.Collections.Generic or as
                // any type from System.Collections. In both cases it must also come from the same
                // assembly as List<int>.
                return (type.IsGenericType && type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections") && type.Assembly == typeof(System.Collections.Generic.List<int>).Assembly;
            }
        }

        public static string ConvertHash2Hex(byte[] Hashs)
        {
            string strHashs = string.Empty;
            foreach (byte b in Hashs)
            {
                // Writes two lowercase hex digits per byte, so {0x0A, 0xFF} becomes "0aff".
                strHashs += string.Format("{0:x2}", b);
            }
            return strHashs;
        }

        public static byte[] ConvertHex2Hash(string strhashs)
        {
            // Reads each pair of consecutive non-whitespace characters as one byte, so "0aff"
            // gives {0x0A, 0xFF}. Whitespace between pairs is skipped.
            string rule = @"\S\S";
            MatchCollection matcheds = Regex.Matches(strhashs, rule);
            byte[] hash = new byte[matcheds.Count];
            int i = 0;
            foreach (Match m in matcheds)
            {
                hash[i] = byte.Parse(m.ToString(), NumberStyles.AllowHexSpecifier);
                i++;
            }
            return hash;
        }
    }
}
