using Beldevo.Workflow.Execute;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    public class TrapTicket
    {
        public static readonly string TicketKey = "Trap";
    }
}
