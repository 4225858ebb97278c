/*
 * Converts exported XML elements into resource backup records. When the first element is a ResRef,
 * each ResID is split at its first colon into a prefix and a path. An empty path yields a page
 * resource and is recorded in the shared ResMap46. A "Pdl" prefix yields a Pdl resource. Any other
 * input goes to the base conversion.
 */
namespace Beldevo.Brabetra.Backup.Restore46
{
    using Beldevo.Collections;
    using Beldevo.Brabetra.DB;
    using Beldevo.Brabetra.Stock;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    public class Convert46ResIn : Convert46<ResourceBK>
    {
        public IKeyedFactory<Type, object> Context { get; set; }

        public override IEnumerable<ResourceBK> Convert(IEnumerable<XElement> list)
        {
            // The map is looked up once, now, but the query below is deferred, so IsConverted and
            // AddMap run only as the caller enumerates the result.
            ResMap46 map = Context.Find<ResMap46>();

            //如果是 1.8 版数据则返回
            var first = list.FirstOrDefault();
            // Only the first element is checked: an empty list, or one whose first element is not
            // ResRef, goes wholly to the base conversion.
            if (first == null || first.Name != "ResRef")
                return base.Convert(list);

            // Example: "Pdl:dir/a.pdl" gives p = "Pdl" and path = "dir/a.pdl", while "X:" gives p
            // = "X" and an empty path.
            return from e in list
                   let rs = (string)e.Attribute("ResID")
                   let iColon = rs.IndexOf(':')
                   let p = rs.Substring(0, iColon)
                   let path = rs.Substring(p.Length + 1)
                   let res = ((Func<ResourceBK>)(() =>
                   {
                       // IDs already in the map become null and are dropped by the where clause
                       // below.
                       if (map.IsConverted(rs))
                           return null;

                       // The ID is added to the map so that a repeat of the same ResID is skipped.
                       // The page name is built from an empty string and 1.
                       if (path.Length == 0)
                       { 
                           //设计控件数据
                           map.AddMap(rs);
                           return new ResourceBK()
                           {
                               DisplayInfo = String.Empty,
                               LastUpdate = DateTime.MinValue.ToBinary(),
                               Name = PageFile.BuildName(String.Empty, 1),
                               Type = (int)ResourceType.Page,
                           };
                       } 
                       else if (p == "Pdl")
                       {
                           // For "Pdl:dir/a.pdl", DisplayInfo is "a" and Name is "dir/a.pdl".
                           return new ResourceBK()
                           {
                               DisplayInfo = Path.GetFileNameWithoutExtension(path),
                               LastUpdate = DateTime.MinValue.ToBinary(),
                               Name = path,
                               Type = (int)ResourceType.Pdl,
                           };
                       }

                       // Any other prefix with a non-empty path throws, and it does so during
                       // enumeration, not when Convert returns.
                       throw new NotSupportedException("unrecognized ResRef");
                   }))()
                   where res != null
                   select res;
        }
    }
}
