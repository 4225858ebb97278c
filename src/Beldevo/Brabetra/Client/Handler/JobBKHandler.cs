/*
 * Backs up one job to an XML file with a new GUID name in the requested directory and returns that
 * file name.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(BackupingJob))]
    internal class JobBKHandler : RequestHandler<BackupingJob, BackupRet>
    {
        public override BackupRet Process(BackupingJob job)
        {
            var filename = Guid.NewGuid().ToString() + ".xml";
            // saveDir is joined by plain concatenation, so it must end with a path separator, e.g.
            // "C:\bak\" gives "C:\bak\<guid>.xml".
            var path = job.saveDir + filename;
            IBackupManager bkManager = ExtPoint.Services.Find<IBackupManager>();

            var ins = bkManager.GenBackupServiceHub(new[] { job.JobID });
            bkManager.Backup(ins, path);

            return new BackupRet(){FileName = filename.ToCharArray(), Sucessed = true};
        }
    }
}
