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
            var l = base.Convert(list);

            var map = Context.Find<ResMap46>();

            var aa = list.SelectMany(e =>
                {
                    var id = (int)e.Attribute("NodeID");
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

            var list2 = Context.Find<List<IRestoreAction>>();
            list2.Add(new RestoreNodeResInAction
            {
                List = aa.ToList()
            });

            return l;
        }

    }
}
