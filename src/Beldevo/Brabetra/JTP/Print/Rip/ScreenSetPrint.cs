/*
 * Color print pre-separation plugin. It is the same as the gray variant except that its output
 * filter uses the device's own color order instead of the fixed CMYK list. Initiate subscribes to
 * the host's Starting event, which chains FilterMergePresep and then FilterComPageProduct2 into
 * the RIP filters, and then runs the base initialization.
 */
using System;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Screen;
using System.Linq;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    /// <summary>
    /// 彩色打印预分色
    /// </summary>
    [Serializable]
    public class DivideColorPrintPresep : DividePresep, IPlugin, IPluginInit
    {
        public override int Ordinal { get { return 16; } }

        /// <summary>
        /// A CMYK separation is kept only if it is in the device dictionary's ColorOrder. Any other
        /// separation is kept only when "(OtherSpotsInJob)" equals 1, for example when spot color
        /// is enabled in PreProofJDF.DeviceDict.
        /// </summary>
        private static string[] OutputColor(ISheetFace face, RipDict ripdict)
        {
            string[] colorOrder = ripdict.DeviceDict().ColorOrder();
            int outSpot = (int)ripdict.DeviceDict().SpotOutputControl()["(OtherSpotsInJob)"];
            return face.OutSepList().Where(s => NameConst.IsCMYK(s) ? colorOrder.Contains(s) : (outSpot == 1)).ToArray();
        }

        #region IPluginInit 成员
        public void Initiate(IProcessHost host)
        {
            // Registration waits for the host's Starting event; each time it is raised, both
            // filters are chained again.
            host.Starting += (object o, EventArgs a) =>
            {
                FilterChain.Chain<IRipFilter>(host.Filters(), new FilterMergePresep());
                FilterChain.Chain<IRipFilter>(host.Filters(), new FilterComPageProduct2());
            };
            base.Initiate(host);
        }
        #endregion
    }
}
