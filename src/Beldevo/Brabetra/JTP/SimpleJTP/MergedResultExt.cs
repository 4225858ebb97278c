/*
 * For the ticket types 合并同Sig小版 and 双联输出, installs an ordered result writer at ordinal -11,
 * followed by WrapResInList at -10. The writer is WriteMergedPDF for the first type and
 * WriteDoubelBurnPDF for the second. The ticket type is read from the JTPClass cache by JTPID.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [BrabetraExtension]
    public class MergedResultExt
    {
        /// <summary>
        /// 提供扩展入口，将扩展添加到进程的滤镜链中。
        /// </summary>
        /// <param name="hub"></param>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Connect<SimpleJTPInitArgs>((o, a) =>
            {
                var jtp = a.JTP.Slave;
                // The ticket class comes from the cache here, while ResultPDFExt loads it from the
                // database.
                var JT = ExtPoint.Services.Find<global::Brabetra.Cache.IIntKeyCache<JTPClass>>();
                var j = JT.Get(a.JTPID);
                switch (j.JTPType)
                {
                    case (byte)JTPType.合并同Sig小版:
                        WriteOrderedResult<WriteMergedPDF>.InstallFilter(jtp, -11);
                        break;
                    case (byte)JTPType.双联输出:
                        WriteOrderedResult<WriteDoubelBurnPDF>.InstallFilter(jtp, -11);
                        break;
                    default:
                        // Returning here also skips WrapResInList, so other types get neither
                        // filter.
                        return;
                }
                jtp.InstallFilter(WrapResInList.Create(-10));
            });
        }
    }
}
