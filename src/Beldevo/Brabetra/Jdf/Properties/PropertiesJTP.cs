/*
 * Writes a [UserRule] section listing the naming rule files in the server's NamingRule folder.
 * Load and update produce the same output and ignore the XML element.
 */
using System;
using System.IO;

namespace Beldevo.Brabetra.Jdf.Properties
{
    /// <summary>
    /// 热压2 热压流程参数解析属性 
    /// </summary>
    public class HotFolder2Properties : JTPProperties
    {
        public override void LoadParam(TextWriter writer, System.Xml.XmlElement xmlDoc)
        {
            WriteUserRule(writer);
            writer.Flush();
        }

        public override void UpdateParam(TextWriter writer, System.Xml.XmlElement xmlDoc)
        {
            WriteUserRule(writer);
            writer.Flush();
        }

        /// <summary>
        ///  写入热压流程定义文件 
        /// </summary>
        /// <param name="writer"></param>
        private void WriteUserRule(TextWriter writer)
        {
            string path = SolvoVio.Path.ServerRoot + "\\Resources\\proof2\\NamingRule";
            string[] strFiles = Directory.GetFiles(path, "*.nrl");
            writer.WriteLine("[UserRule]");
            // Number is the file count minus one, leaving out BasicRule.nrl, which is skipped
            // below; e.g. four files including it give Number=3 and entries UserRule0 to
            // UserRule2.
            writer.WriteLine("Number=" + (strFiles.Length - 1));
            int num = 0;
            foreach (string getFile in strFiles)
            {
                //find last '\'
                int index = getFile.LastIndexOf("\\");
                string strTmp = getFile.Substring(index + 1);
                if (strTmp != "BasicRule.nrl")
                {
                    // Entries are numbered from 0 in the order GetFiles returns them; the
                    // BasicRule.nrl comparison is case-sensitive.
                    writer.WriteLine("UserRule" + num.ToString() + "=" + strTmp);
                    num++;
                }
            }
        }
    }
}
