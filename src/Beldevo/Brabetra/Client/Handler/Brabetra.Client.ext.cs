/*
 * Handles four client requests on a node loaded by ID: renaming it, assigning it a cached JTP
 * class, and writing or reading one named entry in its property bag. The three writers make their
 * changes inside DBExtension.AutoSubmit under a repeatable-read or snapshot transaction. The
 * reader opens a default context and only reads.
 */
using System;
using Brabetra.Cache;
using System.Net.Sockets;

using PdfFile = Beldevo.Brabetra.Stock.PDFFile;
using System.Security.Cryptography;
using System.Diagnostics;
using System.ServiceModel;
using System.Security.Principal;
using Beldevo.Workflow;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Client;
using Brabetra.PageSubstitute;
using Beldevo.Collections;
using Beldevo;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(RenameNode))]
    class RenameNodeHandler : RequestHandlerNR<RenameNode>
    {
        public override void Process(RenameNode msg)
        {
            DBExtension.AutoSubmit(DBTrans.RepeatableRead(), msg, (db, arg) =>
            {
                var n = db.LoadNode(arg.NodeID);
                n.Alias = arg.Alias;
                // Process returns nothing, so this handler never uses the lambda's result.
                return 0;
            });
        }
    }

    [RequestType(typeof(SetNodeJTP))]
    class SetNodeJTPHandler : RequestHandlerNR<SetNodeJTP>
    {
        public override void Process(SetNodeJTP msg)
        {
            var jtp = ExtPoint.Services.Find<IIntKeyCache<JTPClass>>().Get(msg.JTPID);
            DBExtension.AutoSubmit(DBTrans.Snapshot(), msg, (db, arg) =>
            {
                var n = (IJTPNode)db.LoadNode(arg.NodeID);
                // The node type must equal the class's JTPType. A mismatch throws before JtpID is
                // written.
                if (n.NodeType != jtp.JTPType) throw new InvalidOperationException();
                n.DBRow.JtpID = jtp.JTPID;
                // Builds an entity set wired to the class row's attach and detach callbacks, then
                // loads it. The refresh after it overwrites current values with database values.
                var row = new System.Data.Linq.EntitySet<DB.Node>(jtp.DBRow.attach_Nodes, jtp.DBRow.detach_Nodes);
                row.Load();
                db.Context.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, row);

                return 0;
            });
        }
    }

    //具体属性选项
    [RequestType(typeof(SetNodeProp))]
    class SetNodePropHandler : RequestHandlerNR<SetNodeProp>
    {
        public override void Process(SetNodeProp msg)
        {
            DBExtension.AutoSubmit(DBTrans.Snapshot(), db =>
            {
                var n = db.LoadNode(msg.NodeID);
                // The property is set on the info returned by CopyInfo, and SetInfo then writes it
                // back to the node.
                var i = n.CopyInfo();
                var bag = (INodePropBag)i;
                bag.PropBag[msg.Name] = msg.Value;
                n.SetInfo(i);
            });
        }
    }

    [RequestType(typeof(GetNodeProp))]
    class GetNodePropHandler : RequestHandler<GetNodeProp, RetString>
    {
        public override RetString Process(GetNodeProp msg)
        {
            using (var db = DBContext.Default())
            {
                var n = db.LoadNode(msg.NodeID);
                var i = (INodePropBag)n.CopyInfo();
                // Null info gives an empty string. A missing key leaves x null, so Value is then
                // null rather than empty.
                if (i == null) return new RetString { Value = string.Empty };
                string x;
                i.PropBag.TryGetValue(msg.Name, out x);
                return new RetString { Value = x };
            }
        }
    }
}
