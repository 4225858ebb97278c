using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    /// <summary>工艺参数里 PDF Color 票据的键</summary>
    public class PDFColorTicket
    {
        public static readonly string TicketKey = "PDFColor";
    }

    /// <summary>
    /// 由工艺 JDF 生成 PDF Color 的票据(PDFColorTicketBuilder), 放入工艺参数
    /// </summary>
    [Serializable]
    public class WrapTicket : WrapInputV
    {
        public override int Ordinal
        {
            get { return -10; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            var item = input as IExecItem;
            if (item == null)
                return false;
            OperItem oper = (OperItem)item.Origin;
            item.StepParam().Add(typeof(PDFColorTicket), PDFColorTicketBuilder.BuildTicketFromXML(oper.Jdf));
            return false;
        }
    }
}
