/*
 * Translates a UNC path from the request into a local path using the machine's local share list.
 */
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(PathLocal))]
    class PathLocalHandler : RequestHandler<PathLocal, RetPathLocal>
    {
        public override RetPathLocal Process(PathLocal msg)
        {
            string unc = msg.UncPath;
            ShareCollection share = ShareCollection.LocalShares;
            return new RetPathLocal
            {
                LocalPath = share.UncToLocal(unc)
            };
        }
    }
}
