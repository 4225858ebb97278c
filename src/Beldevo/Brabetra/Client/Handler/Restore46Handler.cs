/*
 * Restores a job from job.SkeletonFile through RestoreXML.Restore, after building the same two ID
 * maps and service hub that JobRestoreHandler builds. Exceptions are swallowed into debug output
 * and reported only as Successed = false.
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
    /// 恢复46版作业的Handler
    /// </summary>
    [RequestType(typeof(Restore46Job))]
    class Restore46Handler : RequestHandler<Restore46Job, RestoreRet>
    {
        public override RestoreRet Process(Restore46Job job)
        {
            bool successed = true;
            try
            {
                IBackupManager backup = ExtPoint.Services.Find<IBackupManager>();
                //生成作业ID和节点表的映射关系
                Dictionary<int, int> mapJobID = new Dictionary<int, int>();
                // The job ID map is fixed rather than read from the request: 1 maps to the target
                // JobID and 0 maps to itself; no other job ID has an entry.
                mapJobID.Add(1, job.JobID);
                mapJobID.Add(0, 0);
                Dictionary<int, int> mapNodeJTP = new Dictionary<int, int>();
                foreach (var point in job.NodeJTPMap)
                {
                    mapNodeJTP.Add(point[0], point[1]);
                }
                KeyedPackager<Type, object> param = new KeyedPackager<Type, object>();
                param.Register(new MapJobID { Map = mapJobID });
                param.Register(new NodeJTPMap { Map = mapNodeJTP });
                // GenRestoreServiceHub gets the populated param before RestoreXML.Restore receives
                // that same object.
                backup.GenRestoreServiceHub(param);
                //开始恢复
                Beldevo.Brabetra.Backup.Restore46.RestoreXML.Restore(job.SkeletonFile, param);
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
