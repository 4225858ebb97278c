/*
 * Restores node parameters saved by NodeBackupParam. Each old node's XML file becomes the root
 * element of the Parameter on the new node, one submit stores all of them, and then the base
 * restore runs.
 */
using System.Collections.Generic;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using System.Data.Linq;
using System.IO;
using System.Xml;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Template
{
	/// <summary>
	/// 备份节点参数
	/// </summary>
	[BackupContract, System.Runtime.Serialization.DataContract]
	class NodeRestoreParam : NodeRestore
	{
		public override void Restore(Dictionary<int, int> nodeMap, string path)
		{
			using (DBContext db = DBContext.Default())
			{
				foreach (var nid in nodeMap)
				{
					var node = db.LoadNode(nid.Value) as IJTPNode;
					if (node != null)
					{
						// The key is the backed-up ID and the value is the new ID, so the entry
						// 17→42 loads Param17.xml into node 42.
						string fn = Path.Combine(path, string.Format("Param{0}.xml", nid.Key));
						XmlDocument doc = new XmlDocument();
                        // This stops the document from resolving external resources, such as DTDs,
                        // while it loads.
                        doc.XmlResolver = null;
						doc.Load(fn);

						node.Parameter = doc.DocumentElement;
					}
				}

				db.SubmitChanges();
			}

			base.Restore(nodeMap, path);
		}
	}
}
