/*
 * Extends resolver lookup so that, for listed node type IDs, each resolver built gets extra
 * OutList and InList wrappers that append related resources. ExtMain intercepts every lookup and
 * replaces a found creator with one that builds the resolver and then passes it through Config.
 * Config checks the type ID in two independent switches, one for OutList and one for InList. Most
 * wrappers call the previously registered service and concatenate their own results after it. For
 * IDs 45 and 46, the input list comes from InListWithFile instead.
 */
using System;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using static Beldevo.Brabetra.Client.BatchNode;

namespace Beldevo.Brabetra.Process.Behavior
{
    [Beldevo.Brabetra.ElecrocExtension]
    class InOutListPDF
    {
        private static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            hub.Wrap(0, (o, next) => new KeyedDelegate<int, INodeResolver>
            {
                Next = next(o),
                FindCall = (hub2, typeID) =>
                {
                    var call = hub2.Find(typeID);
                    // A missing creator is passed back unchanged, so types with no resolver stay
                    // unresolved and Config is never reached for them.
                    if (call == null) return call;
                    // Config runs each time the returned creator is invoked, so every newly built
                    // resolver gets its own wrappers.
                    return hub3 => Config(call(hub3), typeID);
                },
            });
        }


        private static INodeResolver Config(INodeResolver r, int typeID)
        {
            // A type ID found in both switches, such as 15, gets both wrappers; 100 only gets the
            // OutList wrapper, and 40 or 41 only the InList one.
            switch (typeID)
            {
                case 15:
                case 16:
                case 17:
                case 19:
                case 22:
                case 34:
                case 42:
                case 45:
                case 46:
                case 49:
                case 54:
                case 64:
                case 71:
                case 82:
                case 83:
                case 100:
                case 240:
                    r.Services.Wrap<OutList>(0,(o, next) =>
                    {
                        var ret = (OutList)next(o);
                        return OutList(ret);
                    });
                    break;
            }

            switch (typeID)
            {
                case 15:
                case 16:
                case 17:
                case 19:
                case 22:
                case 34:
                case 40:
                case 41:
                case 42:
                case 49:
                case 54:
                case 64:
                case 71:
                case 82:
                case 83:
                case 240:
                    r.Services.Wrap<InList>(0,(o, next) =>
                    {
                        var prev=(InList)next(o);
                        return InList(prev);
                    });
                    break;
                case 45:
                case 46:
                    r.Services.Wrap<InList>(0,(o, next) =>
                    {
                        // next is never invoked, so the earlier InList is bypassed and these types
                        // report only what InListWithFile yields.
                        return InListWithFile();
                    });
                    break;
            }
            return r;
        }
        static InList InListWithFile()
        {
            return new InList(( db,nodeID) =>
            {
                // Keeps the node's ordered inputs whose resource is Type 3, collects their Type 4
                // parents through two helpers, and concatenates both results; Concat does not
                // remove duplicates.
                var nodein = NodeInOrdered(db, nodeID).Where(o=>o.Resource.Type==3);
                var file = ParentsByType(nodein, 4);
                var files = ParentIDByType(nodein, 4);
                return (file).Concat(files);
            });
        }
        static InList InList(InList next)
        {
            return new InList(( db,nodeID) =>
            {
                // Selects this node's input links whose resource is Type 4, and appends those
                // resources' Type 3 children after the wrapped InList's result.
                var old= db.Context.NodeResIns.Where(o => o.NodeID == nodeID ).Where(o => o.Resource.Type==4);
                var t= ChildrenByType(old, 3);
                return next(db, nodeID).Concat(t);

            });
        }

        static OutList OutList(OutList  next)
        {
            return new OutList ((db,nodeID) =>
            {
                // Selects the Type 4 resources owned by this node, and appends their Type 3
                // children after the wrapped OutList's result.
                var old = from r in db.Context.Resources where r.NodeID == nodeID select r;
                old = old.Where(o => o.Type == 4);
                var t = ChildrenByType(old, 3);
                return next(db, nodeID).Concat(t);
            });
        }
    }
}
