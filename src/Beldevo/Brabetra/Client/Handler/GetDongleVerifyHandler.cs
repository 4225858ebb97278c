/*
 * Answers with the time left until the next verification, as the ILimitTimeFetcher service reports
 * it for this server's own machine name. No field of the request is read.
 */
using Beldevo.Collections;

using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Util;
using System;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(DongleVerifyMsg))]
    public class GetDongleVerifyHandler : RequestHandler<DongleVerifyMsg,RetDongleVerify>
    {
        public override RetDongleVerify Process(DongleVerifyMsg msg)
        {
            ILimitTimeFetcher store = ExtPoint.Services.Find<ILimitTimeFetcher>();
            string machineNum = System.Environment.MachineName;
            string strDate = store.GetNextVerifyTimeLeft(machineNum);
            return new RetDongleVerify() { strDate = strDate };
        }
        
    }
}
