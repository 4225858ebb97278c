/*
 * Restores a proof template from the Skeleton.xml in the given folder into a job. ExtMain
 * registers a keyed packager in the hub. It then asks ExtPoint.InitCall to register this class
 * under RestoreEnum.CreateProof once the packager can be found through ExtPoint.Services. Restore
 * reads the ticket and rebuilds its nodes, chain and optional restore in one database auto-commit.
 * Afterwards it clears the hold on the first mapped node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;

using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Template
{
	[ElecrocExtension]
	public class CreateProofInstance : CreateProof
	{
		static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			hub.Register<IKeyedPackager<RestoreEnum, ITicketBackup>>(new KeyedPackager<RestoreEnum, ITicketBackup>());

			// The callback returns false while the packager cannot be found, and true once this
			// instance is registered.
			ExtPoint.InitCall(
				() =>
				{
					var Backuper = ExtPoint.Services.Find<IKeyedPackager<RestoreEnum, ITicketBackup>>();
					if (Backuper == null)
						return false;

					Backuper.Register(RestoreEnum.CreateProof, new CreateProofInstance());
					return true;
				}
			);
		}

		public override void Restore(int jobID, string path, int xOffset, int yOffset, params object[] obj)
		{
			var knownTypes = ExtPoint.Services.Find<IBackupTypes>().KnownTypes();
			var dcs = new DataContractSerializer(typeof(TicketTemplate), knownTypes);
			var fName = Path.Combine(path, "Skeleton.xml");
			TicketTemplate ticket;
			using (var xmlstream = File.OpenRead(fName))
				ticket = (TicketTemplate)dcs.ReadObject(xmlstream);

			var map = new Dictionary<int, int>();
			INode HotNode = null;
			DBExtension.AutoCommit<int, int>(DBTrans.Snapshot(), 1, 0,
				(db, arg) =>
				{
					ticket.Node.AutoCreateNode(db, jobID, map, obj);
					// Takes the first entry in map, so AutoCreateNode must have added at least one
					// node.
					HotNode = NodeResolverExtension.TryLoadNode(db, map.ElementAt(0).Value);
					ticket.Chain.Restore(jobID, map);
					// The ticket's own restore runs only when no extra arguments were passed.
					if (ticket.Restore != null && obj.Length == 0)
						ticket.Restore.Restore(map,path);
					return 0;
				}
			);
			// The hold is released after the auto-commit block, and only if a node was loaded.
			if (HotNode != null)
				HotNode.Service<INodeProcess>().Hold = false;
		}
	}
}
