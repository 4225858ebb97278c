/*
 * Stores the preflight ticket in step parameters. WrapTicket handles each execution item: it
 * parses the operation's JDF into a ticket and stores both the ticket and its ticket dictionary in
 * the step-parameter dictionary, keyed by type. Wrap returns false on every path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP.SimpleJTP.Preflight;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    public class PreflightTicket
    {
        public static readonly string TicketKey = "Preflight";
    }

    [Serializable]
    public class WrapTicket : WrapInputV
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
            OperItem oper = (OperItem)item.Origin;
            IDictionary dic = Extension.StepParam(item);
            JDF2Ticket ticket = new JDF2Ticket();
            // htTicket is read after ParseXMLToTicket has run on the same instance. Because
            // IDictionary.Add throws on an existing key, wrapping the same step twice fails.
            dic.Add(typeof(PreflightTicket), ticket.ParseXMLToTicket(oper.Jdf));  

            dic.Add(typeof(PreflightTicketDict), ticket.htTicket);
            return false;
        }
    }
}
