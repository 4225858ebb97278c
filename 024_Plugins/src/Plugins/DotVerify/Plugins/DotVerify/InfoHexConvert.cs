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
            MemoryStream RIPDictStream = new MemoryStream();
            RIPDictStream.Write(infoarray, 0, infoarray.Length);
            RIPDictStream.Seek(0, SeekOrigin.Begin);
            VerifyInfo info = (VerifyInfo)formatter.Deserialize(RIPDictStream);
            RIPDictStream.Close();
            return info;
        }

        public static string ConvertHash2Hex(byte[] Hashs)
        {
            string strHashs = string.Empty;
            foreach (byte b in Hashs)
            {
                strHashs += string.Format("{0:x2}", b);
            }
            return strHashs;
        }

        public static byte[] ConvertHex2Hash(string strhashs)
        {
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
