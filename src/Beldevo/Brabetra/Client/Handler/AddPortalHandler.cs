/*
 * Serves portal-node requests. Lookup, add, connect and delete call operations found on the
 * AtomicDB hub from ExtPoint.Services, passing ids taken from the message. Reading the connected
 * portal and listing portals instead load nodes through a DBContext and read each node's RealNode
 * through IPortalNode. When deleting, a portal id of 0 from the PortalNode operation is treated as
 * no portal.
 */
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(AddPortal))]
    class AddPortalHandler : RequestHandler<AddPortal, RetInt>
    {
        public override RetInt Process(AddPortal msg)
        {
            var hub = AtomicOPExtension.Atomic<AtomicDB>(ExtPoint.Services);
            // With Lookup set, PortalNode is only asked for the existing portal of NodeID;
            // otherwise AddPortal is called. In both cases the operation's int is returned
            // unchanged.
            if (msg.Lookup)
            {
                var op = hub.Find<AtomicNode.PortalNode>();
                return new RetInt() { Value = op(msg.NodeID) };
            }
            else
            {
                var op = hub.Find<AtomicNode.AddPortal>();
                return new RetInt() { Value = op(msg.NodeID) };
            }

        }
    }

    [RequestType(typeof(DelPortal))]
    class DelPortalHandler : RequestHandlerNR<DelPortal>
    {
        public override void Process(DelPortal msg)
        {
            var hub = AtomicOPExtension.Atomic<AtomicDB>(ExtPoint.Services);
            var opPortal = hub.Find<AtomicNode.PortalNode>();

            int portalID = opPortal(msg.NodeID);
            // A result of 0 from PortalNode means NodeID has no portal, so nothing is deleted.
            if (portalID == 0) return;

            var opDel = hub.Find<AtomicNode.Delete>();
            opDel(portalID);
        }
    }

    [RequestType(typeof(GetConnectPortalID))]
    class GetConnectPortalHandler : RequestHandler<GetConnectPortalID, RetInt>
    {
        public override RetInt Process(GetConnectPortalID msg)
        {
            using (DBContext db = DBContext.Default())
            {
                // The cast throws InvalidCastException if the loaded node is not an IPortalNode.
                var connNode = (IPortalNode)db.LoadNode(msg.ConnectNodeID);
                var portal = connNode.RealNode;

                return new RetInt { Value = portal.ID };
            }
        }
    }

    [RequestType(typeof(ListPortal))]
    class ListPortalHandler : RequestHandler<ListPortal, RetListPortal>
    {
        public override RetListPortal Process(ListPortal msg)
        {
            var hub = AtomicOPExtension.Atomic<AtomicDB>(ExtPoint.Services);
            var op = hub.Find<BatchNode.Portal>();
            using (DBContext db = DBContext.Default())
            {
                // ToList runs the batch query, and the ToArray calls below read RealNode while db
                // is still open. The two returned arrays are parallel, so Portal[i] pairs with
                // RealNode[i].
                List<INode> list = op(db).ToList();
                var reals = list.Cast<IPortalNode>().Select(o => o.RealNode.ID);
                return new RetListPortal
                {
                    Portal = list.Select(o => o.ID).ToArray(),
                    RealNode = reals.ToArray()
                };
            }
        }
    }

    [RequestType(typeof(ConnectPortal))]
    class ConnectPortalHandler : RequestHandler<ConnectPortal, RetInt>
    {
        public override RetInt Process(ConnectPortal msg)
        {
            var hub = AtomicOPExtension.Atomic<AtomicDB>(ExtPoint.Services);
            var op = hub.Find<AtomicNode.ConnectPortal>();
            int cn = op(msg.PortalID, msg.JobID);
            return new RetInt { Value = cn };
        }
    }

}
