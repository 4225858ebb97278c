/*
 * Deletes a named parameter template of a cached JTP. The name "default", in any letter case, is
 * refused with InvalidOperationException.
 */
using System;
using Brabetra.Cache;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(DeleteJTPParamTpl))]
    public class DeleteJTPParamTplHandler : RequestHandlerNR<DeleteJTPParamTpl>
    {
        public override void Process(DeleteJTPParamTpl msg)
        {
            JTPClass jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            // string.Compare is called with ignoreCase true, so "Default" and "DEFAULT" are
            // refused too.
            if (string.Compare(msg.TplName, "default", true) == 0)
                throw new InvalidOperationException();
            jtp.DeleteTplXml(msg.TplName);
        }
    }
}
