/*
 * Writes the INI-style parameters of a screening device from its XML description: the Parameters
 * section, then the ProcessColorModel, Resolution, Media and ScreeningFamily lists, in that order.
 * UpdateParam writes nothing and does not flush, so an update adds no sections.
 */
using Beldevo.Brabetra.DBSvc;
using System.Xml;
using System.IO;

namespace Beldevo.Brabetra.Jdf.Properties
{
    /// <summary>
    /// 网屏的属性文件
    /// </summary>
    class ScreenProperties : JTPProperties
    {
        /// <summary>
        /// No section in this class comes from server folders or the database, so there is nothing
        /// here to refresh.
        /// </summary>
        public override void UpdateParam(TextWriter writer, System.Xml.XmlElement xmlDoc)
        {

        }
        /// <summary>
        /// 加载文件属性
        /// </summary>
        /// <param name="writer">文件输入</param>
        /// <param name="xmlDoc">属性xml</param>
        public override void LoadParam(TextWriter writer, System.Xml.XmlElement xmlDoc)
        {
            writer.WriteLine("[Parameters]");
            WriteAttributes(writer, xmlDoc);
            //起始点
            writer.WriteLine("[ProcessColorModel]");
            XmlElement node = (XmlElement)xmlDoc.SelectSingleNode("ProcessColorModelList");
            WriteNodeInfo(writer, node, "ProcessColorModel");
            //分辨率
            writer.WriteLine("[Resolution]");
            node = (XmlElement)xmlDoc.SelectSingleNode("ResolutionList");
            WriteNodeInfo(writer, node, "Resolution");
            //文件面积
            writer.WriteLine("[Media]");
            node = (XmlElement)xmlDoc.SelectSingleNode("MediaList");
            WriteNodeInfo(writer, node, "Media");
            //加网系列
            writer.WriteLine("[ScreeningFamily]");
            node = (XmlElement)xmlDoc.SelectSingleNode("ScreeningFamilyList");
            WriteNodeInfo(writer, node, "ScreeningFamily");
            // Flush pushes all the sections to the writer's target before returning.
            writer.Flush();
        }
    }
}
