/*
 * Changes the input and output list services of resolved nodes for some node type IDs. ExtMain
 * wraps the keyed resolver lookup and runs Config on each resolver it finds. For types 45, 46, 162
 * and 163, the upstream OutList is kept, and file resources derived from the node's type-12
 * resources are placed before its results. For types 28, 29, 44, 165, 166 and 240, the InList is
 * replaced by one shared instance built from the node's NodeResIns rows.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using InList = Beldevo.Brabetra.Client.BatchNode.InList;
using OutList = Beldevo.Brabetra.Client.BatchNode.OutList;
using ResBox = Beldevo.Brabetra.Client.BatchNode.ResBox;

namespace Beldevo.Brabetra.Process.Behavior
{
    [ElecrocExtension]
    class InOutListDot
    {
        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            // If the inner lookup has no resolver factory for a type ID, its null is returned
            // unchanged, so Config only runs on resolvers that exist.
            hub.Wrap<IKeyedPackager<int, INodeResolver>>((o, next) =>
                new KeyedDelegate<int, INodeResolver>()
                {
                    Next = (IKeyedPackager<int, INodeResolver>)next(o),
                    FindCall = (hub2, typeID) =>
                        {
                            var call = hub2.Find(typeID);
                            if (call != null)
                                return ft => Config(call(ft), typeID);
                            return call;
                        }
                }
            );
        }

        static INodeResolver Config(INodeResolver r, int typeID)
        {
            switch (typeID)
            {
                case 45:
                case 46:
                case 162:
                case 163:
                    r.Services.Wrap<OutList>((o, next) =>
                    {
                        OutList upList = (OutList)next(o);
                        return OutList(upList);
                    }, 0);
                    break;
            }
            // This switch is separate from the first, so one type ID could get both wraps; no ID
            // in the current lists appears in both.
            switch (typeID)
            {
                case 28:
                case 29:
                case 44:
                case 165:
                case 166:
                case 240:
                    r.Services.Wrap<InList>((o, next) =>
                    {
                        // The upstream InList from next is never called, so it is replaced
                        // entirely.
                        return InList();
                    }, 0);
                    break;
            }
            return r;
        }

        static InList InList()
        {
            // The instance is built on first use and reused for every resolver; it holds no node
            // state because db and nodeID arrive with each call.
            if (InList_ == null)
                InList_ = new InList(InList_Files);
            return InList_;
        }
        static InList InList_;

        static OutList OutList(OutList next)
        {
            // For the same db and nodeID, the extra file resources come first, followed by
            // whatever the upstream OutList returns.
            return new OutList((db, nodeID) =>
            {
                return OutList_Files(db, nodeID).Concat(
                    next(db, nodeID)//继续原流程
                    );
            });
        }

        static IEnumerable<ResBox> InList_Files(DBContext db, int nodeID)
        {
            // Ordering by Inx keeps the node's input rows in their stored sequence for both
            // BatchNode calls below.
            var ret2 = from o in db.Context.NodeResIns
                       where o.NodeID == nodeID
                       orderby o.Inx
                       select o;
            return BatchNode.ParentsByType(ret2, 12).
                Concat(BatchNode.ParentIDByType(ret2, 12));

        }

        static IEnumerable<ResBox> OutList_Files(DBContext db, int nodeID)
        {
            var ret = from o in db.Context.Resources
                      where o.NodeID == nodeID
                      select o;
            // Only the node's resources with Type 12 are passed on, together with 13.
            return BatchNode.ChildrenByType(ret.Where(o => o.Type == 12), 13);
        }
    }
}
