/*
 * Writes INI-style parameters for TIFF 8-bit output. LoadParam writes the same XML-derived
 * sections as ScreenProperties, while UpdateParam writes four curve sections, each listing the
 * curves of one curve type read from the Curve table through AccessDB.
 */
using System;
using System.Linq;
using System.Text;
using Beldevo.Brabetra.DBSvc;
using System.Xml;
using System.Data;
using System.IO;

namespace Beldevo.Brabetra.Jdf.Properties
{
    /// <summary>
    /// TIFF/8位格式的文件属性
    /// </summary>
    public class Tiff8bitProperties : JTPProperties
    {
        /// <summary>
        /// 修改文件属性
        /// </summary>
        /// <param name="writer">文件输入</param>
        /// <param name="xmlDoc">属性xml</param>
        public override void UpdateParam(TextWriter writer, System.Xml.XmlElement xmlDoc)
        {
            WriterCurveParam(writer);
            writer.Flush();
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
            writer.WriteLine("[ProcessColorModel]");
            XmlElement node = (XmlElement)xmlDoc.SelectSingleNode("ProcessColorModelList");
            WriteNodeInfo(writer, node, "ProcessColorModel");
            writer.WriteLine("[Resolution]");
            node = (XmlElement)xmlDoc.SelectSingleNode("ResolutionList");
            WriteNodeInfo(writer, node, "Resolution");
            writer.WriteLine("[Media]");
            node = (XmlElement)xmlDoc.SelectSingleNode("MediaList");
            WriteNodeInfo(writer, node, "Media");
            writer.WriteLine("[ScreeningFamily]");
            node = (XmlElement)xmlDoc.SelectSingleNode("ScreeningFamilyList");
            WriteNodeInfo(writer, node, "ScreeningFamily");
            writer.Flush();
        }
        /// <summary>
        /// 写入曲线的属性
        /// </summary>
        /// <param name="writer">文件输入</param>
        private void WriterCurveParam(TextWriter writer)
        {
            WriteCurve(writer, "CalibrationCurve", CurveType.TransferCurveSet);
            WriteCurve(writer, "TuneCurve", CurveType.TuneCurveSet);
            WriteCurve(writer, "IntendedCurve", CurveType.IntendedCurveSet);
            // DotGainCurve is also filled from IntendedCurveSet, so it lists the same rows as
            // IntendedCurve.
            WriteCurve(writer, "DotGainCurve", CurveType.IntendedCurveSet);
        }
        /// <summary>
        /// 写入曲线的内容
        /// </summary>
        /// <param name="writer">文件输入</param>
        /// <param name="name">曲线名</param>
        /// <param name="type">类型</param>
        private void WriteCurve(TextWriter writer, string name, CurveType type)
        {
            int i = 0;
            // AccessDB.CreateInstance is called once per section, and each section runs its own
            // query.
            AccessDB ADB = AccessDB.CreateInstance();
            string CurveTable = "Curve";
            // The numeric curve type is appended to this text, so the query selects every curve of
            // that type.
            string sql = "select CurveName,DeviceColorMode from Curve where CurveType=";
            DataTable dt = null;
            writer.WriteLine('[' + name + ']');
            dt = ADB.CreateTable(CurveTable, sql + (int)type);
            i = 0;
            foreach (DataRow row in dt.Rows)
            {
                String curveName = row[0].ToString().Trim();
                // The (int) unboxing requires DeviceColorMode to come back as a 32-bit integer;
                // any other column type throws InvalidCastException.
                int colorMode = (int)row[1];
                StringBuilder lines = new StringBuilder();
                // Each line has the form name, index, =, curve name, /type/colorMode; for example,
                // a first TuneCurve row with name "Std  " and mode 3 becomes
                // TuneCurve0=Std/<TuneCurveSet as int>/3, with the padding trimmed.
                lines.Append(name).Append(i).Append('=');
                lines.Append(curveName).Append('/').Append((int)type);
                lines.Append('/').Append(colorMode);
                writer.WriteLine(lines.ToString());
                i++;
            }
            // Number follows the entries and is 0 for a type with no curves, which leaves just the
            // header and Number=0.
            writer.WriteLine("Number=" + i);
        }
    }
}
