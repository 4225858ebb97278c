/*
 * For each IExecItem, reads the copy parameters from the operation's JDF and stores them in the
 * step dictionary under CopyParam, replacing any earlier entry. The wrapper never claims the
 * input: it always returns false, including for other input types.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Color;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Proof.Print {
    [Serializable]
    public class WrapCopyParam : WrapInputV {
        public override int Ordinal {
            get { return -128; }
        }

        public override bool Wrap( object input, IEnqueue call ) {
            var item = input as IExecItem;
            if( item == null ) {
                return false;
            }
            var dict = Extension.StepDict(item);
            var oper = dict.Find<OperItem>();
            var copyParam = PostProofJDF.GetCopyParam( oper.Jdf );
            dict[ typeof( CopyParam ) ] = copyParam;

            return false;
        }
    }
}
