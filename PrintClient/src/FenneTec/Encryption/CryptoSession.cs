using System.Collections.Generic;

namespace FenneTec.Encryption
{
    /// <summary>
    /// The decryption passwords of the bills in this session, by CoID
    /// </summary>
    public class CryptoSession
    {
        private static readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();

        public static void Add(string aCoID, string aPassword)
        {
            lock (_passwords)
            {
                _passwords[aCoID ?? ""] = aPassword;
            }
        }
    }
}
