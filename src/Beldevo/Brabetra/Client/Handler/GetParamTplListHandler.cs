/*
 * Lists the names of the parameter templates that a cached JTP reports, looked up by the request's
 * JTPID and returned as an array in a RetParamTplList.
 */
using System.Linq;
using Brabetra.Cache;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;


namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetParamTplList))]
    public class GetParamTplListHandler : RequestHandler<GetParamTplList, RetParamTplList>
    {
        public override RetParamTplList Process(GetParamTplList msg)
        {
            JTPClass jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            return new RetParamTplList{TplNameList = jtp.GetTPLNameList().ToArray()};
        }
    }
}
