using System;
using System.Xml;

namespace Beldevo.Brabetra.DBSvc
{
    /// <summary>
    /// 全局专色表：服务器共享上的 Resources\Spots\Default.spt（&lt;Spot Name C M Y K Angle Output/&gt;）
    /// </summary>
    public static class SpotTable
    {
        public const string DefaultTable = "Default";

        public static string TablePath(string name)
        {
            return string.Format(@"{0}\Resources\Spots\{1}.spt", SolvoVio.Instance.ServerRoot, name);
        }

        /// <summary>
        /// 全局专色表中给定名字的专色
        /// </summary>
        public static SpotListImp Select(string[] spots)
        {
            var list = new SpotListImp();
            var doc = new XmlDocFile();
            doc.Load(TablePath(DefaultTable));
            foreach (XmlElement e in doc.DocumentElement.SelectNodes(".//Spot"))
            {
                string name = e.GetAttribute("Name");
                if (Array.IndexOf(spots, name) < 0)
                    continue;
                list.AddSpot(new SpotRec
                {
                    name = name,
                    c = Value(e, "C", 0f),
                    m = Value(e, "M", 0f),
                    y = Value(e, "Y", 0f),
                    k = Value(e, "K", 0f),
                    angle = Value(e, "Angle", 75.0f),
                    output = e.GetAttribute("Output") != "false",
                });
            }
            return list;
        }

        /// <summary>
        /// 把专色写入专色表 name(没有则新建): 同名的专色改为新值, 其余添加
        /// </summary>
        public static void UpdateCustomSpot(string name, SpotRec[] spots)
        {
            string path = TablePath(name);
            var doc = new XmlDocFile();
            if (System.IO.File.Exists(path))
            {
                doc.Load(path);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("Spots"));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            foreach (var spot in spots)
            {
                XmlElement e = null;
                foreach (XmlElement o in doc.DocumentElement.SelectNodes(".//Spot"))
                {
                    if (o.GetAttribute("Name") == spot.name)
                    {
                        e = o;
                        break;
                    }
                }
                if (e == null)
                {
                    e = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("Spot"));
                    e.SetAttribute("Name", spot.name);
                }
                e.SetAttribute("C", XmlConvert.ToString(spot.c));
                e.SetAttribute("M", XmlConvert.ToString(spot.m));
                e.SetAttribute("Y", XmlConvert.ToString(spot.y));
                e.SetAttribute("K", XmlConvert.ToString(spot.k));
                e.SetAttribute("Angle", XmlConvert.ToString(spot.angle));
                e.SetAttribute("Output", spot.output ? "true" : "false");
            }
            doc.Save(path);
        }

        private static float Value(XmlElement e, string name, float defval)
        {
            string val = e.GetAttribute(name);
            return val.Length == 0 ? defval : XmlConvert.ToSingle(val);
        }
    }
}
