/*
 * Writes objects to XML: SaveProp appends a text-only child element, and Save tags a node with the
 * object's full type name before letting the object add its own children.
 */
using System.Xml;

namespace Persist {
	public interface IXmlPersist {
		/// <summary>
		/// 保存当前类的数据到指定的XML节点树中。
		/// </summary>
		/// <param name="node">要添加子节点的XML节点。</param>
		void SaveXml(XmlElement node);
	}

	public sealed class XmlLoader {
		public static XmlElement SaveProp(XmlElement node, string name, string val) {
			XmlElement elem=node.OwnerDocument.CreateElement(name);
			XmlText text=node.OwnerDocument.CreateTextNode(val);
			elem.AppendChild(text);
			elem=(XmlElement)node.AppendChild(elem);
			return elem;
		}

		public static void Save(XmlElement node, IXmlPersist obj) {
			string type=obj.GetType().FullName;
			node.SetAttribute("Name", type);
			obj.SaveXml(node);
		}
	}
}
