/*
 * Restores node-to-resource links from a backup. Each saved row holds the node and resource IDs
 * from the backed-up database. Those IDs are translated through ID maps that earlier restore steps
 * filled in the shared context, and then new link rows are inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Backup;
using Beldevo.Collections;
namespace Beldevo.Brabetra.DB
{
    /// <summary>
    /// One serialized link row; NodeID and ResID are used as keys into the node and resource ID
    /// maps, so they hold backup-time values.
    /// </summary>
    [BackupContract]
    [DataContract]
    public class NodeResInBK
    {
        [DataMemberAttribute]
        public int NodeID;
        [DataMemberAttribute]
        public int ResID;
        [DataMemberAttribute]
        public int Inx;
        [DataMemberAttribute]
        public long? ResStamp;
    }

    [DataContract]
    [BackupContract]
    [KnownType(typeof(NodeResInBK))]
    class RestoreNodeResInAction : IRestoreAction
    {
        private List<NodeResInBK> hm;

        [DataMemberAttribute]
        public List<NodeResInBK> List
        {
            get { return hm; }
            set { hm = value; }
        }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            var nodeMap = ctx.Find<MapRowID<Node>>().Map;
            var resMap = ctx.Find<MapRowID<Resource>>().Map;

            // All or nothing: if any link names a node or resource missing from its map, nothing
            // is inserted and false is returned. For example, NodeID 7 with nodeMap[7] = 42 is
            // stored as 42.
            if (List.All(o => resMap.ContainsKey(o.ResID)) 
                && List.All(o => nodeMap.ContainsKey(o.NodeID)))
            {
                using (var db = DBContext.Default())
                {
                    db.Context.NodeResIns.InsertAllOnSubmit(List.Select(o => new NodeResIn()
                    {
                        Inx = o.Inx,
                        NodeID = nodeMap[o.NodeID],
                        ResID = resMap[o.ResID],
                        ResRefStamp = o.ResStamp
                    }));
                    db.SubmitChanges();
                }

                return true;
            }
            return false;
        }
    }
}
