/*
 * Reads a color-replacement map from the JDF of the step's operation, drops entries that map a
 * color to itself, and, if any entries remain, stores them in the step context as a ColorReplace.
 * Wrap returns false on every path, so its only effect is that context entry.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public class WrapColorReplace : WrapInputV
    {
        public override int Ordinal
        {
            get { return -128; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            IExecItem exe = input as IExecItem;
            if( exe == null ) return false;
            ContextDict dict = exe.StepDict();
            OperItem oper = dict.Find<OperItem>();
            var map = ParseColorReplace.Parse(oper.Jdf);
            // If only identity mappings remain, no ColorReplace is stored.
            map = map.Where(e => e.Key != e.Value)
                .ToDictionary(e => e.Key, e => e.Value);
            if( map.Count == 0 )
                return false;

            dict[typeof(ColorReplace)] = new ColorReplace
            {
                Map = map
            };
            return false;
        }
    }
}
