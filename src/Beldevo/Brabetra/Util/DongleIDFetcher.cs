using System;
using Beldevo.Collections;
using Beldevo.Interop;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 读取本机加密锁的 ID(在 COM 宿主中打开锁, 同 DongleInfoFetcher); 没有锁为 0
    /// </summary>
    [ElecrocExtension]
    public class DongleIDFetcher : IDongleIDFetcher
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IDongleIDFetcher>(new DongleIDFetcher());
        }

        public int GetDongleID()
        {
            var host = COMActivator.CreateExeHost();
            try
            {
                var dongle = (DongleInfoCom.Interop.IDongleOp)host.HostCOM<DongleInfoCom.Interop.DongleOpClass>();
                if (dongle.Initialize() != 0)
                {
                    return 0;
                }
                try
                {
                    return dongle.GetSubDongleID();
                }
                finally
                {
                    dongle.Uninitialize();
                }
            }
            finally
            {
                ((IComHostRun)host).ForceExit(2);
            }
        }
    }
}
