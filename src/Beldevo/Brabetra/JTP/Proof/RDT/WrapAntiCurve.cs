/*
 * Before queueing, reads the anti-curves from the operation's JDF and turns each into a 256-entry
 * byte lookup table. The tables are stored in the step dictionary as an AntiCurveMap under the
 * same keys as the JDF curves.
 */
using System.Linq;
using Beldevo.Color.ProofColor;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [System.Serializable]
    public class WrapAntiCurve : WrapInputV
    {
        public override int Ordinal
        {
            get
            {
                return -10;
            }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem item = input as IExecItem;
            if (item == null)
                return false;

            ContextDict dict = item.StepDict();

            OperItem oper = (OperItem)item.Origin;

            var curves = PostProofJDF.AntiCurve(oper.Jdf);

            var map = curves.ToDictionary(pair => pair.Key, pair =>
            {
                var mulLine = new CMulLine();
                mulLine.SetAnti(true);

                mulLine.Control(CMulLine.CtlX, pair.Value);
                mulLine.Recalc();

                // Each input level v is scaled to a 0-100 percentage, run through the inverted
                // curve, then scaled back to a byte with truncation. Example: v = 255 is 100
                // percent, and a curve output of 50 becomes 127.
                return Enumerable.Range(0, 256)
                    .Select(v => mulLine.RipTicket(v / 255.0f * 100.0f))
                    .Select(v => (byte)(v / 100.0f * 255.0f))
                    .ToArray();
            });
            dict[typeof(AntiCurveMap)] = new AntiCurveMap { Map = map };
 
            return false;
        }
    }
}
