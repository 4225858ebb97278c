/*
 * Saves the parameter XML of each listed node to a file during backup and returns a restore step
 * that reads those files back. That restore step is placed in front of the restore that the base
 * backup returns. ExtMain wraps the registered INodeBackup, with the previous one as Next.
 */
using System;
using System.Collections.Generic;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System.Data.Linq;
using System.IO;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Template
{
	/// <summary>
	/// 备份节点参数
	/// </summary>
	[ElecrocExtension]
	class NodeBackupParam : NodeBackup
	{
		#region ExtMain
		static void ExtMain(IKeyedFactory<Type, object> hub)
		{
			hub.Wrap<INodeBackup>(0,
				(o, call) =>
				new NodeBackupParam()
				{
					Next = (INodeBackup)call(o)
				});
		} 
		#endregion

		public override INodeRestore Backup(List<int> nodes, string path)
		{
			using (DBContext db = DBContext.Default())
			{
				foreach (var nid in nodes)
				{
					var node = db.LoadNode(nid) as IJTPNode;
					if (node != null)
					{
						// The file name uses the node ID at backup time, so node 17 gives
						// Param17.xml, and NodeRestoreParam finds it again through the old-ID key.
						string fn = Path.Combine(path, string.Format("Param{0}.xml", node.ID));
						node.Parameter.OwnerDocument.Save(fn);
					}
				}
			}

			return new NodeRestoreParam()
			{
				Next = base.Backup(nodes, path)
			};
		}
	}
}
