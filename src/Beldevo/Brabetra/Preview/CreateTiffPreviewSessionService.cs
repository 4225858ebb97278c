/*
 * A serializable ticket service that carries the arguments for a TIFF preview session. When
 * processed, it passes them unchanged to TiffPreviewSessionManager.CreateTiffPreviewSession and
 * returns that result; the ticket context is not used.
 */
using System;
using Beldevo.Brabetra.JobSvc;
using Beldevo.Brabetra.JobSvc.TicketSvc;

namespace Beldevo.Brabetra.Preview
{
    [Serializable]
    public class CreateTiffPreviewSessionService : TicketService
    {
        int jobID;
        int nodeID;
        string tiffName;
        string tiffPath;
        string screenResolution;

        public CreateTiffPreviewSessionService(int jobID, int nodeID, string tiffName, string tiffPath, string screenResolution)
        {
            this.jobID = jobID;
            this.nodeID = nodeID;
            this.tiffName = tiffName;
            this.tiffPath = tiffPath;
            this.screenResolution = screenResolution;
        }

        /// <summary>
        /// The fields are set only in the constructor, so processing uses exactly the values the
        /// object was built with.
        /// </summary>
        internal override object Process(TicketClass ctx)
        {
            return TiffPreviewSessionManager.CreateTiffPreviewSession(jobID, nodeID, tiffName, tiffPath, screenResolution);

        }
    }
}
