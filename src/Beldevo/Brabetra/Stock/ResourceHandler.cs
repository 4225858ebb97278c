/*
 * Backs up the resources of the backed-up jobs together with the dependencies among them. ExtMain
 * adds this handler and a restore fix that registers the resource ID map. Init builds the resource
 * backup chain. Backup collects the resources and passes them, then their dependency rows, through
 * ctx.Backup into the shared RestoreActList.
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
	/// Resource
	/// </summary>
	[ElecrocExtension]
	class ResourceHandler : BackupHandler
	{
		#region ExtMain
		static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			hub.Wrap<IBackupHandler>(0,
				(o, call) =>
				new ResourceHandler()
				{
					Next = (IBackupHandler)call(o)
				});

			hub.Wrap<IRestoreFix>(0,
				(o, call) =>
				new RestoreInitIDMap()
				{
					Next = (IRestoreFix)call(o)
				});
		}

		class RestoreInitIDMap : RestoreFix {
			public override void Init(IKeyedFactory<Type, object> ctx)
			{
				// A fresh map is made for each restore, and RestoreDependAction later reads it to
				// translate old resource IDs.
				ctx.Register<MapRowID<Resource>>(new MapRowID<Resource>());
				base.Init(ctx);
			}

		}
		#endregion

		#region convert
		static IEnumerable<ResourceBK> Convert(IEnumerable<Resource> res)
		{
			return res.Select(o => new ResourceBK()
			{
				ID = o.ID,
				DisplayInfo = o.DisplayInfo,
				Inx = o.Inx,
				JobID = o.JobID,
				LastUpdate = o.UpdateStamp,
				Name = o.Name,
				NodeID = o.NodeID,
				Status = o.Status,
				Tag = o.Tag,
				Type = o.Type
			});       
		}
        #endregion

		#region Backup
		class BackupExistingRes : BackupBase<Resource>
		{
			public override void Backup(IList<Resource> list, RestoreActList acts)
			{
				var removeList = new List<Resource>();
				// The predicate both filters the list and fills removeList, so ToList must run it
				// before removeList is read. Example: JobIDs {0, 5} send the JobID 5 resource down
				// the chain and record the JobID 0 resource as an existing-resource action.
				list = list.Where(o => {
					if (o.JobID == 0)
					{
						removeList.Add(o);
						return false;
					}
					return true;
				}).ToList();

				base.Backup(list, acts);

				acts.Actions.Add(new RestoreExistingResAction()
				{
					List = Convert(removeList).ToList()
				});
			}
		}

		public override void Init(IKeyedFactory<Type, object> ctx)
		{
			// BackupResource is the innermost handler, and BackupExistingRes is wrapped around it.
			ctx.Register<IBackup<Resource>>(new BackupResource());
			ctx.Wrap<IBackup<Resource>>(0,
				(o, call) =>
					new BackupExistingRes()
					{
						Next = (IBackup<Resource>)call(o)
					});
			base.Init(ctx);
		}

		

		class BackupResource : IBackup<Resource>
		{
			public void Backup(IList<Resource> list, RestoreActList acts)
			{
				acts.Actions.Add(new RestoreResourceAction()
				{
					List = Convert(list).ToList()
				});
			}
		}

		public override void Backup(IKeyedFactory<Type, object> ctx)
		{
			var acts = ctx.Find<RestoreActList>();

			DBContext db = DBContext.Current;
			// For each job, this takes the resources owned by the job and those its nodes use as
			// inputs. It then adds one step of dependency sources. Example: if resource 10 is in
			// the job, the row 4→10 adds 4, but the row 2→4 is not followed.
			var resList = ctx.BackupJobs().SelectMany(jobID => {
				var resIDs1 = ResourceExtension.Resources(db)
				.Where(o => o.JobID == jobID)
				.Select(o => o.ID);

				var resIDs2 = db.NodesFromJob(jobID)
					.SelectMany(o => o.NodeResIns)
					.Select(o => o.ResID);

				var resIDs = resIDs1.Concat(resIDs2).Distinct();

				resIDs = resIDs.Concat(from id in resIDs
									   join dep in db.Context.Depends on id equals dep.Destination
									   select dep.Source).Distinct();

				return ResourceExtension.JoinResource(resIDs, ResourceExtension.Resources(db))
					.Select(o => o.DBRow);
			})
			.Distinct();

			var res = ctx.Backup(resList, acts);

			var resID = new HashSet<int>(res.Select(o => o.ID));
			// Keeps only the dependencies whose two ends were both backed up, so that the restore
			// map can translate both IDs.
			var deps = res.SelectMany(o => o.Depend_Parents)
				.Where(o => resID.Contains(o.Source) && resID.Contains(o.Destination));

			ctx.Backup(deps, acts);

			base.Backup(ctx);
		} 
		#endregion
	}
}
