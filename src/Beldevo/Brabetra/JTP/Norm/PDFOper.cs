/*
 * Opens a PDF through the COM host, prepares its decryption, and turns open failures into readable
 * messages. Cryptor signals every failure as a PDFOpenException carrying a PDFOpenError, and
 * GenError maps such a code and a path to a resource message. The document that Cryptor returns is
 * still open, so closing it is left to the caller.
 */
using System;
using System.IO;
using Beldevo.Interop;
using Beldevo.Brabetra;

namespace Beldevo.Brabetra.JTP.Norm
{
    [Serializable]
    public class PDFOpenException : Exception
    {
        /// <summary>
        /// The message is the enum member's name, while the code itself stays in Error.
        /// </summary>
        public PDFOpenException(PDFOpenError e)
            : base(e.ToString())
        {
            Error = e;
        }

        public PDFOpenError Error { get; set; }
    }

    internal class PDFOper
    {
        public static Beldevo.PDF.IDoPageInfo Cryptor(Beldevo.Interop.IComHost host, string strSrcPath, string strPassword, params object[] IPDFLibs)
        {
            // Each object in IPDFLibs is first registered with the crypter as a stream crypter; a
            // null array registers nothing.
            Beldevo.PDF.ICrypterObj crypter = host.HostCOM<Beldevo.PDF.CrypterObjClass>();
            if (IPDFLibs != null)
            {
                foreach (object item in IPDFLibs)
                {
                    crypter.RegFZStmCrypter(item);                    
                }
            }

            Beldevo.PDF.IDoPageInfo retObj = host.HostCOM<Beldevo.PDF.DoPageInfoClass>();

            // A missing file throws FileNoExist and a failing Open becomes PDFDAM; every later
            // PDFOpenException closes the document before it is thrown.
            if (!File.Exists(strSrcPath))
            {
                throw new PDFOpenException(PDFOpenError.FileNoExist);
            }
            try
            {
                retObj.Open(strSrcPath);
            }
            catch
            {
                throw new PDFOpenException(PDFOpenError.PDFDAM);
            }
            string encryptType = retObj.EncryptType();
            
            // The encryption type is compared case-insensitively: FNRC_BRABETRA selects
            // PreNormByType(3), whose failure becomes EncryptedPDF, and any other type selects 4,
            // whose failure becomes NormalPDF.
            if (String.Compare(encryptType, "FNRC_BRABETRA", true) == 0)
            {
                try
                {
                    crypter.PreNormByType(3);    
                }
                catch
                {
                    retObj.Close();
                    throw new PDFOpenException(PDFOpenError.EncryptedPDF);
                }      
            }
            else
            {
                try
                {
                    crypter.PreNormByType(4);
                }
                catch
                {
                    retObj.Close();
                    throw new PDFOpenException(PDFOpenError.NormalPDF);
                }   
            }

            // The IPDFOpen service returns the action that registers decryption; if that call
            // throws, including when the service is not found, the catch block takes over.
            var pdfOpen = Beldevo.Collections.ServiceHubExtension.Find<IPDFOpen>(ExtPoint.Services);

            Action<object> regDecry;
            try
            {
                regDecry = pdfOpen.Cryptor(host, retObj);
            }
            catch
            {
                // The fallback applies only to standard encryption: the password is registered as
                // both passwords and then entered, a rejected password becomes PasswordError, and
                // any other type ends in NoPermission.
                if (String.Compare(encryptType, "standard", true) == 0)
                {
                    int bOwner;
                    crypter.RegStdDecrypter(retObj, strPassword, strPassword);
                    try
                    {
                        retObj.InputPassword(strPassword, out bOwner);
                    }
                    catch
                    {
                        retObj.Close();
                        throw new PDFOpenException(PDFOpenError.PasswordError);
                    }
                    if (IPDFLibs != null)
                    {
                        // On this path each library gets the stream crypter again plus the RC4 and
                        // standard decrypters, and the document is returned without using
                        // regDecry.
                        foreach (object item in IPDFLibs)
                        {
                                crypter.RegFZStmCrypter(item);
                                crypter.RegBrabetra_RC4(item);
                                crypter.RegStdDecrypter(item, strPassword, strPassword);                            
                        }
                    }
                    return retObj;
                }
                retObj.Close();
                throw new PDFOpenException(PDFOpenError.NoPermission);
            }

            // On the service path each library is passed to the action that the service returned.
            if (IPDFLibs != null)
            {
                foreach (object item in IPDFLibs)
                    regDecry(item);
            }
            return retObj;
        }

        /// <summary>
        /// Codes without a case give an empty string. FileNoExist and UnZipError share the
        /// DECMPS_FAIL format, PDFDAM, NoPermission and PasswordError put the path before the
        /// message, and the other cases ignore the path.
        /// </summary>
        public static string GenError(PDFOpenError nErrorCode, string strOutPath)
        {
            string strDesc = string.Empty;

            switch (nErrorCode)
            {
                case PDFOpenError.FileNoExist:
                    strDesc = string.Format(Resource.DECMPS_FAIL, strOutPath);
                    break;

                case PDFOpenError.PDFDAM:
                    strDesc = string.Format("{0} {1}", strOutPath, Resource.PDF_DAM);
                    break;

                case PDFOpenError.NoPermission:
                    strDesc = string.Format("{0} {1}", strOutPath, Resource.No_Permission);
                    break;

                case PDFOpenError.EncryptDog:
                    strDesc = Resource.Encrypt_Dongle;
                    break;

                case PDFOpenError.PasswordError:
                    strDesc = string.Format("{0} {1}", strOutPath, Resource.PassWord_Err);
                    break;

                case PDFOpenError.UnZipError:
                    strDesc = string.Format(Resource.DECMPS_FAIL, strOutPath);
                    break;

                case PDFOpenError.SupportNormal:
                    strDesc = Resource.Support_Normal;
                    break;

                case PDFOpenError.NormalPDF:
                    strDesc = Resource.Normal_PDF;
                    break;

                case PDFOpenError.EncryptedPDF:
                    strDesc = Resource.Encrypted_PDF;
                    break;

            }
            return strDesc;
        }
    }
}
