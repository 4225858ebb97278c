/*
 * Returns the dongle ID that the registered IDongleIDFetcher service reports, wrapped in a
 * RetDongleID. No field of the request message is read.
 */
using Beldevo.Collections;

using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 获取机器的dongleID
    /// </summary>
    [RequestType(typeof(DongleIDMsg))]
    public class GetDongleIDHandler : RequestHandler<DongleIDMsg,RetDongleID>
    {
        public override RetDongleID Process(DongleIDMsg msg)
        {
            IDongleIDFetcher fetch = ExtPoint.Services.Find<IDongleIDFetcher>();
            int id = fetch.GetDongleID();
            return new RetDongleID() { dongleID = id };
        }
        
    }
}
