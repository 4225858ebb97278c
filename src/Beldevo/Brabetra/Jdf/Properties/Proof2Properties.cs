/*
 * Narrows the OutputColor list for certain EPSON devices before writing it; every other section is
 * written as in NewProofProperties.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.DBSvc;
using System.Xml;
using System.Data;
using System.IO;

namespace Beldevo.Brabetra.Jdf.Properties
{
    /// <summary>
    /// 第二版数码样张的属性文件
    /// </summary>
    public class Proof2Properties : NewProofProperties
    {
        /// <summary>
        /// 输出颜色
        /// </summary>
        private void WriteColorMode()
        {
        }

        protected override void writeColorMode(string device, TextWriter writer, XmlElement node)
        {
            XmlElement newNode = node;
            if ("EPSON Stylus PRO 7910" == device | "EPSON Stylus PRO 7900" == device | "EPSON Stylus PRO 9910" == device | "EPSON Stylus PRO 7900" == device)
            {
                // A deep clone is edited so the caller's XML is left unchanged; only children
                // whose Name attribute is 4 or 8 are kept.
                newNode = (XmlElement)node.CloneNode(true);
                XmlNodeList nodes = newNode.ChildNodes;

                // ToList takes a snapshot of the children first, because removing nodes from the
                // live ChildNodes list while iterating over it would skip nodes.
                foreach (XmlNode n in nodes.Cast<XmlNode>().ToList())
                {
                    String name = n.Attributes["Name"].Value;
                    if (("4" != name) && (("8" != name)))
                        newNode.RemoveChild(n);
                }
            }
            WriteNodeInfo(writer, newNode, "OutputColor");
        }
    }
}
