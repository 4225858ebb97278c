using System;
using System.Xml;

namespace Beldevo.Brabetra
{
    /// <summary>
    /// 读写服务器上的XML文件（JDF等）：不解析外部DTD（JDF的DOCTYPE指向服务器共享上的JDF.DTD）
    /// </summary>
    public class XmlDocFile : XmlDocument
    {
        public XmlDocFile()
        {
            XmlResolver = null;
        }
    }
}
