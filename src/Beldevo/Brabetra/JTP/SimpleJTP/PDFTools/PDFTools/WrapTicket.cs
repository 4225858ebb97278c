/*
 * Input wrapper that builds a color ticket from each execution item's operation JDF and stores it
 * in the item's step parameters; it returns false whether or not the input is an IExecItem.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFTools.PDFTools
{
    [Serializable]
    public class WrapTicket : WrapInputV
    {
        #region IWrap 成员

        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
            {
                return false;
            }

            OperItem oper = (OperItem)item.Origin;

            var step = item.StepParam();

            // The ParamFilter in PIProcParam looks up this same type key and casts the value to
            // PDFColorTicketBuilder.
            step.Add(typeof(PDFColorTicket), PDFColorTicketBuilder.BuildTicketFromXML(oper.Jdf));
            
            return false;
        }

        #endregion

       
    }
}
