// Stand-in for the maker's PEP page protection (Beldevo.PDF.Cipher COM interop: PepCryptClass,
// CipherHandleClass / CipherHandle). The cipher of a PEP-protected file comes from the maker's key
// service, which is not here: FetchCipher answers failure, and no page is decrypted or protected.
using System;
using System.Runtime.InteropServices;

namespace Beldevo.PDF.Cipher
{
    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C06")]
    public class PepCryptClass : IPepCrypt
    {
        public void JustDoD(object pUnk, string bstrPwd)
        {
        }

        public void JustDoE(object pUnk, string bstrPwd)
        {
        }

        public void JustDoE2(object pUnk, string bstrPwd, string bstrFile)
        {
        }

        // asks the callback for the file's cipher, as the engine does before decrypting
        public void JustDoD2(object pUnk, IPepCryptCB cb)
        {
            cb.CryptCB(string.Empty);
        }
    }

    public interface CipherHandle : ICipherHandle
    {
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C07")]
    public class CipherHandleClass : CipherHandle
    {
        // E_FAIL: the key service is not reachable
        private const int NoKeyService = unchecked((int)0x80004005);

        public int FetchCipher(string bstrPdfPath, out string pbstrCipher)
        {
            pbstrCipher = null;
            return NoKeyService;
        }

        public int FetchCipher2(string bstrPdfName, out string pbstrCipher)
        {
            pbstrCipher = null;
            return NoKeyService;
        }
    }
}
