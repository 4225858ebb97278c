/*
 * Derives preflight report resources from backed-up resource XML. After the base conversion, each
 * element with a PreflyReport attribute yields a Report ResourceBK and a DependBK linking the
 * source resource to it. The report's name is the part of ResID after the first colon, placed
 * under a fixed prefix, with the last "_Preflight_" replaced by "_Report_". ResMap46 assigns IDs
 * and records converted ones, so the same report is produced once. New resources and dependencies
 * are queued as restore actions, and the base result is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System.Xml.Linq;

namespace Beldevo.Brabetra.Backup.Restore46
{
    class Convert46Prefly : Convert46<ResourceBK>
    {
        public IKeyedFactory<Type, object> Context { get; set; }

        public override IEnumerable<ResourceBK> Convert(
            IEnumerable<XElement> list)
        {
            var ret = base.Convert(list).ToList();
            // When the base conversion yields nothing, no reports are derived and the map is not
            // touched.
            if (ret.Count == 0)
                return ret;
            var map = Context.Find<ResMap46>();
            var depends = new List<DependBK>();
            var xrs = list.Select(o =>
            {
                var att = o.Attribute("PreflyReport");
                if (att == null)
                    return null;
                int status = (int)att;
                string path = (string)o.Attribute("ResID");
                // For ResID "12:a_Preflight_b.pdf", id is "12" and name is "a_Preflight_b.pdf";
                // the new name is the prefix plus "a_Report_b.pdf".
                int ix = path.IndexOf(':');
                string id = path.Substring(0, ix);
                string name = path.Substring(id.Length + 1);
                string newName = @"\\Elecroc\00000001\" + name;
                // LastIndexOf means only the final "_Preflight_" is replaced.
                int ix2 = newName.LastIndexOf("_Preflight_");
                int end = ix2 + "_Preflight_".Length;
                newName = newName.Substring(0, ix2) +
                    "_Report_" + newName.Substring(end);
                var xr = new ResourceBK
                {
                    ID = map.AddMap(newName),
                    Name = newName,
                    JobID = 1,
                    Status = status,
                    LastUpdate = DateTime.Now.ToBinary(),
                    Type = (int)ResourceTypeID.Report
                };
                // A report whose ID was already converted yields null, which the Where below
                // drops.
                if (map.IsConverted(xr.ID))
                    return null;
                map.AddConverted(xr.ID);
                depends.Add(new DependBK
                {
                    Src = map.AddMap(path),
                    Dst = xr.ID,
                    SrcStamp = DateTime.Parse((string)o.Attribute("LastUpdate")).ToBinary()
                });
                return xr;
            }).Where(o=>o!=null).ToList();
            // Each report and its dependency are added together, so xrs and depends have equal
            // counts.
            if (depends.Count > 0)
            {
                var restore = Context.Find<List<IRestoreAction>>();
                restore.Add(new RestoreResourceAction()
                {
                    List = xrs
                });
                restore.Add(new RestoreDependAction()
                {
                    List = depends
                });
            }
            return ret;
        }

    }
}
