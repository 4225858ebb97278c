/*
 * Sets up decryption for PDF pages through a chain of IPDFOpen extensions. PEPSecurity wraps the
 * IPDFOpen that call(o) produces and takes pages whose encrypt type is "fnrc_pep"; it passes every
 * other page to Next, where PDFSecurity registers its crypters. Each Cryptor prepares PageInfo
 * first, then returns an action that repeats the setup on any later object. A failing permission
 * check ends Cryptor with NotSupportedException.
 */
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Interop;
using Beldevo.PDF;
using Beldevo.PDF.Cipher;
using System;
using Beldevo.Brabetra.JTP;
namespace Beldevo.Brabetra.JTP.Norm
{
    [ElecrocExtension]
    public class PDFSecurity : IPDFOpen
    {
        public Action<object> Cryptor(IComHost host, IDoPageInfo PageInfo)
        {
            ICrypterObj PDFCrypter = host.HostCOM<CrypterObjClass>();
            // Setup begins with UnRegPlugIn. The returned action repeats it on its argument and
            // also adds RegFZStmCrypter, which PageInfo itself does not get.
            PDFCrypter.UnRegPlugIn(PageInfo);
            PDFCrypter.RegElecroc_RC4(PageInfo);
            PDFCrypter.RegStdDecrypter(PageInfo, "", "");
            try
            {
                int iFlag = 0;
                PageInfo.CheckPermission(ref iFlag);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                throw new NotSupportedException();
            }

            return (o) =>
            {
                PDFCrypter.UnRegPlugIn(o);
                PDFCrypter.RegStdDecrypter(o, "", "");
                PDFCrypter.RegElecroc_RC4(o);
                PDFCrypter.RegFZStmCrypter(o);
            };
        }
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IPDFOpen>(new PDFSecurity());
        }
    }
    [ElecrocExtension]
    class PEPSecurity : IPDFOpen
    {
        public IPDFOpen Next { get; set; }
        public Action<object> Cryptor(IComHost host, IDoPageInfo PageInfo)
        {
            string type = PageInfo.EncryptType();
            // The comparison ignores case, so "FNRC_PEP" also matches.
            if (string.Compare(type, "fnrc_pep", true) == 0)
            {
                var pepCrypt = host.HostCOM<PepCryptClass>();
                var PDFCrypter = host.HostCOM<CrypterObjClass>();
                PEPCrypt crypt = new PEPCrypt();
                crypt.Host = host;
                // crypt is handed over as the IPepCryptCB callback. Cipher and FileName are read
                // from it afterwards, so they hold whatever CryptCB set, or null if it was never
                // called.
                pepCrypt.JustDoD2(PageInfo, crypt);

                int iFlag = 0;
                try
                {
                    PageInfo.CheckPermission(ref iFlag);
                }
                catch
                {
                    throw new NotSupportedException();

                }
                pepCrypt.JustDoE2(PageInfo, crypt.Cipher, crypt.FileName);


                return (o) =>
                {

                    pepCrypt.JustDoD(o, crypt.Cipher);
                    pepCrypt.JustDoE2(o, crypt.Cipher, crypt.FileName);
                    PDFCrypter.RegFZStmCrypter(o);

                };
            }
            else
            {
                return Next.Cryptor(host, PageInfo);
            }
        }

        public class PEPCrypt : IPepCryptCB
        {

            public IComHost Host { get; set; }

            public string FileName { get;set ;}

            public string Cipher { get; set; }
            string IPepCryptCB.CryptCB(string bstrFile)
            {
                FileName = bstrFile;
                CipherHandle cipher = Host.HostCOM<CipherHandleClass>();
                string key = string.Empty;
                // A nonzero result leaves Cipher empty rather than null; the method returns Cipher
                // in both cases.
                int iRes = cipher.FetchCipher2(FileName, out key);
                if (iRes != 0)
                {
                    Cipher = string.Empty;
                }
                else
                {
                    Cipher = key;
                }
                return Cipher;
            }
        }

        static void ExtMain(IKeyedFactory<Type,object> hub)
        {
            // Each PEPSecurity built here keeps the wrapped IPDFOpen as Next, so a non-PEP page
            // falls through to it.
            hub.WrapBuffered<IPDFOpen>(0,(o, call) =>
            {
                return new PEPSecurity()
                {
                    Next = (IPDFOpen)call(o),
                };
            });
        }
    }
}
