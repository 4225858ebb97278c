/*
 * Declares two event argument types of identical shape, each carrying a JtpID number and an
 * IProcessHost named SlaveRIP.
 */
using System;
using Beldevo.Brabetra.JTP.Screen.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Process.RIP.Ticket;



using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public class WriteOutputArgs : EventArgs
    {
        public UInt32 JtpID { get; set; }

        public IProcessHost SlaveRIP { get; set; }
    }

    [Serializable]
    public class WriteOutputArgs2 : EventArgs
    {
        public UInt32 JtpID { get; set; }

        public IProcessHost SlaveRIP { get; set; }
    }
}
