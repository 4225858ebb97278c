/*
 * Restores a backed-up job into a target job by passing the backup manager two ID maps: the old
 * job ID to the new one, and the node-to-JTP pairs from the request. Any exception is caught and
 * written to debug output, so the caller sees only Successed set to false.
 */
using System;
using System.Collections.Generic;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// 作业恢复模板的Handler
    /// </summary>
    [RequestType(typeof(RestoringJob))]
    class JobRestoreHandler : RequestHandler<RestoringJob, RestoreRet>
    {
        public override RestoreRet Process(RestoringJob job)
        {
            bool successed = true;
            try
            {
                IBackupManager backup = ExtPoint.Services.Find<IBackupManager>();
                //生成恢复时所需的映射信息
                Dictionary<int, int> mapJobID = new Dictionary<int, int>();
                mapJobID.Add(job.OldJObID, job.JobID);
                Dictionary<int, int> mapNodeJTP = new Dictionary<int, int>();
                foreach (var points in job.NodeJTPMap)
                {
                    // Each entry's first element becomes the key and its second the value; a
                    // repeated first element makes Add throw, which fails the whole restore.
                    mapNodeJTP.Add(points[0], points[1]);
                }
                KeyedPackager<Type, object> param = new KeyedPackager<Type, object>();
                param.Register(new MapJobID { Map = mapJobID });
                param.Register(new NodeJTPMap { Map = mapNodeJTP });
                //注入文件处理服务
                backup.GenRestoreServiceHub(param);
                //开始恢复
                backup.Restore(param, job.ResFilePath);
            }
            catch (Exception ex)
            {
                successed = false;
                System.Diagnostics.Debug.WriteLine(ex);
            }
            return new RestoreRet { Successed = successed };
        }

    }
}
