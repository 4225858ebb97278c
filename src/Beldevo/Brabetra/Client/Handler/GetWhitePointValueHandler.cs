/*
 * Fetches the white point values for a device and color solution path, using the
 * IWhitePointFetcher service on the machine named in a cached JTP record.
 */
using Beldevo.Collections;

using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Util;
using Brabetra.Cache;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 取得色转对应机器白点值
    /// </summary>
    [RequestType(typeof(WhitePointMsg))]
    public class GetWhitePointHandler : RequestHandler<WhitePointMsg, RetWhitePoint>
    {
        public override RetWhitePoint Process(WhitePointMsg msg)
        {
            IWhitePointFetcher fetch = ExtPoint.Services.Find<IWhitePointFetcher>();
            JTPClass j = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            // The machine comes from the JTP record, not from the local host as in the dongle
            // handlers.
            string machineNum = j.MachineName;
            float[] ret = fetch.GetWhitePointValue(machineNum, msg.DeviceName, msg.ColorSolutionPath);
            return new RetWhitePoint() { Value = ret };
        }

    }
}
