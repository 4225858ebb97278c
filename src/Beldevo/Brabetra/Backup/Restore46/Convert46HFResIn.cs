/*
 * Turns backed-up workflow node XML from the older format into restore data for hot-folder nodes.
 * Convert46HFResIn returns the chained base conversion unchanged. As a side effect, it queues one
 * RestoreNodeResInAction per element whose Type is "HotFolder", listing that node's Resource
 * entries with mapped IDs. Convert46NodeHF adds itself to the restore handler chain. During Init
 * it wraps the AdjustNode delegate, so each hot-folder node gets a NodeHFDetail built from its
 * Filters, Pathes and SubDir attributes and serialized into Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Brabetra.DB;
using System.Xml.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.DataContractExtension;
using Beldevo.Brabetra.Backup.Template;

namespace Beldevo.Brabetra.Backup.Restore46
{
    /// <summary>
    /// 用于转换工作流
    /// </summary>
    class Convert46HFResIn : Convert46<NodeBK>
    {
        /// <summary>
        /// Shared lookup for ResMap46 and the restore-action list; it must be set before Convert
        /// runs, since Convert dereferences it.
        /// </summary>
        public IKeyedFactory<Type, object> Context { get; set; }

        public override IEnumerable<NodeBK> Convert(
            IEnumerable<XElement> list)
        {
            var ret = base.Convert(list);
            var map = Context.Find<ResMap46>();
            var restore = Context.Find<List<IRestoreAction>>();
            // Elements with no Type attribute cast to null and are skipped.
            foreach (var e in list.Where(o => (string)o.Attribute("Type") == "HotFolder"))
            {
                var nodeID = (int)e.Attribute("NodeID");
                // Descendants finds Resource elements at any depth under ResOut, and inx is their
                // zero-based order, so the third Resource gets Inx 2.
                var Res = e.Element("ResOut").Descendants("Resource")
                    .Select((o, inx) =>
                    {
                        string value = (string)o.Attribute("ResID");
                        return new NodeResInBK
                        {
                            Inx = inx,
                            NodeID = nodeID,
                            ResID = map.AddMap(value) 
                        };
                    }); 

                // ToList runs the lazy Select here, so the map.AddMap calls happen now; a hot
                // folder with no resources still queues an action with an empty list.
                restore.Add(new RestoreNodeResInAction
                {
                    List = Res.ToList()
                }); 
            }

            return ret;
        }
    }


    [ElecrocExtension]
    class Convert46NodeHF : Restore46Handler
    {
        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The new handler takes whatever the wrapped factory produces as its Next, so handlers
            // form a chain.
            hub.Wrap<IRestore46Handler>(0,
                (o, call) => new Convert46NodeHF
                {
                    Next = (IRestore46Handler)call(o)
                });
        }

        public override void Init(IKeyedFactory<Type, object> ctx)
        {
            // The previously registered adjuster is obtained first and passed into Adjust, so its
            // changes are applied before the hot-folder logic.
            ctx.Wrap<AdjustNode>(0, (o, next) =>
            {
                AdjustNode @base;
                @base = (AdjustNode)next(o);
                return Adjust(@base);
            });
            base.Init(ctx);
        }

        AdjustNode Adjust(AdjustNode next)
        {
            return (node, e) =>
            {
                // The earlier adjuster runs first, and the hot-folder check looks at the node it
                // returns.
                node = next(node, e);
                if (node.NodeType == NodeTypeID.HotFolder)
                {
                    var r = new NodeHFDetail();
                    var filters = (string)e.Attribute("Filters"); //原始数据取出来的数据
                    var paths = (string)e.Attribute("Pathes");
                    var subDir = (string)e.Attribute("SubDir");
                    // The comparison ignores case, so "Yes" or "YES" count as true; a missing
                    // attribute gives null, which does not compare equal, so IncludeSubDir is
                    // false.
                    r.IncludeSubDir = string.Compare(subDir, "yes", true) == 0;
                    // A missing or empty Pathes attribute gives a single empty-string path rather
                    // than an empty array.
                    if (string.IsNullOrEmpty(paths))
                        r.Paths = new string[] { string.Empty };
                    else
                        r.Paths = paths.Split('|');
                    // Filters are '|'-separated and each gets a leading dot if it lacks one, so
                    // "pdf|.tif" becomes ".pdf" and ".tif"; a missing attribute gives just ".".
                    if (string.IsNullOrEmpty(filters))
                        r.Filters = new string[] { "." };
                    else
                        r.Filters = filters.Split('|').Select(s =>
                        {
                            if (s.StartsWith("."))
                                return s;
                            return "." + s;
                        }).ToArray();
                    r.Priority = 50;
                    // The detail object is stored as XML in the node's Tag.
                    node.Tag = new XDocument().WriteToXML(r);
                }
                return node;
            };
        }
    }

}
