/*
 * Starts or stops a JTP on request, after checking that the machine named in the cached JTP record
 * is reachable. The result code goes back in a RetInt.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Util;
using Brabetra.Cache;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(ControlJTP))]
    internal class ControlJTPHandler : RequestHandler<ControlJTP, RetInt>
    {
        //网络问题
        const int NET_PROBLEM = 256;

        public override RetInt Process(ControlJTP msg)
        {
            IJTPControl jtpCtrl = ExtPoint.Services.Find<IJTPControl>();
            int retValue;
            JTPClass j = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            string machineNum = j.MachineName;
            // If the host is not ready, NET_PROBLEM (256) is returned at once and the control
            // service is not called.
            bool isMachineReady = Verify.IsHostReady(machineNum);
            if (!isMachineReady)
            {
               retValue = NET_PROBLEM;
                return new RetInt(){Value = retValue};
            }
            switch (msg.Code)
            {
                case ControlJTPCode.StartJTP:
                    retValue = jtpCtrl.StartJTP(msg.JTPID);
                    break;
                case ControlJTPCode.StopJTP:
                    retValue = jtpCtrl.StopJTP(msg.JTPID);
                    break;
                // Codes other than start and stop do nothing and report 0.
                default:
                    retValue = 0;
                    break;
            }
           
            return new RetInt { Value = retValue };
        }
    }
}
