/*
 * Restores resource rows from a backup. RestoreResourceAction inserts every saved resource as a
 * new row, remapping node and job IDs. RestoreExistingResAction reuses any resource whose name
 * already exists and inserts only the rest. Both need the node ID map filled beforehand and pass
 * their lists to ctx.Fixup before saving. Afterwards each records old-to-new IDs in
 * MapRowID<Resource>, which the link restore reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// Serialized form of a resource; ID, NodeID and JobID carry backup-time values that the
    /// restore actions remap.
    /// </summary>
    [DataContractAttribute]
    public class ResourceBK
    {
        [DataMemberAttribute]
        public int ID;
        [DataMemberAttribute]
        public string Name;
        [DataMemberAttribute]
        public int NodeID;
        [DataMemberAttribute]
        public int JobID;
        [DataMemberAttribute]
        public int Inx;
        [DataMemberAttribute]
        public int Status;
        [DataMemberAttribute]
        public byte Type;
        [DataMemberAttribute]
        public Nullable<long> LastUpdate;
        [DataMemberAttribute]
        public System.Xml.Linq.XElement Tag;
        [DataMemberAttribute]
        public string DisplayInfo;
    }

    [KnownType(typeof(ResourceBK))]
    [BackupContract]
    [DataContract]
    class RestoreResourceAction : IRestoreAction
    {
        private List<ResourceBK> gs;

        [DataMemberAttribute]
        public List<ResourceBK> List
        {
            get { return gs; }
            set { gs = value; }
        }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            var nodeMap = ctx.Find<MapRowID<Node>>().Map;
            /// 0 is takeover node
            nodeMap[0] = 0;
            // NodeID -1 passes unmapped and stays -1; any other unmapped node makes the action
            // return false without touching the database.
            if (List.All(o => o.NodeID == -1
                || nodeMap.ContainsKey(o.NodeID))
                )
            {
                var jobMap = ctx.RestoreJobMap();
                var db = DBContext.Default();
                try
                {
                    // ToList fixes one set of Resource objects, so Fixup, the insert and
                    // WriteResMap all see the same instances; a lazy Select would build fresh,
                    // unsaved objects on each pass.
                    var list = List.Select(o => new Resource()
                    {
                        DisplayInfo = o.DisplayInfo,
                        Inx = o.Inx,
                        JobID = jobMap[o.JobID],
                        Name = o.Name,
                        NodeID = o.NodeID == -1 ? -1 : nodeMap[o.NodeID],
                        Status = o.Status,
                        Tag = o.Tag,
                        Type = o.Type,
                        UpdateStamp = o.LastUpdate
                    }).ToList();
                    ctx.Fixup(list);
                    db.Context.Resources.InsertAllOnSubmit<Resource>(list);
                    db.SubmitChanges();

                    // Called after SubmitChanges so it reads the IDs the database assigned to the
                    // inserted objects.
                    WriteResMap(ctx, list);
                }
                finally
                {
                    if (db != null)
                        db.Dispose();
                }

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Pairs rows by position, so r must be in the same order as List. For example, List[0].ID
        /// 5 and r[0].ID 31 give map[5] = 31.
        /// </summary>
        private void WriteResMap(IKeyedFactory<Type, object> ctx, List<Resource> r)
        {
            var map = ctx.Find<MapRowID<Resource>>().Map;
            for (int i = 0; i < r.Count; i++)
            {
                map[List[i].ID] = r[i].ID;
            }
        }
    }

    [BackupContract]
    [KnownType(typeof(ResourceBK))]
    [DataContract]
    class RestoreExistingResAction : IRestoreAction
    {
        private List<ResourceBK> gt;

        [DataMemberAttribute]
        public List<ResourceBK> List
        {
            get { return gt; }
            set { gt = value; }
        }
        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            List<Resource> list;
            var nodeMap = ctx.Find<MapRowID<Node>>().Map;
            /// 0 is takeover node
            nodeMap[0] = 0;
            // Equivalent to requiring every NodeID to be mapped; unlike RestoreResourceAction
            // there is no -1 exception, and JobID is not copied.
            if (List.Any(o => !nodeMap.ContainsKey(o.NodeID)) == false)
            {
                using (var db = DBContext.Default())
                {
                    var resList = List.Select(o =>
                    {
                        var ret = new Resource()
                        {
                            DisplayInfo = o.DisplayInfo,
                            Inx = o.Inx,
                            Name = o.Name,
                            NodeID = nodeMap[o.NodeID],
                            Status = o.Status,
                            Tag = o.Tag,
                            Type = o.Type,
                            UpdateStamp = o.LastUpdate
                        };
                        return ret;
                    }).ToList();
                    ctx.Fixup(resList);
                    // A resource whose name already exists is replaced by that existing row; the
                    // others remain the new, unsaved objects.
                    list = (from o in resList
                            let r = db.ResourceFromName(o.Name)
                            select r ?? o).ToList();
                    // Only rows still at ID 0, the ones not found by name, are inserted; rows
                    // matched by name are left as they are.
                    db.Context.Resources.InsertAllOnSubmit(list.Where(o => o.ID == 0));
                    db.SubmitChanges();

                    // Each backup ID maps to the existing row's ID when the name matched, or to
                    // the newly assigned ID otherwise.
                    WriteResMap(ctx, list);
                    return true;
                }
            }
            return false;
        }

        private void WriteResMap(IKeyedFactory<Type, object> ctx, List<Resource> r)
        {
            var map = ctx.Find<MapRowID<Resource>>().Map;
            for (int i = 0; i < r.Count; i++)
            {
                map[List[i].ID] = r[i].ID;
            }
        }
    }
}
