/*
 * Registers a handler for JTP initialisation that installs the page generator, the sheet notifier
 * and two input wrappers on the slave RIP.
 */
using System;
using Beldevo.Collections;

using Beldevo.Workflow.Process;

using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.JTP.Screen
{
    [ElecrocExtension]	
	public class ScreenExt
	{
		static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			hub.Connect<JTPInitArgs>((o, a) =>
			{
				var format = ExtPoint.Services.Find<IEMPFormat>();
                var jtp = ExtPoint.Services.Find<global::Brabetra.Cache.IIntKeyCache<JTPClass>>().Get((int)a.JtpID);

				// Pages are generated as TIFF unless the format service turns on EMP, in which
				// case PIGenPepFMP is used.
				if (!format.UseEMP)
                {
                    a.SlaveRIP.Install(new PIGenTIFF());
                }
                else 
                {
                    a.SlaveRIP.Install(new PIGenPepFMP());
                }

                a.SlaveRIP.Install(new PISheetNotify { IsPEP = jtp.JTPType == 163 });
                // WrapWriteDot and the resource-list wrapper both join the IWrapInputV filter
                // chain.
                FilterChain.InstallFilter<IWrapInputV, WrapWriteDot>(a.SlaveRIP);
                FilterChain.InstallFilter<IWrapInputV>(a.SlaveRIP, WrapResInList.Create(-18));
            });
		}
	}
}
