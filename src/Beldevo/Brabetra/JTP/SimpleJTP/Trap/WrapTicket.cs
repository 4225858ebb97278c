/*
 * Input wrap filter that, for execution items, registers a ParseTrapTicket built from the
 * originating operation's JDF in the item's step parameters.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    /// <summary>
    /// WrapTicket
    /// </summary>
    [Serializable]
    public class WrapTicket : WrapInputV
    {
        public override int Ordinal { get { return -10;}   }
        /// <summary>
        /// Returns false in both paths; the Origin cast throws if it is not an OperItem.
        /// </summary>
        public override bool Wrap(object input,IEnqueue call)
        {
            var item = input as IExecItem;
            if (null == item)
                return false;
            var src = (OperItem)item.Origin;
            var stepparam = Extension.StepParam(item);
            stepparam.Add(typeof(ParseTrapTicket), new ParseTrapTicket(src.Jdf));
            return false;
        }
    }
}
