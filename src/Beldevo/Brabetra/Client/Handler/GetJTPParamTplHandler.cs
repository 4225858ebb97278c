/*
 * Returns the lines of a JTP parameter template. The name "default", in any case, reads the JTP's
 * main parameter XML; any other name reads that stored template.
 */
using System;
using Brabetra.Cache;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;


namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetJTPParamTpl))]
    public class GetJTPParamTplHandler : RequestHandler<GetJTPParamTpl, RetJTPParam>
    {
        public override RetJTPParam Process(GetJTPParamTpl msg)
        {
            JTPClass jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            // This is the same case-insensitive "default" check that the save handler uses.
            if (string.Compare(msg.TplName, "default", true) == 0)
                return new RetJTPParam { Content = jtp.LoadXml().Split(new[] { '\r', '\n' }) };
            else
                return new RetJTPParam { Content = jtp.LoadTplXml(msg.TplName).Split(new[] { '\r', '\n' }) };
        }
    }
}
