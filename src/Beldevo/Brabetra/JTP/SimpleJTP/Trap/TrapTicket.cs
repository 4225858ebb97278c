/*
 * Holds the shared key string TicketKey, whose value is "Trap".
 */
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    public class TrapTicket
    {
        public static readonly string TicketKey = "Trap";
    }
}
