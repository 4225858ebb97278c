/*
 * Describes a loaded preflight resource instance. It combines the resource and COM-host contracts,
 * exposes the COM preflight face and host, carries the dongle ID and module name, and repeats the
 * preflight face's process, abort and version members.
 */
using Beldevo.Preflight;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Resource.Preflight
{
    public interface IResInstPreflight : IResourceImp, IResCOMHost, IResInst
    {
        #region COM interface
        IPreflightFace COM_PreflightFace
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
        #endregion

        #region IPreflightFace
        IPFAbortAsync DefAsyncAbort();
        uint Process(ref PreflightItem item);

        uint Broken{get;}
        uint BuildNo{get;}
        string PFName{get;}
        uint SerialNo{get;}
        PFVersion VersionInfo{get;}
        #endregion


    }
}
