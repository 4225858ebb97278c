/*
 * Encrypts and decrypts strings with Triple DES in ECB mode and carries the ciphertext as Base64
 * text. The public methods only forward to private workers. Each worker builds a new provider on
 * every call, derives a 16-byte key from Key padded with DefaultKey, and passes the data through a
 * CryptoStream that writes into a MemoryStream. Decryption mirrors encryption step by step, so
 * both sides must use the same Key.
 */
namespace GalveNia
{
    public class TDES
    {
        private const string DefaultKey = "YOUR_SECRET_KEY_HERE";
        /// <summary>
        /// This is the key length in bytes. Multiplied by 8 it gives the 128-bit key size set on
        /// the provider, which selects two-key Triple DES.
        /// </summary>
        private const int DefaultKeyLenght = 16;

        #region private properties
        private string str_Key { get; set; }
        private int int_KeyLenght { get; set; }
        #endregion

        public string Key
        {
            get
            {
                return str_Key;
            }
            set
            {
                str_Key = value;
            }
        }
        public int KeyLenght
        {
            get
            {
                return int_KeyLenght;
            }
            set
            {
                int_KeyLenght = DefaultKeyLenght;
            }
        }

        public TDES()
        {
            _TDES();
        }

        /// <summary>
        /// Sets the key length and clears Key. Both are read again on every encrypt or decrypt
        /// call, so a later change to Key takes effect at once.
        /// </summary>
        private void _TDES()
        {
            KeyLenght = DefaultKeyLenght;
            Key = "";
        }

        public string EncryptString(string encryptValue)
        {
            return _EncryptString(encryptValue);
        }

        private string _EncryptString(string encryptValue)
        {
            try
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider TDESValue = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                TDESValue.KeySize = KeyLenght * 8;
                // Appends DefaultKey to Key and keeps the first 16 characters, so a 20-character
                // Key loses its last 4. Non-ASCII characters encode to more than 16 UTF-8 bytes,
                // which the provider rejects with CryptographicException.
                TDESValue.Key = System.Text.Encoding.UTF8.GetBytes((Key + DefaultKey).Substring(0, DefaultKeyLenght));
                // ECB encrypts each 8-byte block on its own with no IV, so the same text and key
                // always give the same Base64 result.
                TDESValue.Mode = System.Security.Cryptography.CipherMode.ECB;

                // Text is taken as UTF-16 at two bytes per character. For example, 5 characters
                // give 10 bytes, the provider's default PKCS7 padding fills them to 16, and Base64
                // turns those into 24 characters.
                byte[] rawData = System.Text.Encoding.Unicode.GetBytes(encryptValue);     //Encrypt Text to byte

                System.Security.Cryptography.ICryptoTransform ctEncrypt = TDESValue.CreateEncryptor();                              //Create Encryptor
                System.IO.MemoryStream msData = new System.IO.MemoryStream();                                                       //Memory Stream define
                System.Security.Cryptography.CryptoStream csEncrypted = new System.Security.Cryptography.CryptoStream(msData, ctEncrypt, System.Security.Cryptography.CryptoStreamMode.Write);         //initialize the cryptoStream

                csEncrypted.Write(rawData, 0, rawData.Length);        //This method writes encryption target buffer
                // Flushing the final block writes the padded last block into msData, so it must
                // come before msData is read.
                csEncrypted.FlushFinalBlock();                        //It finishes processing of the band

                byte[] returnbyte = msData.ToArray();                   //Move the data from the memory stream to the byte will be returned
                csEncrypted.Close();


                TDESValue = null;

                return System.Convert.ToBase64String(returnbyte);       //Change the byte data in Base64 string type and return
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // A cryptographic failure, such as a rejected key, returns the input text
                // unchanged instead of Base64 ciphertext.
                return encryptValue;
                
            }
            catch (System.Exception ex)
            {
                // Any other exception, such as a null input reaching GetBytes, is passed on to the
                // caller.
                throw ex;
            }
        }

        public string DecryptString(string encryptedValue)
        {
            return _DecryptString(encryptedValue);
        }

        private string _DecryptString(string encryptedValue)
        {
            try
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider TDESValue = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                TDESValue.KeySize = KeyLenght * 8;
                // Derives the same 16-character key as encryption, so text encrypted under another
                // Key usually fails on its padding at FlushFinalBlock.
                TDESValue.Key = System.Text.Encoding.UTF8.GetBytes((Key + DefaultKey).Substring(0, DefaultKeyLenght));
                TDESValue.Mode = System.Security.Cryptography.CipherMode.ECB;

                // Malformed Base64 throws FormatException, which is not a CryptographicException
                // and so reaches the rethrowing catch below.
                byte[] rawData = System.Convert.FromBase64String(encryptedValue);       //Encrypted Base64 text to byte

                System.Security.Cryptography.ICryptoTransform ctDecrypt = TDESValue.CreateDecryptor();                              //Create Decryptor
                System.IO.MemoryStream msData = new System.IO.MemoryStream();                                                       //Memory Stream define
                System.Security.Cryptography.CryptoStream csDecrypted = new System.Security.Cryptography.CryptoStream(msData, ctDecrypt, System.Security.Cryptography.CryptoStreamMode.Write);         //initialize the cryptoStream

                csDecrypted.Write(rawData, 0, rawData.Length);        //This method writes decryption target buffer
                // Strips the PKCS7 padding. A wrong key, or data whose length is not a multiple of
                // 8 bytes, typically makes this throw CryptographicException.
                csDecrypted.FlushFinalBlock();                        //It finishes processing of the band

                byte[] returnbyte = msData.ToArray();                   //Move the data from the memory stream to the byte will be returned
                csDecrypted.Close();

                TDESValue = null;


                // Decodes as UTF-16 to mirror the encoding used in EncryptString.
                return System.Text.Encoding.Unicode.GetString(returnbyte);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // On a cryptographic failure the Base64 input itself is returned, so a wrong key
                // yields the ciphertext rather than an exception.
                return encryptedValue;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
        }

    }
}
