/*
 * Declares PDF ink error codes and the contract for a resource instance that exposes a COM color
 * interface, identity and version data, and a Process call returning a uint status.
 */
using Beldevo.Workflow.Process;
using Beldevo.Interop;
using Beldevo.PDFColor;
using System;

namespace Beldevo.Workflow.Resource.PDFInk
{
    [Serializable]
    public enum PDFInkErrCode : uint
    {
        NoError = 0,
        /// <summary>
        /// FailLoad and DCOMBroken share the 0xFFFF high half used by the RIP error codes, while
        /// NoError is zero.
        /// </summary>
        FailLoad = 0xFFFF0001,
        DCOMBroken = 0xFFFF0002,
    }

    public interface IResInstPDFInk : IResourceImp , IResCOMHost, IResInst
    {
        IPDFColorFace COM_PDFColorFace { get; }
        IComHost COM_ComHost { get; }

        uint DongleID { set; get; }
        string ModuleName { get; set; }

        IPCAbortAsync DefAsyncAbort();

        uint Process(ref PDFColorItem item);
        uint Broken { get; }

        uint BuildNo { get; }
        string PCName { get; }
        uint SerialNo { get; }
        PCVersion VersionInfo { get; }

    }
}
