/*
 * Returns a cached JTP's properties string. With isUpdate set it calls UpdateJTPProperties,
 * otherwise LoadJTPProperties, and the string goes back unchanged in RetJTPProps.
 */
using Brabetra.Cache;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(LoadJTPProps))]
    public class LoadJTPPropsHandler : RequestHandler<LoadJTPProps, RetJTPProps>
    {
        public override RetJTPProps Process(LoadJTPProps msg)
        {
            JTPClass jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            string properties;
            // Both branches act on the same cached JTPClass instance, looked up by JTPID.
            if (msg.isUpdate)
                properties = jtp.UpdateJTPProperties();
            else
                properties = jtp.LoadJTPProperties();
            return new RetJTPProps { Props = properties };
        }
    }
}
