/*
 * Declares the PDF open result codes and a COM interface, INormInfo, whose only method reports a
 * status as an int.
 */
using System;
using System.Runtime.InteropServices;


namespace Beldevo.Brabetra.JTP.Norm
{
    [Serializable]
    public enum PDFOpenError
    {
        FileNoExist = 1,
        PDFDAM = 2,
        NoPermission = 3,
        EncryptDog = 4,
        PasswordError=5,
        UnZipError = 6,
        SupportNormal = 7,
        NormalPDF = 8,
        EncryptedPDF = 9
    }

    /// <summary>
    /// Norm接口
    /// </summary>
    [ComImport]
    [Guid("8D9E67B4-BA63-4683-971D-7B9E6A072A34")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface INormInfo
    {
        /// <summary>
        /// The raw int is returned as is, and no exception is thrown for a failure HRESULT.
        /// </summary>
        [PreserveSig()]
        int NormStatus();
    }
}
