using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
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

        /// <summary>分批输出的页面范围: 提交前设定, 写入 Inx 资源的 JDF</summary>
        public static string PageRange { get; set; }

        /// <summary>分批输出时每批的页数</summary>
        public static int PageSplit { get; set; }

        /// <summary>导出画报的页码</summary>
        public static string ExportInx { get; set; }

        /// <summary>创建最小 JDF 文档</summary>
        public abstract XmlElement CreateMinimal();

        /// <summary>为提交流程配置 JDF: 写入输入资源</summary>
        public abstract void PrepareCommit(XmlElement root, IEnumerable<IResource> res);

        /// <summary>将 INI 参数回写到 JDF</summary>
        public abstract void WriteJdf(string param, XmlElement root);

        /// <summary>由 JDF 读出 INI 参数</summary>
        public abstract string ReadJdf(XmlElement root);

        /// <summary>JTP 参数文件所在的位置(JTPs.XMLLoc)</summary>
        public string XMLLoc { get; set; }

        /// <summary>把 JDF 的参数以 INI 文本写入流 s</summary>
        public void ReadJdf(Stream s, XmlElement root)
        {
            using (var writer = new StreamWriter(s, new UTF8Encoding(false), 1024, true))
            {
                writer.Write(ReadJdf(root));
            }
        }

        /// <summary>把流 s 中 INI 文本的参数写入 JDF</summary>
        public void WriteJdf(Stream s, XmlElement root)
        {
            using (var reader = new StreamReader(s, Encoding.UTF8, true, 1024, true))
            {
                WriteJdf(reader.ReadToEnd(), root);
            }
        }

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

        /// <summary>在 parent 下新建一个名为 name 的子节点</summary>
        protected XmlElement CreateChildNode(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        /// <summary>INI 节的键值写为节点的属性</summary>
        protected void SaveAttributes(XmlElement node, Hashtable table)
        {
            if (node == null || table == null)
                return;
            foreach (DictionaryEntry e in table)
                node.SetAttribute((string)e.Key, Convert.ToString(e.Value));
        }

        /// <summary>写一行 INI</summary>
        protected void WriteLine(TextWriter writer, string line)
        {
            writer.WriteLine(line);
        }

        /// <summary>节点的属性写为 INI 的键值行</summary>
        protected void WriteAttributes(TextWriter writer, XmlElement node)
        {
            if (node == null)
                return;
            foreach (XmlAttribute att in node.Attributes)
                writer.WriteLine(att.LocalName + "=" + att.Value);
        }

        /// <summary>节点的属性写为 INI 的一节: "[sectionName]" 及键值行</summary>
        protected void WriteAttributes(TextWriter writer, XmlElement node, string sectionName)
        {
            writer.WriteLine("[" + sectionName + "]");
            WriteAttributes(writer, node);
        }

        /// <summary>节点集合写为 INI 的键值行: 个数, 及各节点以 '/' 连接的属性值</summary>
        protected void WriteNodeList(TextWriter writer, XmlNodeList nodeList)
        {
            writer.WriteLine("Number=" + nodeList.Count);
            for (int i = 0; i < nodeList.Count; i++)
            {
                var node = (XmlElement)nodeList[i];
                writer.WriteLine(node.LocalName + i + "=" + GetAttrString(node, '/'));
            }
        }

        /// <summary>节点的各属性值, 依次以 delimiter 连接</summary>
        protected string GetAttrString(XmlElement node, string delimiter)
        {
            var values = new List<string>();
            foreach (XmlAttribute att in node.Attributes)
                values.Add(att.Value);
            return string.Join(delimiter, values.ToArray());
        }

        /// <summary>节点的各属性值, 依次以 delimiter 连接</summary>
        protected string GetAttrString(XmlElement node, char delimiter)
        {
            return GetAttrString(node, delimiter.ToString());
        }

        /// <summary>
        /// 要 JTP 回应其可选值的参数名, 写为 INI 的一节 [ResponseParamList]: 个数及各参数名
        /// </summary>
        protected void responseParamList(TextWriter writer, IEnumerable names)
        {
            var list = new List<string>();
            foreach (object name in names)
                list.Add(Convert.ToString(name));
            writer.WriteLine("[ResponseParamList]");
            writer.WriteLine("Number=" + list.Count);
            for (int i = 0; i < list.Count; i++)
                writer.WriteLine("Param" + i + "=" + list[i]);
        }

        #region 页标
        /// <summary>
        /// 标准页标: INI 中以 ',' 分隔的各项依次存为 FZ_Mark 的属性 FZ_StdMark0, FZ_StdMark1...
        /// (读回时以 GetAttrString(node, ',') 连接)
        /// </summary>
        protected void SaveStdMark(XmlElement node, string mark)
        {
            SaveMark(node, "FZ_StdMark", mark);
        }

        /// <summary>
        /// 自定义页标: INI 中以 ',' 分隔的各项依次存为 FZ_Mark 的属性 FZ_CustomMark0, FZ_CustomMark1...
        /// </summary>
        protected void SaveCustomMark(XmlElement node, string mark)
        {
            SaveMark(node, "FZ_CustomMark", mark);
        }

        private static void SaveMark(XmlElement node, string prefix, string mark)
        {
            if (mark == null)
                return;
            string[] items = mark.Split(',');
            for (int i = 0; i < items.Length; i++)
                node.SetAttribute(prefix + i, items[i]);
        }
        #endregion

        #region 曲线
        /// <summary>
        /// INI 的一节存入曲线集节点: 各分色曲线 "{曲线名}{i}=分色/曲线" 存为子节点(曲线名按曲线集的种类),
        /// 其余键值存为曲线集的属性; Parent 种类的曲线集没有子曲线, 全部存为属性
        /// </summary>
        protected void SaveCurveNode(XmlElement curveSet, Hashtable table, CurveType type)
        {
            string curveName = CurveNodeName(type);
            var curveKeys = new List<string>();
            if (curveName != null)
            {
                for (int i = 0; table.ContainsKey(curveName + i); i++)
                {
                    string key = curveName + i;
                    curveKeys.Add(key);
                    string value = Convert.ToString(table[key]);
                    int split = value.IndexOf('/');
                    XmlElement curve = CreateChildNode(curveSet, curveName);
                    curve.SetAttribute("Separation", split < 0 ? value : value.Substring(0, split));
                    curve.SetAttribute("Curve", split < 0 ? string.Empty : value.Substring(split + 1));
                }
            }
            foreach (DictionaryEntry e in table)
            {
                if (!curveKeys.Contains((string)e.Key))
                    curveSet.SetAttribute((string)e.Key, Convert.ToString(e.Value));
            }
        }

        /// <summary>曲线集的各分色曲线写为 INI 的键值行: "{曲线名}{i}=分色/曲线"</summary>
        protected void WriteCurveNode(XmlElement curveSet, TextWriter writer)
        {
            if (curveSet == null)
                return;
            var count = new Dictionary<string, int>();
            foreach (XmlNode child in curveSet.ChildNodes)
            {
                var curve = child as XmlElement;
                if (curve == null)
                    continue;
                int i;
                count.TryGetValue(curve.LocalName, out i);
                count[curve.LocalName] = i + 1;
                writer.WriteLine(curve.LocalName + i + "=" + GetAttrString(curve, '/'));
            }
        }

        /// <summary>曲线集中分色曲线的节点名: 曲线集名去掉 "Set"; Parent 没有</summary>
        private static string CurveNodeName(CurveType type)
        {
            switch (type)
            {
                case CurveType.TransferCurveSet:
                    return "TransferCurve";
                case CurveType.TuneCurveSet:
                    return "TuneCurve";
                case CurveType.IntendedCurveSet:
                    return "IntendedCurve";
                default:
                    return null;
            }
        }
        #endregion
    }
}
