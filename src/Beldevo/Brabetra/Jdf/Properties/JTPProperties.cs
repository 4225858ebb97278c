/*
 * Turns parameter XML into INI-style text made of bracketed sections and key=value lines.
 * JTPProperties is the abstract base class; its factory picks a subclass by JTP type. Its
 * protected helpers write an element's attributes and a counted list of its children, flattening
 * each child into '/'-separated attribute values. OutputProperties builds its load output from
 * four list elements in the XML and its update output from curve rows in the database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using Beldevo.Brabetra.DBSvc;
using System.Data;
using System.Collections;
using Beldevo.Brabetra;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf.Properties
{

    /// <summary>
    /// Subclasses implement LoadParam and UpdateParam(TextWriter, XmlElement). UpdateParam with a
    /// dictionary does nothing unless a subclass overrides it.
    /// </summary>
    public abstract class JTPProperties
    {

        #region 方法声明
        /// <summary>
        /// 加载预检项参数
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="xmlDoc">参数xml配置文件</param>
        public abstract void LoadParam(TextWriter writer, XmlElement xmlDoc);

        /// <summary>
        /// 更新预检项参数
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="xmlDoc">参数xml配置文件</param>
        public abstract void UpdateParam(TextWriter writer, XmlElement xmlDoc);

        /// <summary>
        /// 使用参数集合更新配置文件
        /// </summary>
        /// <param name="param">参数集合</param>
        /// <param name="xmlDoc">配置文件</param>
        public virtual void UpdateParam(IDictionary param, XmlElement xmlDoc)
        {
        }
        #endregion

        #region 方法实现

        //抽象工厂
        public static JTPProperties CreateInstance(int type)
        {
            // Unmapped types return null, and the four screen types share ScreenProperties. The
            // JTPType members must be constants for these case labels to compile.
            JTPProperties o = null;

            switch (type)
            {
                case JTPType.SCREEN:
                case JTPType.DIFF_SCREEN:
                case JTPType.SCREEN_2:
                case JTPType.DIFF_SCREEN_2:
                    o = new ScreenProperties();
                    break;
                case JTPType.HOTFOLDER_2:
                    o = new HotFolder2Properties();
                    break;
                case JTPType.TIFF_BASE_CHECK:
                    o = new Tiff8bitProperties();
                    break;
                case JTPType.LAYOUT_PROOF_FORM:
                    o = new NewProofProperties();
                    break;
                case JTPType.NEW_PROOF_FORM:
                    o = new Proof2Properties();
                    break;

            }

            return o;
        }


        /// <summary>
        /// 写入节点信息[属性+子节点集合信息]
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="node">XmlElement节点</param>
        /// <param name="name">标题</param>
        protected void WriteNodeInfo(TextWriter writer, XmlElement node, string name)
        {
            // A null node writes nothing, not even a Number line. A node with no matching children
            // gets "Number=0" from WriteNodeList.
            if (node != null)
            {
                WriteAttributes(writer, node);
                XmlNodeList childs = node.SelectNodes(name);
                if (childs != null)
                    WriteNodeList(writer, childs);
                else
                    writer.WriteLine("Number=0");
            }
        }

        /// <summary>
        /// 写入节点属性集合
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="xmlNode">XmlElement节点</param>
        protected void WriteAttributes(TextWriter writer, XmlElement xmlNode)
        {
            // Each attribute becomes "LocalName=Value" in document order, and any namespace prefix
            // is dropped.
            foreach (XmlAttribute att in (XmlNamedNodeMap)xmlNode.Attributes)
            {
                writer.WriteLine((att).LocalName + "=" + (att).Value);
            }
        }

        /// <summary>
        /// 写入节点集合
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="nodeList">节点集合</param>
        protected void WriteNodeList(TextWriter writer, XmlNodeList nodeList)
        {
            // The count line comes first and children are numbered from 0. For example, two
            // Resolution children give "Number=2", "Resolution0=...", "Resolution1=...".
            writer.WriteLine("Number=" + nodeList.Count);
            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlElement childNode = (XmlElement)nodeList.Item(i);
                writer.WriteLine(childNode.LocalName + i + "=" + GetAttrString(childNode, '/'));
            }

        }
        private string GetAttrString(XmlElement element, char delimiter)
        {
            // Media and the listed names use fixed attribute orders. Any other element joins all
            // of its attribute values in document order, so X="600" Y="1200" gives "600/1200", and
            // an element with no attributes gives an empty string.
            if (element.Name == "Media")
            {
                return GetMediaAttrString(element, delimiter);
            }
            else if (element.Name == "Speed" || element.Name == "FZ_PassNum" || element.Name == "MediaLocation"
                || element.Name == "Ink" || element.Name == "OutputColor" || element.Name == "MediaType"
                || element.Name == "PrintQuality" || element.Name == "AutoCut")
                return GetAttributesString(element, delimiter);
            else
            {
                StringBuilder str = new StringBuilder();
                int iAttCount = element.Attributes.Count;
                if (iAttCount >= 1)
                {
                    XmlAttribute att = (XmlAttribute)element.Attributes.Item(0);
                    str.Append(att.Value);
                    for (int i = 1; i < iAttCount; i++)
                    {
                        att = (XmlAttribute)element.Attributes.Item(i);
                        str.Append(delimiter).Append(att.Value);
                    }
                }
                return str.ToString();
            }
        }
        private string GetMediaAttrString(XmlElement element, char delimiter)
        {
            string[] MediaAttrName = { "Name", "Type", "Dimmension" };
            StringBuilder str = new StringBuilder();

            int iAttCount = element.Attributes.Count;
            if (iAttCount >= 1)
            {
                foreach (string name in MediaAttrName)
                {
                    // Once any attribute exists, all three named attributes must be present; a
                    // missing one leaves att null and reading Value throws. For example, Name="A4"
                    // Type="Roll" Dimmension="210 297" gives "A4/Roll/210 297".
                    XmlAttribute att = element.Attributes[name];
                    // The first name is written without a leading delimiter, and every later name
                    // is prefixed with one.
                    if (name == MediaAttrName[0])
                    {
                        str.Append(att.Value);
                        continue;
                    }
                    str.Append(delimiter).Append(att.Value);
                }
            }
            return str.ToString();
        }
        private string GetAttributesString(XmlElement element, char delimiter)
        {
            string[] attrName = { "Name", "DisplayName" };
            StringBuilder str = new StringBuilder();

            int iAttCount = element.Attributes.Count;
            if (iAttCount >= 1)
            {
                foreach (string name in attrName)
                {
                    // Name and DisplayName must both be present, giving for example "Fast/Fast
                    // print"; a missing one makes att null and throws.
                    XmlAttribute att = element.Attributes[name];
                    if (name == attrName[0])
                    {
                        str.Append(att.Value);
                        continue;
                    }
                    str.Append(delimiter).Append(att.Value);
                }
            }
            return str.ToString();
        }
        #endregion
        protected static class SolvoVio
        {
            public static ISystemPath Path
            {
                // The service is looked up again on every access, not cached.
                get { return ExtPoint.Services.Find<ISystemPath>(); }
            }
        }
    }


    public class OutputProperties : JTPProperties
    {
        #region Methods
        /// <summary>
        /// 构造函数
        /// </summary>
        public OutputProperties() { }

        /// <summary>
        /// 更新激光输出仪参数
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="xmlDoc">配置文件</param>
        public override void UpdateParam(TextWriter writer, XmlElement xmlDoc)
        {
            // The xmlDoc argument is not used; the update output comes only from curve rows in the
            // database.
            WriterCurveParam(writer);
            writer.Flush();

        }

        /// <summary>
        /// 加载输出仪Param文件
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="xmlDoc">配置文件</param>
        public override void LoadParam(TextWriter writer, XmlElement xmlDoc)
        {
            writer.WriteLine("[Parameters]");
            // The root's own attributes form the [Parameters] section. Each later section header
            // is written even when its list element is missing, and then WriteNodeInfo adds
            // nothing under it.
            WriteAttributes(writer, xmlDoc);

            writer.WriteLine("[ProcessColorModel]");
            // The lookup finds a direct child of the root by name. A missing list gives null,
            // which the cast passes through.
            XmlElement node = (XmlElement)xmlDoc.SelectSingleNode("ProcessColorModelList");
            WriteNodeInfo(writer, node, "ProcessColorModel");//写入颜色模式信息

            writer.WriteLine("[Resolution]");
            node = (XmlElement)xmlDoc.SelectSingleNode("ResolutionList");
            WriteNodeInfo(writer, node, "Resolution");//写入分辨率信息

            writer.WriteLine("[Media]");
            node = (XmlElement)xmlDoc.SelectSingleNode("MediaList");
            WriteNodeInfo(writer, node, "Media");//写入纸张信息

            writer.WriteLine("[ScreeningFamily]");
            node = (XmlElement)xmlDoc.SelectSingleNode("ScreeningFamilyList");
            WriteNodeInfo(writer, node, "ScreeningFamily");//写入加网信息

            writer.Flush();
        }

        /// <summary>
        /// 写入曲线参数信息
        /// </summary>
        /// <param name="writer">输出流</param>
        private void WriterCurveParam(TextWriter writer)
        {
            WriteCurve(writer, "CalibrationCurve", CurveType.TransferCurveSet);
            WriteCurve(writer, "TuneCurve", CurveType.TuneCurveSet);
            WriteCurve(writer, "IntendedCurve", CurveType.IntendedCurveSet);
            WriteCurve(writer, "DotGainCurve", CurveType.IntendedCurveSet);//和IntendedCurve一样，但名字不同  
        }

        /// <summary>
        /// 写入曲线信息
        /// </summary>
        /// <param name="writer">输出流</param>
        /// <param name="name">标题</param>
        /// <param name="type">类型</param>
        private void WriteCurve(TextWriter writer, string name, CurveType type)
        {
            int i = 0;

            AccessDB accessWrapper = AccessDB.CreateInstance();
            string tableName = "Curve";
            // The integer value of the curve type is appended to this SQL text, so only rows of
            // that type come back.
            string queryString = "select CurveName,DeviceColorMode from Curve where CurveType=";
            DataTable dt = null;
            // The header is written before the query runs, so it is already in the output if the
            // query fails.
            writer.WriteLine("[" + name + "]");

            dt = accessWrapper.CreateTable(tableName, queryString + (int)type);
            {
                i = 0;
                foreach (DataRow row in dt.Rows)
                {
                    // Curve names are trimmed of padding. The second column must hold a boxed int,
                    // or the cast throws InvalidCastException.
                    string curveName = row[0].ToString().Trim();
                    int colorMode = (int)row[1];
                    StringBuilder str = new StringBuilder();
                    str.Append(name).Append(i).Append('=');
                    // Each line has the form name+index=curveName/type/colorMode. For example, a
                    // row ("Warm ", 4) read as the first TuneCurve row gives
                    // "TuneCurve0=Warm/<type>/4".
                    str.Append(curveName).Append('/').Append((int)type);
                    str.Append('/').Append(colorMode);
                    writer.WriteLine(str.ToString());
                    i++;
                }
                // Unlike WriteNodeList, this writes the count after the entries. With no rows,
                // only "Number=0" follows the header.
                writer.WriteLine("Number=" + i);
            }


        }

        #endregion
    }
}
