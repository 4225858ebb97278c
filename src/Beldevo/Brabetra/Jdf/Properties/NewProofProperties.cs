/*
 * Writes INI-style parameter text for a proof device from its XML description plus lists found on
 * the server. LoadParam writes the Parameters section and one section per XML list in a fixed
 * order, lets subclasses shape the OutputColor section through writeColorMode, and then appends
 * the tone curve, color correction and spot color table lists. UpdateParam writes only those three
 * folder-derived lists. Both methods read JtpID to choose the color correction folder.
 */
using System;
using Beldevo.Brabetra.DBSvc;
using System.Xml;
using System.IO;

namespace Beldevo.Brabetra.Jdf.Properties
{
    /// <summary>
    /// 新的数码样张的属性
    /// </summary>
    public class NewProofProperties : JTPProperties
    {
        /// <summary>
        /// Stays 0 when never assigned, in which case the correction folder path ends in 0.
        /// </summary>
        private int jtpID;

        public int JtpID
        {
            get { return jtpID; }
            set { jtpID = value; }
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
            // Each list is found by XPath relative to xmlDoc, so only a direct child with this
            // exact name is used.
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
            //反镂片
            writer.WriteLine("[FZ_PassNum]");
            node = (XmlElement)xmlDoc.SelectSingleNode("FZ_PassNumList");
            WriteNodeInfo(writer, node, "FZ_PassNum");
            //介质位置
            writer.WriteLine("[MediaLocation]");
            node = (XmlElement)xmlDoc.SelectSingleNode("MediaLocationList");
            WriteNodeInfo(writer, node, "MediaLocation");
            //输出颜色
            writer.WriteLine("[OutputColor]");
            node = (XmlElement)xmlDoc.SelectSingleNode("OutputColorMode");
            // The Device attribute must exist on xmlDoc, or reading Value throws
            // NullReferenceException; its value lets a subclass filter the color list per device.
            writeColorMode(xmlDoc.Attributes["Device"].Value, writer, node);
            //输出墨水列表
            writer.WriteLine("[InkMode]");
            node = (XmlElement)xmlDoc.SelectSingleNode("InkMode");
            WriteNodeInfo(writer, node, "Ink");
            //Roland打印速度列表
            writer.WriteLine("[Speed]");
            node = (XmlElement)xmlDoc.SelectSingleNode("SpeedList");
            WriteNodeInfo(writer, node, "Speed");
            //Roland打印质量列表
            writer.WriteLine("[PrintQuality]");
            node = (XmlElement)xmlDoc.SelectSingleNode("PrintQualityList");
            WriteNodeInfo(writer, node, "PrintQuality");
            //Roland介质类型列表
            writer.WriteLine("[MediaType]");
            node = (XmlElement)xmlDoc.SelectSingleNode("MediaTypeList");
            WriteNodeInfo(writer, node, "MediaType");
            //Roland Pass参数列表
            writer.WriteLine("[Pass]");
            node = (XmlElement)xmlDoc.SelectSingleNode("PassList");
            WriteNodeInfo(writer, node, "Pass");
            //未打印区域参数
            writer.WriteLine("[Unprint]");
            node = (XmlElement)xmlDoc.SelectSingleNode("UnprintParam");
            WriteNodeInfo(writer, node, "Unprint");
            //自动裁切参数
            writer.WriteLine("[AutoCut]");
            node = (XmlElement)xmlDoc.SelectSingleNode("AutoCutList");
            WriteNodeInfo(writer, node, "AutoCut");
            //输出页面控制参数
            WriteToneCurveList(writer);
            // With the tone curve list just before it, this and the spot table are the part shared
            // with UpdateParam, and they are read from server folders rather than from xmlDoc.
            WriteCorrectionList(writer);
            WriteSpotRuleTable(writer);
            writer.Flush();
        }
        /// <summary>
        /// 修改文件属性
        /// </summary>
        /// <param name="writer">文件输入</param>
        /// <param name="xmlDoc">属性xml</param>
        public override void UpdateParam(TextWriter writer, System.Xml.XmlElement xmlDoc)
        {
            // Only the three folder-scanned lists are written; xmlDoc is not read.
            WriteToneCurveList(writer);
            WriteCorrectionList(writer);
            WriteSpotRuleTable(writer);
            writer.Flush();
        }
        /// <summary>
        ///  Correction列表
        /// </summary>
        /// <param name="writer">输入文件</param>
        private void WriteCorrectionList(TextWriter writer)
        {
            writer.WriteLine("[ColorCorrection]");
            //查询所有的颜色校正文件
            string fileroot = JTPProperties.SolvoVio.Path.ServerRoot + "\\Resources\\Proof2\\ColorCorrection\\" + JtpID;
            // Corrections are read from ServerRoot\Resources\Proof2\ColorCorrection\<JtpID>, so
            // each JTP has its own folder; if that folder is missing, the section holds only a
            // blank line and no Number key.
            if (Directory.Exists(fileroot))
            {
                string[] files = Directory.GetFiles(fileroot, "*.cmf");
                // Here Number comes before the entries: with a.cmf and b.cmf the section reads
                // Number=2, ColorCorrection0=a.cmf, Remote0=0, ColorCorrection1=b.cmf, Remote1=0,
                // and file names keep their extension.
                writer.WriteLine("Number=" + files.Length);
                int i = 0;
                // Every entry gets the same Remote value of 0.
                String node = "0";
                String path;
                foreach (var file in files)
                {
                    path = file;
                    FileInfo inf = new FileInfo(path);
                    string filename = Path.GetFileName(inf.FullName);
                    writer.WriteLine("ColorCorrection" + i + "=" + filename);
                    writer.WriteLine("Remote" + i + "=" + node);
                    i++;
                }
            }
            else
                writer.WriteLine("");
        }
        /// <summary>
        /// 更新专色表
        /// </summary>
        /// <param name="writer">文件输入</param>
        private void WriteSpotRuleTable(TextWriter writer)
        {
            writer.WriteLine("[SpotColorTable]");
            string fileroot = JTPProperties.SolvoVio.Path.ServerRoot + "\\Resources\\Spots\\";
            // Unlike the correction list, a missing Spots folder makes GetFiles throw
            // DirectoryNotFoundException.
            string[] files = Directory.GetFiles(fileroot, "*.spt");
            int count = 0;
            for (int i = 0; i < files.Length; i++)
            {
                FileInfo inf = new FileInfo(files[i]);
                string filename = Path.GetFileNameWithoutExtension(inf.FullName);
                // The System table is skipped, and count only advances for entries that are
                // written, so the indexes stay contiguous: files A, System and B give
                // SpotColorTable0=A, SpotColorTable1=B and then Number=2.
                if (filename == "System")
                {
                    continue;
                }
                writer.WriteLine("SpotColorTable" + count + "=" + filename);
                count++;
            }
            writer.WriteLine("Number=" + count);
        }
        /// <summary>
        /// Tone曲线的列表
        /// </summary>
        /// <param name="writer">输入文件</param>
        private void WriteToneCurveList(TextWriter writer)
        {
            //查询所有的Tone曲线
            string fileroot = JTPProperties.SolvoVio.Path.ServerRoot + "\\Resources\\Proof2\\ToneCurve\\CMYK";
            // The CMYK curve folder must exist, or GetFiles throws DirectoryNotFoundException.
            string[] files = Directory.GetFiles(fileroot, "*.pcrv");
            writer.WriteLine("[ToneCurve]");
            int i = 0;
            String path;
            foreach (var file in files)
            {
                path = file;
                FileInfo inf = new FileInfo(path);
                // Everything from the last dot on is cut off, so curve.v2.pcrv is listed as
                // curve.v2; the *.pcrv pattern means every matched name has a dot.
                int end = inf.Name.LastIndexOf('.');
                writer.WriteLine("ToneCurve" + i + "=" + inf.Name.Substring(0, end));
                i++;
            }
            writer.WriteLine("Number=" + i);
        }

        /// <summary>
        /// The default writes the OutputColor list unchanged; Proof2Properties overrides it to
        /// filter the list by device.
        /// </summary>
        protected virtual void writeColorMode(string device, TextWriter writer, XmlElement node)
        {
            WriteNodeInfo(writer, node, "OutputColor");
        }
    }
}
