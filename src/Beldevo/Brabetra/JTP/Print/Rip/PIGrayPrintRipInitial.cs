/*
 * Adds a RIP filter to the host's filter chain each time the host raises Starting. At RIP
 * initialisation the filter stores the work info, a new Guid and a clone of the item's RIP
 * parameter dictionary in the context. It then sets the postscript device section of that clone to
 * the colour type and bit depth from the job's JDF colour mode. When the print page controller
 * asks for a screen change, it overrides these with 8-bit CMYK separations. Finally it chains a
 * screen RIP participant behind the base participant.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Beldevo.Color;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Resource.RIP;

using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Print.JDF;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    /// <summary>
    /// 灰度预览RIP初始化插件
    /// </summary>
    [Serializable]
    public class PIGrayPrintRipInitial : IPlugin, IPluginInit
    {
        #region IPlugin 成员
        public void Initiate(IProcessHost host)
        {
            // The filter is chained when the host starts, not when Initiate runs, so it joins
            // whatever filter list the host holds at that moment.
            host.Starting += (o, a) =>FilterChain.Chain(host.Filters(), new Filter());
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            // Registering this plugin as an act sink is what lets the host call Initiate and
            // Shutdown. PIBrokenWatch is installed alongside it.
            site.RegisterActSink(this);

            //安装RIP游离后的插件
            site.Install(new PIBrokenWatch());
        }

        public void Uninstall(IPlugSite site)
        {

        }
        #endregion

        #region FILTER

        class Filter : RipFilter
        {
            public override int Ordinal
            {
                get { return -128; }
            }
            public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
            {
                IDictionary dict = item.RipParam().RawDict;
                // di is null when the item is not a divided work item, and it is passed on as null
                // to IsNeedChangeScreen.
                IDividedWorkItem di = item as IDividedWorkItem;
                context[typeof(IRipWorkInfo)] = new RipWorkInfo(item);
                context[typeof(Guid)] = Guid.NewGuid();
                // The clone keeps the edits below out of the item's raw parameter dictionary.
                context[typeof(RipDict)] = DictString.CloneDict(dict);

                // 修改ProofPage.BResForProof
                PrintPageController printPageCtl = item.StepDict().Find<PrintPageController>();

                // This reads back the clone stored just above, so every Devices edit lands in the
                // context copy.
                Hashtable RipPostscriptInfo = context[typeof(RipDict)] as Hashtable;
                Hashtable Devices = RipPostscriptInfo[RipDictKey.rip_postscript] as Hashtable;

                IDictionary outputColorMode = PrintJDF.ColorModeDict(item, ((OperItem)item.AncestorWithOrigin<OperItem>().Origin).Jdf);
                Devices[RipDictKey.rip_colortype] = outputColorMode[RipDictKey.rip_colortype];
                Devices[RipDictKey.rip_depth] = outputColorMode[RipDictKey.rip_depth];
                // When this is true, it replaces the colour type and depth taken from the JDF a
                // moment earlier.
                if (printPageCtl.IsNeedChangeScreen(di, false))
                {
                    Devices[RipDictKey.rip_colortype] = RipColorMode.Sperator;
                    Devices[RipDictKey.rip_depth] = 8;
                    Devices[RipDictKey.rip_sepnames] = new RipDictKey[] 
                        { RipDictKey.rip_cyan, RipDictKey.rip_magenta, RipDictKey.rip_yellow, RipDictKey.rip_black };
                }
                return FilterChain.Chain(base.Init(rip, item, context), new Beldevo.Brabetra.JTP.Screen.Plugin.PIRipInitial.Participant(item));
            }
        }

        #endregion
    }
}
