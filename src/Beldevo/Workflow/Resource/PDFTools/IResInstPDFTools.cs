/*
 * Contract for one PDF tools resource instance. It covers the COM color engine face and host it
 * wraps, its dongle and module settings, a default async abort object, a Process call returning a
 * uint, and read-only broken state and version data. PDFToolsErrCode gives names to three uint
 * error values.
 */
using System;
using Beldevo.Interop;

namespace Beldevo.Workflow.Resource.PDFTools
{
    public interface IResInstPDFTools : IResourceImp, IResCOMHost, IResInst
    {
        Beldevo.PDFColor.IPDFColorFace COM_PDFColorFace
        {
            get;
        }
        Beldevo.Interop.IComHost COM_ComHost
        {
            get;
        }

        uint DongleID
        {
            get;
            set;
        }
            
        string ModuleName
        {
            get;
            set;
        }

        Beldevo.PDFColor.IPCAbortAsync DefAsyncAbort();

        /// <summary>
        /// Takes the item by reference, so an implementation may change or replace the caller's
        /// PDFColorItem.
        /// </summary>
        uint Process(ref  Beldevo.PDFColor.PDFColorItem item);

        UInt32 Broken
        {
            get;
        }
        UInt32 BuildNo
        {
            get;
        }
        string PCName
        {
            get;
        }
        UInt32 SerialNo
        {
            get;
        }
        Beldevo.PDFColor.PCVersion VersionInfo
        {
            get;
        }

    }

    /// <summary>
    /// FailLoad shares the value 0xffff0001 with RipError.ALLREQUIREDPAGESOUTPUT_ERROR, so a bare
    /// uint cannot tell them apart without knowing where it came from.
    /// </summary>
    [Serializable]
    public enum PDFToolsErrCode:UInt32
    {
        /// <summary>
        /// 被通知（执行）ApplyOp没有发生错误
        /// </summary>
        NoError = 0,
        /// <summary>
        /// 未能加载DLL
        /// </summary>
        FailLoad = 0xffff0001,
        /// <summary>
        /// DCOM连接断链
        /// </summary>
        DCOMBroken = 0xffff0002
    }
}
