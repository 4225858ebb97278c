using System;
using System.Linq;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client
{
    /// <summary>
    /// 删除作业: 作业的节点已由 AtomicNode.Delete 删除, 这里删除其余的资源(经 AtomicRes.Delete, 连同文件)
    /// </summary>
    [ElecrocExtension]
    public class WrapperJob : IWrapperJob
    {
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IWrapperJob>(new WrapperJob());
        }

        public int DelJob(int jobID)
        {
            var resIDs = DBTrans.Snapshot().AutoCommit(db => db.ResourcesFromJob(jobID).Select(o => o.ID).ToList());
            var delete = ExtPoint.Services.Atomic<AtomicDB, Stock.AtomicRes.Delete>();
            foreach (var resID in resIDs)
            {
                delete(resID);
            }
            return 0;
        }
    }
}
