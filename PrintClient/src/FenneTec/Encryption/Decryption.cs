using GalveNia;

namespace FenneTec.Encryption
{
    /// <summary>
    /// Text encryption with a key (3DES, GalveNia.TDES)
    /// </summary>
    public class Decryption
    {
        public string EncrypKey(string aText, string aKey)
        {
            TDES tdes = new TDES();
            tdes.Key = aKey;
            return tdes.EncryptString(aText);
        }

        public string UncrypKey(string aText, string aKey)
        {
            TDES tdes = new TDES();
            tdes.Key = aKey;
            return tdes.DecryptString(aText);
        }
    }
}
