/*
 * Deletes a job's resource file on request, refusing with an unsuccessful BackupRet when the path
 * is outside that job's directory.
 */
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Client;
using System.IO;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 删除资源文件的Handler
    /// </summary>
    [RequestType(typeof(NodeResInfo))]
    class DeleteResFile : RequestHandler<NodeResInfo, BackupRet>
    {
        public override BackupRet Process(NodeResInfo job)
        {
            //删除相应的文件(须在作业目录之内)
            if (!job.ResFilePath.LiesIn(SolvoVio.JobPath(job.JobID)))
                return new BackupRet { Sucessed = false };
            // File.Delete does not throw when the file itself is already gone, so a repeated
            // request still reports success.
            File.Delete(job.ResFilePath);
            return new BackupRet { Sucessed = true };
        }
    }
}
