/*
 * Registers a WriteOutputArgs handler on the hub that installs PIGenTIFF or PIGenEMP on each
 * event's SlaveRIP, chosen by the IEMPFormat service's UseEMP flag, then adds the WrapWriteDot and
 * WrapResInList IWrapInputV filters.
 */
using System;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP.Screen.Plugin;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// 扩展类,可以放多个,最好一个dll一个扩展.
    /// </summary>
    [BrabetraExtension]
    public class VerifyExt
    {
        private static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            // The service is looked up once, when ExtMain runs, and captured by the handler, which
            // reads UseEMP again on every event.
            IEMPFormat f = ExtPoint.Services.Find<IEMPFormat>();
            hub.Connect<WriteOutputArgs>((object o, WriteOutputArgs a) =>
                {
                    if (!f.UseEMP)
                    {
                        a.SlaveRIP.Install(new PIGenTIFF());
                    }
                    else
                    {
                        a.SlaveRIP.Install(new PIGenEMP());
                    }

                    a.SlaveRIP.InstallFilter<IWrapInputV, WrapWriteDot>();
                    a.SlaveRIP.InstallFilter<IWrapInputV>(WrapResInList.Create(-18));
                });
        }
    }
}
