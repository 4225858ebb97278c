using System.IO;
using System.Xml;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// JTP 的节点: 参数 JDF 存于作业目录下的 Node{作业内编号}.xml, 其根的 ID 为 "Node" + 节点行号
    /// </summary>
    public class JTPNode<T> : NodeBase<T>, IJTPNode
        where T : NodeDetail
    {
        public JTPNode(Node node)
            : base(node)
        {
        }

        /// <summary>
        /// 新的节点(尚未存入数据库)
        /// </summary>
        public JTPNode()
            : base(new Node())
        {
        }

        public int? JtpID
        {
            get { return DBRow.JtpID; }
        }

        public Beldevo.Brabetra.JTP.JtpType JtpType
        {
            get { return (Beldevo.Brabetra.JTP.JtpType)NodeType; }
        }

        public Beldevo.Brabetra.JTP.JTPClass JTP
        {
            get { return DBRow.JTP == null ? null : new Beldevo.Brabetra.JTP.JTPClass(DBRow.JTP); }
        }

        public string ParamFile
        {
            get { return ExtPoint.Services.Find<ISystemPath>().JobPath(JobID) + string.Format("Node{0}.xml", JobNodeID); }
        }

        public override XmlElement Parameter
        {
            get
            {
                var doc = new XmlDocFile();
                doc.Load(ParamFile);
                // the JDF names its node (its process finds the node back by it)
                doc.DocumentElement.SetAttribute("ID", "Node" + ID);
                return doc.DocumentElement;
            }
            set
            {
                string file = ParamFile;
                var doc = new XmlDocFile();
                doc.AppendChild(doc.ImportNode(value, true));
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                doc.Save(file);
            }
        }
    }

    /// <summary>
    /// 一般的 JTP 节点(没有自己的详细信息)
    /// </summary>
    public class JTPNode : JTPNode<NodeDetailNull>
    {
        public JTPNode(Node node)
            : base(node)
        {
        }
    }
}
