/*
 * Declares a page-resource struct and the dual COM interfaces this code uses to reach native job,
 * operation, font and resource objects. Each interface is imported by GUID. Its member order and
 * DispIds fix the vtable slots and dispatch IDs, so members must not be reordered or removed. Out
 * parameters map to native output pointers, and parameters marshalled as IUnknown cross as raw COM
 * pointers.
 */
using System;
using System.Runtime.InteropServices;
using Beldevo.PDF;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// MultiPage is true exactly when nPageNo is 0, so nPageNo = 0 reports MultiPage and nPageNo =
    /// 3 does not.
    /// </summary>
    public struct PageResInfo
    {
        public string strOriginName;
        public int nPageNo;

        public bool MultiPage { get { return nPageNo == 0; } }
    }
    #region JTP Inteface
    /// <summary>
    /// GetJDFile hands back a path through its out parameter, and WriteRes accepts a result object
    /// as IUnknown.
    /// </summary>
    [ComImport, Guid("3F96FF69-E8C4-477C-9270-673B8B269E1B"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IOper2
    {
        [DispId(1)]
        void GetJDFile(out string path);
        [DispId(2)]
        void WriteRes([MarshalAs(UnmanagedType.IUnknown)]object res);
    }

    /// <summary>
    /// Paired setters and getters carry job, process and operation IDs; the remaining calls send
    /// strings and result codes back to the native side.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("8E3B608F-C9BB-42FD-A5E3-1238E3186473")]
    public interface IOper
    {
        [DispId(1)]
        void SetJobID(uint dwJobID);
        [DispId(2)]
        void GetJobID(out uint pdwJobID);
        [DispId(3)]
        void SetProcID(uint dwProcID);
        [DispId(4)]
        void GetProcID(out uint pdwProcID);
        [DispId(5)]
        void SetOperID(uint dwOperID);
        [DispId(6)]
        void GetOperID(out uint pdwOperID);
        [DispId(7)]
        void SetJTPID(uint dwJTPID);
        [DispId(8)]
        void GetJDFDocPtr([MarshalAs(UnmanagedType.IUnknown)]out object ppIUnk);
        [DispId(9)]
        void SetMussyPtr([MarshalAs(UnmanagedType.IUnknown)] object pIUnk);
        [DispId(10)]
        void ReportPrg(string bstrPrg);
        [DispId(11)]
        void ReportOpInfo(string bstrSubModule, string bstrOpInfo, byte nQuality);
        [DispId(12)]
        void OpOver(uint dwResult);
        [DispId(13)]
        void OpPageOver(uint dwResult);
    }

    /// <summary>
    /// Connect and Connect2 attach a COM object under one or two IDs, DisConnect detaches it, and
    /// CancelOp names a process and operation pair.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("3A3FE760-FF8C-4E0E-9EE4-38CBB44D54EA")]
    public interface IJTP
    {
        [DispId(1)]
        void CancelOp(uint dwProcID, uint dwOperID);
        [DispId(2)]
        void Connect([MarshalAs(UnmanagedType.IUnknown)] object pIUnk, uint dwJTPID);
        [DispId(3)]
        void DisConnect();
        [DispId(4)]
        void Connect2([MarshalAs(UnmanagedType.IUnknown)] object pIUnk, uint dwJTPID, uint dwJTPID2);
    }

    /// <summary>
    /// Callback interface: RequestOp returns an object and a count for an ID, and ReportJTPStatus
    /// passes a status byte and text.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("7E7387C2-5A7C-48F8-B578-B7047F4E6BE7")]
    public interface IJTPEvent
    {
        [DispId(1)]
        void RequestOp(uint dwJTPID, [MarshalAs(UnmanagedType.IUnknown)] out object pIUnk, out uint pdwCount);
        [DispId(2)]
        void ReportJTPStatus(uint dwJTPID, byte nStatus, string bstrDes);
    }

    /// <summary>
    /// Every font call except GetFontInfo's name and type outputs returns its result code in
    /// pdwRes.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("9DF28871-EDBC-11D4-BAD1-005004BD3585")]
    public interface IFontEvent
    {
        [DispId(1)]
        void AddFont(uint dwJTPID, string bstrKV, out uint pdwRes);
        [DispId(2)]
        void DelFont(uint dwJTPID, string bstrKV, out uint pdwRes);
        [DispId(3)]
        void GetAllFontID(uint dwJTPID, out string pbstrIDs, out uint pdwRes);
        [DispId(4)]
        void GetFontInfo(uint dwFontID, out string pbstrName, out string pbstrType, out uint pdwRes);
        [DispId(5)]
        void AddLackFont(string bstrKV, out uint pdwRes);
        [DispId(6)]
        void ResetLackFont(out uint pdwRes);
    }

    /// <summary>
    /// inkPath is declared between two methods, so its getter takes the slot for DispId 6 in
    /// declaration order; get_spotList is an ordinary method that takes a name.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("90E51482-BD2D-46F8-8478-6369483B4C05")]
    public interface IJobRes
    {
        [DispId(1)]
        void GetPagesLoc(out string pbstrPagesLoc);
        /// <summary>
        /// One page record: the PDL source and page number, the PDF file and its size, a box given
        /// by the corners (fX0, fY0) and (fX1, fY1), and a separation colour name. The new page's
        /// ID comes back in pPageID; AddSpecialColor takes a page ID of the same type.
        /// </summary>
        [DispId(2)]
        void WritePage(string bstrPDLFile, uint dwPageNo, string bstrPDFFile, uint dwPDFFileSize, float fX0, float fY0, float fX1, float fY1, string bstrSeparateColor, out int pPageID);
        [DispId(3)]
        void WritePageSet(string bstrPS);
        [DispId(4)]
        void GetLayout(out string pbstrLayout);
        [DispId(5)]
        void AddSpecialColor(string bstrSpecialColorName, int dwPageID, float flCyan, float flMagenta, float flYellow, float flBlack);
        [DispId(6)]
        string inkPath { get; }
        [DispId(7)]
        ISpotList get_spotList(string bstrName);
    }
    #endregion
}
