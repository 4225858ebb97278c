/*
 * Converts node elements with the base converter. Alongside, it collects each node's ResIn/ResRef
 * entries as NodeResInBK rows, mapping old resource IDs to new ones through ResMap46. The rows are
 * queued as one RestoreNodeResInAction in the context's action list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Backup.Restore46
{
    public class Convert46NodeResIn : Convert46<NodeBK>
    {
        public IKeyedFactory<Type, object> Context { get; set; }

        public override IEnumerable<NodeBK> Convert(IEnumerable<XElement> list)
        {
            var nodes = base.Convert(list);

            var map = Context.Find<ResMap46>();

            var nodeResIns = list.SelectMany(e =>
                {
                    var id = (int)e.Attribute("NodeID");
                    // inx is created per element, so Inx restarts at 0 for each node: a node with
                    // three ResRefs gives 0, 1, 2.
                    int inx = 0;

                    return from o in e.Element("ResIn").Descendants("ResRef")
                           select (string)o.Attribute("ResID") into rid
                           select new NodeResInBK
                           {
                               Inx = inx++,
                               NodeID = id,
                               ResID = map.AddMap(rid),
                           };
                });

            var restoreActions = Context.Find<List<IRestoreAction>>();
            // ToList runs the deferred query here, so ResMap46 hands out new IDs for the resource
            // references at this point.
            restoreActions.Add(new RestoreNodeResInAction
            {
                List = nodeResIns.ToList()
            });

            return nodes;
        }

    }
}
