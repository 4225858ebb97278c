/*
 * Removes nodes whose Type is "OutputHotFolder" from the backup XML via RestoreXML.RemoveNode and
 * passes all other elements to the base converter. The filter is lazy, so removal happens as the
 * base converter enumerates the sequence.
 */
using Beldevo.Brabetra.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Brabetra.Stock;
using System.Xml.Linq;
using Beldevo.Brabetra.DataContractExtension;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;
using Beldevo.Brabetra.Backup.Template;

namespace Beldevo.Brabetra.Backup.Restore46
{
    class FilterNode : Convert46<NodeBK>
    {
        public IKeyedFactory<Type, object> Context { get; set; }

        public override IEnumerable<NodeBK> Convert(
            IEnumerable<XElement> list)
        {
            return base.Convert(list.Where(e =>
            {
                var id = (int)e.Attribute("NodeID");
                var type = (string)e.Attribute("Type");
                if (type == "OutputHotFolder")
                {
                    RestoreXML.RemoveNode(e);
                    return false;
                }
                return true;
            })
               );
        }
    }
}
