/*
 * Saves lines sent by the client as JTP parameter text, joined with "\n". The name "default", in
 * any case, overwrites the main XML; any other name writes a named template.
 */
using System.Linq;
using Brabetra.Cache;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(SaveJTPParamTpl))]
    public class SaveJTPParamTplHandler : RequestHandlerNR<SaveJTPParamTpl>
    {
        public override void Process(SaveJTPParamTpl msg)
        {
            // Lines are joined with LF only, whatever line breaks the text had when it was read.
            string content = string.Join("\n", msg.Content);
            JTPClass jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            if (string.Compare(msg.TplName, "default", true) == 0)
            {
                jtp.SaveXml(content);
            }
            else
            {
                jtp.SaveTplXml(content, msg.TplName);
            }
        }
    }
}
