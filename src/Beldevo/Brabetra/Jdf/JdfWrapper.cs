using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    /// <summary>
    /// 一种 JTP 的参数 JDF: 最小 JDF 的创建, INI 参数与 JDF 的互写, 提交时写入输入资源;
    /// 按 JTP 类型登记在 IKeyedPackager&lt;int, JdfWrapper&gt; (JDFWrapperFinder)
    /// </summary>
    public abstract class JdfWrapper
    {
        /// <summary>以名称登记的 JTP 类型 (JTPClass 的常量)</summary>
        public enum APP_NAME
        {
            PDFDecryptJdf = 49,
            PDFColor = 54,
            OcePdfPrintJdf = 167,
            OceTifPrintJdf = 171,
            OceXmlPrintJdf = 172,
        }

        /// <summary>创建最小 JDF 文档</summary>
        public abstract XmlElement CreateMinimal();

        /// <summary>为提交流程配置 JDF: 写入输入资源</summary>
        public abstract void PrepareCommit(XmlElement root, IEnumerable<IResource> res);

        /// <summary>将 INI 参数回写到 JDF</summary>
        public abstract void WriteJdf(string param, XmlElement root);

        /// <summary>由 JDF 读出 INI 参数</summary>
        public abstract string ReadJdf(XmlElement root);

        /// <summary>解析 JDF 中指向作业目录的外部链接</summary>
        public abstract void ResolveExtLink(XmlElement root, string JobPath);

        protected virtual void WriteOtherParam(Util.INIFileAccessor iniFile, XmlElement resPool)
        {
        }

        protected virtual void ReadOtherParam(XmlNode resPool, TextWriter writer)
        {
        }

        /// <summary>最小 JDF: 作业 JDF 的根, 只有资源池</summary>
        public static XmlElement LoadJDFMinimal()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<JDF ID=\"\" Status=\"waiting\"><ResourcePool /></JDF>");
            return doc.DocumentElement;
        }

        /// <summary>parent 下名为 name 的子节点, 没有时创建</summary>
        protected XmlElement GetChildNode(XmlElement parent, string name)
        {
            var node = (XmlElement)parent.SelectSingleNode(name);
            if (node == null)
                node = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
            return node;
        }

        /// <summary>资源池中当前(最后)的 name 参数节点, 没有时创建</summary>
        protected XmlElement GetCurrentChildNode(XmlElement root, string name)
        {
            XmlElement pool = GetChildNode(root, "ResourcePool");
            XmlNodeList list = pool.SelectNodes(name);
            if (list.Count == 0)
                return (XmlElement)pool.AppendChild(root.OwnerDocument.CreateElement(name));
            return (XmlElement)list[list.Count - 1];
        }

        /// <summary>INI 节的键值写为节点的属性</summary>
        protected static void SaveAttributes(XmlElement node, Hashtable table)
        {
            if (node == null || table == null)
                return;
            foreach (DictionaryEntry e in table)
                node.SetAttribute((string)e.Key, Convert.ToString(e.Value));
        }

        /// <summary>节点的属性写为 INI 的键值行</summary>
        protected static void WriteAttributes(TextWriter writer, XmlElement node)
        {
            if (node == null)
                return;
            foreach (XmlAttribute att in node.Attributes)
                writer.WriteLine(att.LocalName + "=" + att.Value);
        }

        /// <summary>节点集合写为 INI 的键值行: 个数, 及各节点以 '/' 连接的属性值</summary>
        protected static void WriteNodeList(TextWriter writer, XmlNodeList nodeList)
        {
            writer.WriteLine("Number=" + nodeList.Count);
            for (int i = 0; i < nodeList.Count; i++)
            {
                var node = (XmlElement)nodeList[i];
                var values = new List<string>();
                foreach (XmlAttribute att in node.Attributes)
                    values.Add(att.Value);
                writer.WriteLine(node.LocalName + i + "=" + string.Join("/", values.ToArray()));
            }
        }
    }
}
