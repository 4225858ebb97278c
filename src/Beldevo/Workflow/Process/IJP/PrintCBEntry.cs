/*
 * Wraps a print callback so each progress or message report is forwarded to the next callback
 * between the Enter and Leave of the Platform host captured at construction. Leave runs in
 * finally, so it runs even if the next callback throws. With no next callback, the report is
 * dropped without entering.
 */
using System;
using Beldevo.Color.IJP;


namespace Beldevo.Workflow.Process.IJP
{
    public class PrintCBEntry : IPrintCB
    {
        Platform _host;
        IPrintCB _next;

        public PrintCBEntry(IPrintCB next)
        {
            _next = next;
            _host = Platform.Host;
        }

        #region IPrintCB 成员

        public void Progress(float prg)
        {
            if (_next == null)
                return;
            object s = _host.Enter();
            try
            {
                _next.Progress(prg);
            }
            finally
            {
                _host.Leave(s);
            }
        }

        public void ReportMsg(string msg, MessageType type)
        {
            if (_next == null)
                return;
            object s = _host.Enter();
            try
            {
                _next.ReportMsg(msg, type);
            }
            finally
            {
                _host.Leave(s);
            }
        }

        #endregion
    }
}
