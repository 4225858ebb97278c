/*
 * Recreates dependency links between resources once the resources exist again. The serialized
 * DependBK entries hold old resource IDs. Restore translates them through the MapRowID<Resource>
 * that RestoreInitIDMap registers in the context, and only then inserts the Depend rows.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Backup;
using Beldevo.Brabetra.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.DB
{
    [BackupContract,System.Runtime.Serialization.DataContract]
    [System.Runtime.Serialization.KnownType(typeof(DependBK))]
    class RestoreDependAction : IRestoreAction
    {
        List<DependBK> dn;

        [System.Runtime.Serialization.DataMember]
        public List<DependBK> List
        {
            get { return dn; }
            set { dn = value; }
        }

        public bool Restore(IKeyedFactory<Type, object> ctx)
        {
            var map = ctx.Find<MapRowID<Resource>>().Map;
            // All or nothing: if any Src or Dst has no new ID yet, nothing is inserted and the
            // method returns false. An empty list passes and returns true. Example: Src 5 and Dst
            // 9, with the map 5→105 and 9→109, insert Source 105 and Destination 109.
            if (this.List.All(o => map.ContainsKey(o.Src) && map.ContainsKey(o.Dst)))
            {
                using (var db = DBContext.Default())
                {
                    db.Context.Depends.InsertAllOnSubmit(
                        this.List.Select(o => new Depend() { Source = map[o.Src], Destination = map[o.Dst], SourceRefStamp = o.SrcStamp }));
                    db.SubmitChanges();
                }

                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Holds the old resource IDs of one dependency and its source stamp, which is copied to
    /// SourceRefStamp on restore.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DependBK
    {
        [System.Runtime.Serialization.DataMember]
        public int Src;

        [System.Runtime.Serialization.DataMember]
        public int Dst;

        [System.Runtime.Serialization.DataMember]
        public Nullable<long> SrcStamp;
    }
}
