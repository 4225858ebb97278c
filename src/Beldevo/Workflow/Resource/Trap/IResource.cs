/*
 * Declares the trap error codes and the resource interface that exposes the trap engine, its COM
 * host, its version details and a default async abort.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Trap;

namespace Beldevo.Workflow.Resource.Trap
{
    [Serializable]
    public enum TrapErrCode : uint
    {
        NoError = 0x00,
        /// <summary>
        /// Failure codes use the 0xFFFF high word, so NoError is the only zero value.
        /// </summary>
        FailLoad = 0xFFFF0001,
		DCOMBroken = 0xFFFF0002,
    };
    public interface IResInstTrap : IResourceImp, IResCOMHost, IResInst
    {
        ITrapface COM_TrapFace { get; }
        Beldevo.Interop.IComHost COM_ComHost { get; }
         UInt32 DongleID { get; set; }
        string ModuleName { get; set; }
        Beldevo.Trap.IPTAbortAsync DefAsyncAbort();
        UInt32 Process(ref TrapItem item);
        UInt32 Broken { get; }
        UInt32 BuildNo { get; }
        string PTName { get; }
        UInt32 SerialNo { get; }
        PTVersion VersionInfo { get; }
    }
}
