using System;
using System.Collections;
using Beldevo.Brabetra.DataModel;
using Beldevo.Brabetra.Common;
using Beldevo.Brabetra.DBService;
using ElecrocServer.DataBase;
using Beldevo.Common.Message;
using Beldevo.Brabetra.Task;
using Beldevo.Common.DBManager;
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
