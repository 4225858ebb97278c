using System.Xml;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 参数 XML 的合并
    /// </summary>
    public static class XMLDiff
    {
        /// <summary>
        /// 把 oldXml(JTP 的参数)中有而 newXml(节点的参数)中没有的属性与元素补进 newXml, 存为 pathName
        /// </summary>
        public static void Merge(XmlDocument oldXml, XmlDocument newXml, string pathName)
        {
            if (oldXml.DocumentElement != null && newXml.DocumentElement != null)
            {
                Merge(oldXml.DocumentElement, newXml.DocumentElement);
            }
            newXml.Save(pathName);
        }

        private static void Merge(XmlElement from, XmlElement to)
        {
            foreach (XmlAttribute attr in from.Attributes)
            {
                if (!to.HasAttribute(attr.Name))
                {
                    to.SetAttribute(attr.Name, attr.Value);
                }
            }
            foreach (XmlNode node in from.ChildNodes)
            {
                var child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }
                var match = to[child.Name];
                if (match == null)
                {
                    to.AppendChild(to.OwnerDocument.ImportNode(child, true));
                }
                else
                {
                    Merge(child, match);
                }
            }
        }
    }
}
