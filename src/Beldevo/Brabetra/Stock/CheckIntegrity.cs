/*
 * Rejects a backup whose resources or node inputs are bound to a job that is not itself being
 * backed up. Init wraps the resource backup and the NodeResIn filter with checkers that hold the
 * context. Each checker throws JobBoundError before it passes the list on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System.Data.Linq;

namespace Beldevo.Brabetra.Stock
{
	/// <summary>
	/// 检查备份的正确性（资源绑定的方案是否备份）
	/// </summary>
	[ElecrocExtension]
	class CheckIntegrity : BackupHandler
	{
		#region ExtMain
		private static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			hub.Wrap<IBackupHandler>(0,
				(o, call) =>
				new CheckIntegrity()
				{
					Next = (IBackupHandler)call(o)
				});
		} 
		#endregion

		#region Init
		public override void Init(IKeyedFactory<Type, object> ctx)
		{
			ctx.Wrap<IBackup<Resource>>(128, (o, call) => new CheckResource()
			{
				Context = ctx,
				Next = (IBackup<Resource>)call(o)
			});

			ctx.Wrap<IBackupFilter<NodeResIn>>(128, (o, call) => new CheckNodeResIn()
			{
				Context = ctx,
				Next = (IBackupFilter<NodeResIn>)call(o)
			});

			base.Init(ctx);
		}
		#endregion

		class CheckResource : BackupBase<Resource>
		{
			/// <summary>
			/// Init sets this so that the check can read which jobs are in the backup.
			/// </summary>
			public IKeyedFactory<Type, object> Context
			{
				get;
				set;
			}

			public override void Backup(IList<Resource> list, RestoreActList acts)
			{
				// JobID 0 means the resource has no job binding, so it is skipped. Example: job
				// IDs {0, 3, 3, 7}, with backed-up jobs {3}, leave {7}, so the backup throws with
				// JobNeeded = {7}.
				var need = list.Select(o => o.JobID).Where(o => o != 0).Distinct().Except<int>(Context.BackupJobs());
				if (need.Any())
				{
					throw new JobBoundError() { JobNeeded = need };
				}

				base.Backup(list, acts);
			}
		}

		class CheckNodeResIn : BackupFilter<NodeResIn>
		{
			public IKeyedFactory<Type, object> Context
			{
				get;
				set;
			}

			public override IEnumerable<NodeResIn> Filter(IEnumerable<NodeResIn> list)
			{
				// This is the same check as in CheckResource, except that it reads the job through
				// the Resource of each input.
				var need = list.Select(o=>o.Resource.JobID).Where(o => o != 0).Distinct().Except<int>(Context.BackupJobs());
				if (need.Any())
				{
					throw new JobBoundError() { JobNeeded = need };
				}

				return base.Filter(list);
			}
		}
	}


}
