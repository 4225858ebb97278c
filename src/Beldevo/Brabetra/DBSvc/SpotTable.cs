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

        private static float Value(XmlElement e, string name, float defval)
        {
            string val = e.GetAttribute(name);
            return val.Length == 0 ? defval : XmlConvert.ToSingle(val);
        }
    }
}
