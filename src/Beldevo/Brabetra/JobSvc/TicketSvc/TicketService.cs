/*
 * Declares the abstract ticket-service base, whose Process takes a TicketClass context, and
 * ImportPage, which stores a page list and returns null from Process.
 */
using System;
using System.Collections;
using ElecrocServer.Util;

namespace Beldevo.Brabetra.JobSvc.TicketSvc
{
    [Serializable]
    public abstract class TicketService
    {
        abstract internal object Process(TicketClass ctx);
    }
    [Serializable]
    public class ImportPage : TicketService
    {
        ArrayList _pages;
        internal override object Process(TicketClass ctx)
        {
            return null;
        }
        public ImportPage(ArrayList pages)
        {
            _pages = pages;
        }
    
    }
}
