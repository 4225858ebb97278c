/*
 * Exposes the dongle's system-right check as the IDongleService extension service. Each
 * CheckSysRight call creates a new DongleOpClass COM object and forwards the arguments and the out
 * level to it.
 */
using System;
using Beldevo.Collections;
using DongleInfoCom.Interop;
using Beldevo.Brabetra.DBSvc;

namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// Wrap Dongle Service in Beldevo.Elecroc
    /// </summary>
    [ElecrocExtension]
    class DongleService : IDongleService
    {
        public int CheckSysRight(byte byteType, byte byteJTPCount, out byte byteLevel)
        {
            IDongleOp dongleOp = new DongleOpClass();
            return dongleOp.CheckSysRight(byteType, byteJTPCount, out byteLevel);
        }

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.Register<IDongleService>(new DongleService());
        }
    }
}
