using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Backup
{
    /// <summary>
    /// 备份/恢复的 ctx 上的服务
    /// </summary>
    public static class BackupContextExtension
    {
        /// <summary>
        /// 要备份的作业
        /// </summary>
        public static HashSet<int> BackupJobs(this IKeyedFactory<Type, object> ctx)
        {
            return ctx.Find<BackupJobs>().JobID;
        }

        /// <summary>
        /// 恢复时的作业映射
        /// </summary>
        public static Dictionary<int, int> RestoreJobMap(this IKeyedFactory<Type, object> ctx)
        {
            return ctx.Find<MapRowID<Job>>().Map;
        }

        /// <summary>
        /// 经 IBackupFilter&lt;T&gt;(若有)筛选后, 由 IBackup&lt;T&gt; 写成恢复动作; 返回写入的行
        /// </summary>
        public static List<T> Backup<T>(this IKeyedFactory<Type, object> ctx, IEnumerable<T> list, RestoreActList acts)
        {
            var filter = ctx.Find<IBackupFilter<T>>();
            var rows = (filter == null ? list : filter.Filter(list)).ToList();
            ctx.Find<IBackup<T>>().Backup(rows, acts);
            return rows;
        }
    }
}
