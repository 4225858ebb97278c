/*
 * Queues the parent-child links between workflow nodes for restore. Convert returns the base
 * conversion unchanged. It adds one RestoreNodeChainAction built from each element's NodeID and
 * Parent attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System.Xml.Linq;
using Beldevo.Brabetra.DataContractExtension;
using Beldevo.Brabetra.Backup.Template;
using Beldevo.Brabetra.Process;

namespace Beldevo.Brabetra.Backup.Restore46
{
    public class Convert46NodeChain : Convert46<NodeBK>
    {
        public IKeyedFactory<Type, object> Context { get; set; }

        public override IEnumerable<NodeBK> Convert(IEnumerable<XElement> list)
        {
            var ret = base.Convert(list);
            var restore = Context.Find<List<IRestoreAction>>();
            var set = from o in list
                              select new NodeChainBK
                              {
                                  // Both attributes are cast to int, so each element needs NodeID
                                  // and Parent.
                                  Child = (int)o.Attribute("NodeID"),
                                  Parent = (int)o.Attribute("Parent") 
                              };
            restore.Add(new RestoreNodeChainAction
            {
                List = set.Where(o => o.Parent >= 0).ToList()
            });

            return ret; 
        }
    }
}
