/*
 * Forwards a zip request's path, process ID and input resources to ZipService.ZipNeededFiles and
 * returns its result as ZipOk.
 */
using Brabetra.Zip;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(ZipRequest))]
    class ZipRequestHandler : RequestHandler<ZipRequest, RetZipRequest>
    {
        public override RetZipRequest Process(ZipRequest zq)
        {
            return new RetZipRequest() { ZipOk = ZipService.ZipNeededFiles(zq.PathName, zq.ProcID, zq.ResIn) };
        }
    }
}
