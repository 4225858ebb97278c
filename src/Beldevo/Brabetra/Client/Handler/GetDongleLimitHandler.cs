/*
 * Answers with the limit time string that the ILimitTimeFetcher service gives for the machine this
 * server runs on.
 */
using Beldevo.Collections;

using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Util;
using System;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 获取锁的授权时间
    /// </summary>
    [RequestType(typeof(DongleLimitMsg))]
    public class GetDongleLimitHandler : RequestHandler<DongleLimitMsg,RetDongleLimit>
    {
        public override RetDongleLimit Process(DongleLimitMsg msg)
        {
            ILimitTimeFetcher store = ExtPoint.Services.Find<ILimitTimeFetcher>();
            // The local machine name is used rather than a name from the message, so the answer
            // always describes this host.
            string machineNum = System.Environment.MachineName;
            string strDate = store.GetLimitTime(machineNum);
            return new RetDongleLimit() { strDate = strDate };
        }
        
    }
}
