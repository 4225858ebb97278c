/*
 * Turns a print operation's JDF into RIP parameters before the work item is queued. The device,
 * RIP and screen dictionaries and the extra entries go into one Hashtable stored as the RipDict
 * step parameter. The gray colour mode is passed to any page controller, and an OverMediaParam is
 * added. Wrap returns false on both of its paths.
 */
using System.Xml;
using System.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Brabetra.JTP.Print.Print;
using Beldevo.Brabetra.JTP.Print.JDF;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    public class WrapPrintRipParam : WrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (item == null)
                return false;

            OperItem oper = (OperItem)item.Origin;
            XmlDocument xmlDoc = oper.Jdf;

            Hashtable rip = new Hashtable();

            rip[RipDictKey.Device] = PrintJDF.DeviceDict(item, xmlDoc);

            rip[RipDictKey.Rip] = PrintJDF.GetRipDict(xmlDoc);

            rip[RipDictKey.Screen] = PrintJDF.GetScreenDict(item, xmlDoc);

            PrintJDF.FillBeldevoDict(xmlDoc, rip);

            // The device dictionary built above must hold a RipColorMode under ColorMode. The
            // controller is told to print gray only when that value equals Gray.
            var ctrl = item.StepDict().Find<PrintPageController>();
            if (ctrl != null)
                ctrl.SetIsGray((RipColorMode)((Hashtable)rip[RipDictKey.Device])[RipDictKey.ColorMode] == RipColorMode.Gray);
            item.StepParam().Add(typeof(RipDict), rip);

            item.StepParam().Add(typeof(OverMediaParam), PrintJDF.OverMedia(item, xmlDoc));

            return false;
        }
    }
}
