/*
 * Registers the SrcFile resolver and runs a cleanup sweep. After startup, a one-shot timer fires
 * after 33 minutes and collects up to 367 source-file resources that have no dependents and no
 * node references. It deletes each one in its own serializable transaction and then schedules
 * itself again.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using Beldevo.Threading;


namespace Beldevo.Brabetra.Stock.Resolver
{
    [ElecrocExtension]
    public class SrcFileResolver : ResResolver, IResResolver
    {
        public IResource Wrap(Resource res) { return new SrcFile(res); }

		private static void InitCall(object src, ServerInitEventArgs args) {
			IResResolverFinder finder = ExtPoint.Services.Find<IResResolverFinder>();
			if (finder == null) {
				args.Reinit += InitCall;
				return;
			}
			SrcFileResolver reslver = new SrcFileResolver();
			finder.Register(ResType.SourceFile, reslver);
		}
		private static void ClearNoRef() {
			WaitCallback ProbeOnce = state =>
			{
				foreach (int id in ProbeNoRef()) {
					// Failures are swallowed for each id, so one bad row does not stop the rest of
					// the batch.
					try { RemovePDL(id); }
					catch { }
				}
				// Rescheduling after each pass keeps the sweep running for the process's lifetime.
				ClearNoRef();
			};
			TimerHelper.CallOnce(ProbeOnce, TimeSpan.FromMinutes(33d));
		}
		private static List<int> ProbeNoRef() {
			using (var db = DBContext.Default()) {
				var probe = from r in db.ResourceFromType(
								ResType.SourceFile)
							where r.Depend_Children.Count == 0 &&
								r.NodeResIns.Count == 0
							select r;
				// Caps each pass at 367 ids, and any remaining rows are picked up by later passes.
				var node = (from r in probe.Take(367)
							select r.ID).ToList();
				return node;
			}
		}
		private static void RemovePDL(int id) {
			void Std(DBContext db) {
				var res = db.ResourceFromID(id);
				if (res == null) { return; }
				// References are checked again inside the transaction, because they may have
				// appeared since the probe.
				if (res.NodeResIns.Count > 0 || res.Depend_Children.Count > 0) {
					/// Assert 奇怪的文件引用关系，不删除
					/// 版本只存在于Node与其他文件之间
					/// 而不应具有文件到文件这样的依赖关系
					///		这种形式将在新版本回填时发生丢失
					return;
				}
				db.Context.Resources.DeleteOnSubmit(res);
			}
			DBExtension.AutoSubmit(DBTrans.Serializable(), Std);
		}
		private static void ExtMain(IKeyedFactory<Type, object> hub) {
			hub.Connect<ServerInitEventArgs>(InitCall);
			hub.Connect<ServerStartupArgs>((o, a) => ClearNoRef());
		}

	}
}
