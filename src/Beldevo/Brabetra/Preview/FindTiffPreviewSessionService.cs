/*
 * A serializable ticket service that holds a session ID. Processing looks that session up through
 * TiffPreviewSessionManager.GetTiffPreviewSession and returns the result, ignoring the ticket
 * context.
 */
using System;
using Beldevo.Brabetra.JobSvc;
using Beldevo.Brabetra.JobSvc.TicketSvc;

namespace Beldevo.Brabetra.Preview
{
    [Serializable]
    public class FindTiffPreviewSessionService : TicketService
    {
        int sessionID;

        public FindTiffPreviewSessionService(int sessionID)
        {
            this.sessionID = sessionID;
        }

        internal override object Process(TicketClass ctx)
        {
            return TiffPreviewSessionManager.GetTiffPreviewSession(sessionID);

        }
    }
}
