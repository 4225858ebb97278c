/*
 * Before a proof work item is queued, builds its RIP parameter Hashtable from the operation's JDF.
 * The device and RIP dictionaries are set first, then the screen and extra entries are filled in
 * place. The table is added to the step parameters as RipDict, alongside the plate DeviceParam.
 * Wrap returns false on both of its paths.
 */
using System.Xml;
using System.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Brabetra.JTP.Proof.Print;
using Beldevo.Workflow.Process.RDT;

namespace Beldevo.Brabetra.JTP.Proof.Rip
{
    public class WrapRipParam : WrapInputV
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

            rip[RipDictKey.Device] = PreProofJDF.DeviceDict(xmlDoc);

            rip[RipDictKey.Rip] = PreProofJDF.GetRipDict(xmlDoc);

            // The screen and extra entries are written into the table by these calls rather than
            // returned.
            PreProofJDF.FillScreenDict(xmlDoc, rip);

            PreProofJDF.FillBeldevoDict(xmlDoc, rip);
            
            item.StepParam().Add(typeof(RipDict), rip);
            //填充版材参数
            item.StepParam().Add(typeof(DeviceParam), PostProofJDF.GetDeviceParam(oper.Jdf));
            return false;

        }
    }
}
