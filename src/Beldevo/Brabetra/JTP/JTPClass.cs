using System;
using System.Xml;

namespace Beldevo.Brabetra.JTP
{
    /// <summary>
    /// 一个JTP的登记信息（JTPs表的一行），服务器以 IIntKeyCache&lt;JTPClass&gt; 按JTPID缓存
    /// </summary>
    public class JTPClass
    {
        private readonly DB.JTP _row;

        public JTPClass(DB.JTP row)
        {
            _row = row;
        }

        public DB.JTP DBRow
        {
            get { return _row; }
        }

        public int JTPID
        {
            get { return _row.JTPID; }
        }

        public string JTPName
        {
            get { return _row.JTPName; }
        }

        public byte JTPType
        {
            get { return _row.JTPType; }
        }

        public string MachineName
        {
            get { return _row.MachineName; }
        }

        /// <summary>
        /// 参数文件所在目录
        /// </summary>
        public string XMLLoc
        {
            get { return _row.XMLLoc; }
        }

        /// <summary>
        /// 参数文件名
        /// </summary>
        public string XMLName
        {
            get { return _row.XMLName; }
        }

        /// <summary>
        /// 参数文件的路径
        /// </summary>
        public string XmlPathName
        {
            get { return XMLLoc + XMLName; }
        }

        /// <summary>
        /// 读参数文件，返回其根元素（新建节点的参数）
        /// </summary>
        public XmlElement LoadParamFile()
        {
            var doc = new XmlDocFile();
            doc.Load(XmlPathName);
            return doc.DocumentElement;
        }
    }
}
