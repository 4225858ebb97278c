/*
 * Acts as an input wrapper at ordinal -10. For each execution item it reads proof parameters from
 * the JDF of the operation that submitted the item and stores them in the item's step parameters
 * under the ProcessedFileInfo type.
 */
using Beldevo.Color.ProofColor;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
    public class WrapProofParam : WrapInputV
    {

        #region IWrapInputV 成员

        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            //（OperItem）是哪一个步骤提交上来的，在色彩处理前
            //一个工作文件可以被分割多分分割为页信息
            var item = input as IExecItem;

            if (item == null)
            {
                return false;
            }

            // Origin must be an OperItem; any other origin makes the cast throw
            // InvalidCastException.
            var oper = (OperItem)item.Origin;
            var infoProof = ProofColorJDF.GetProofParam(oper.Jdf);

            item.StepParam()[typeof(ProcessedFileInfo)] = infoProof;

            // Returns false on both paths, whether or not parameters were stored.
            return false;
        }

        #endregion
    }
}
