/*
 * Writes a job's imposition template to a backup folder and restores it into a job. Backup loads
 * the job's nodes through the registered INodeBackup, then serializes copies of those nodes, their
 * parent links and the INodeRestore result into Skeleton.xml with a DataContractSerializer, and
 * copies the files of the job's imposetpl folder. Restore reads Skeleton.xml back, restores nodes,
 * chains and the optional extra part inside one auto-committed transaction that shares an ID map,
 * then copies the template files into the job. ExtMain registers this class under the default
 * RestoreEnum key, together with a default INodeBackup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using System.Runtime.Serialization;
using System.IO;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Template
{
    [ElecrocExtension]
    public class TicketBackup : ITicketBackup
    {
        /// <summary>
        /// Creates and registers the keyed packager only when none is found, so an existing one is
        /// reused and just gets this entry added.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var packager = ExtPoint.Services.Find<IKeyedPackager<RestoreEnum, ITicketBackup>>();
                if (packager == null)
                {
                    packager = new KeyedPackager<RestoreEnum, ITicketBackup>();
                    hub.Register<IKeyedPackager<RestoreEnum, ITicketBackup>>(packager);
                }
                packager.Register<RestoreEnum, ITicketBackup>(default(RestoreEnum), new TicketBackup());
                // DefNodeBackup returns null from Backup, so with it the saved template has no
                // Restore part and Restore skips that step.
                hub.Register<INodeBackup>(new DefNodeBackup());
                return true;
            });
        }

        //备份拼版模板
        public void Backup(int jobID, string path, string Creator, string CreateTime)
        {
            var allot = ExtPoint.Services.Find<INodeBackup>();
            using (var db = DBContext.Default())
            {
                var nodesRef = allot.Nodes(db, jobID).ToList();
                // ToDictionary throws on duplicate node IDs; the keys are passed to the
                // INodeBackup and also filter the chains below.
                var nodeMap = nodesRef.ToDictionary(o => o.ID);
                var restore = allot.Backup(nodeMap.Keys.ToList(), path);

                // JobID and NodeID are saved as -1, so the copies carry no job or node number of
                // the source job.
                var nodes = nodesRef.Select(o => new NodeBK { Alias = o.Alias, BBox = o.BBox, ID = o.ID, JobID = -1, JtpID = o.JtpID, NodeID = -1, NodeType = o.NodeType, Status = o.Status, Tag = o.Tag });
                // Only links whose parent is among the saved nodes are kept; the child side is not
                // checked.
                var chains = nodesRef.SelectMany(o => o.NodeChain_Parents.Select(e => new NodeChainBK { Child = e.Child, Parent = e.Parent }))
                                    .Where(o => nodeMap.ContainsKey(o.Parent));//删除非拼版区域的连接
                var knownTypes = ExtPoint.Services.Find<IBackupTypes>().KnownTypes();
                // The same known types must be available on Restore, or derived parts of the
                // template cannot be read back.
                var fz = new DataContractSerializer(typeof(TicketTemplate), knownTypes);
                var fileName = Path.Combine(path, "Skeleton.xml");


                // File.Create replaces any existing Skeleton.xml in the folder.
                using (var fs = File.Create(fileName, 8192))
                {
                    fz.WriteObject(fs, new TicketTemplate
                    {
                        Node = new NodeRestoreNode { Nodes = nodes.ToList() },
                        Chain = new NodeRestoreChain { Chains = chains.ToList() },
                        Restore = restore,
                        CreateTime = CreateTime,
                        Creator = Creator
                    });
                }
                //获取拼版模板
                var oldPath = ExtPoint.Services.Find<ISystemPath>().JobPath(jobID) + @"imposetpl\";
                // Plain concatenation, so path must end with a backslash, e.g. "C:\bk\" gives
                // "C:\bk\imposetpl\".
                var newPath = path + @"imposetpl\";
                if (!Directory.Exists(newPath))
                    Directory.CreateDirectory(newPath);
                // CopyTemplate returns without copying when the job has no imposetpl folder.
                CopyTemplate(oldPath, newPath);
            }
        }

        private class DefNodeBackup : INodeBackup
        {
            public System.Linq.IQueryable<Beldevo.Brabetra.DB.Node> Nodes(Beldevo.Brabetra.DBContext db, int jobID)
            {
                return db.NodesFromJob(jobID);
            }

            public INodeRestore Backup(List<int> nodes, string path)
            {
                return null;
            }
        }

        //获取拼版区域的临时ID
        internal int NextNodeID(Beldevo.Brabetra.DBContext db, int JobID)
        {
            // Next free NodeID is the job's largest plus one, e.g. 5 and 9 give 10; a job without
            // nodes starts at ProcessType.StartNodeID.
            List<int> timeId = (from p in db.Nodes() where p.JobID == JobID select p.NodeID).ToList();
            if (timeId.Count > 0)
            {
                return timeId.Max() + 1;
            }
            else
            {
                return Convert.ToInt32(ProcessType.StartNodeID);
            }
        }

        //还原拼版模板
        public void Restore(int jobID, string path,int xOffset,int yOffset,params object[] obj)
        {
            //读拼版模板
            var knownTypes = ExtPoint.Services.Find<IBackupTypes>().KnownTypes();
            var fz = new DataContractSerializer(typeof(TicketTemplate), knownTypes);
            var fileName = Path.Combine(path, "Skeleton.xml");
            TicketTemplate template;
            using (var fs = File.OpenRead(fileName))
            {
                template = (TicketTemplate)fz.ReadObject(fs);
            }
            var map = new Dictionary<int, int>();
            // Nodes are restored first, then chains, and both receive the same map object.
            DBExtension.AutoCommit<int, int>(DBTrans.RepeatableRead(), 1, 0, (db, arg) =>
            {
                template.Node.Restore(jobID, map,xOffset,yOffset);
                template.Chain.Restore(jobID, map);
                // Passing any extra argument in obj skips the extra INodeRestore step.
                if (template.Restore != null && obj.Length == 0)
                    template.Restore.Restore(map, path);
                return 0;
            });
            var jobPath = ExtPoint.Services.Find<ISystemPath>().JobPath(jobID) + @"imposetpl\";
            var newPath = path + @"imposetpl\";
            // The job's template folder is created only when the backup holds one.
            if (Directory.Exists(newPath) && !Directory.Exists(jobPath))
                Directory.CreateDirectory(jobPath);
            CopyTemplate(newPath, jobPath);
        }

        /// <summary>
        /// Copies top-level files only, overwriting existing ones; topath must end with a separator
        /// because the file name is appended directly.
        /// </summary>
        private void CopyTemplate(string frompath, string topath)
        {
            if (!Directory.Exists(frompath) || !Directory.Exists(topath))
                return;
            var files = Directory.GetFiles(frompath);
            foreach (var file in files)
            {
                File.Copy(file, topath + Path.GetFileName(file), true);
            }
        }

    }
}
