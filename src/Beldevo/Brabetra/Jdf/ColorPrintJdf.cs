/*
 * Builds and round-trips a combined Ripping and ImageSetting JDF job ticket, registering itself
 * with a keyed packager during extension startup. CreateMinimal builds the skeleton resource pool
 * with numbered link IDs. WriteJdf parses INI-style text and copies each section onto the matching
 * resource element. ReadJdf walks the same elements in the same order and writes INI sections
 * under the names WriteJdf reads. The transfer-curve and color-conversion elements are the
 * exception: WriteJdf fills them with fixed values and ReadJdf does not emit them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Util;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class ColorPrintJdf : JdfWrapper
    {
        /// <summary>
        /// Looks up the packager that maps integer keys to JdfWrapper instances in the hub. It
        /// registers a fresh ColorPrintJdf under each of two keys. The callback returns false when
        /// no packager is available, and true once both keys are registered.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            Beldevo.Brabetra.ExtPoint.InitCall(() =>
            {
                var fd = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (fd == null)
                    return false;
				// Each key gets its own instance, so the two registrations share no object.
				fd.Register(161, new ColorPrintJdf());
                fd.Register(242, new ColorPrintJdf()); 
                return true;
            });
        }

        //创建JDF初始化框架
        public override XmlElement CreateMinimal()
        {
            // LoadJDFMinimal supplies the base skeleton, and JdfXML wraps it so the nodes below
            // are created inside that same element, which is what gets returned.
            XmlElement member = JdfWrapper.LoadJDFMinimal();
            JdfXML jdf = new JdfXML(member);

            // Types lists the combined steps in order, Ripping first and then ImageSetting.
            XmlElement jdfxml = jdf.CreateJDFNode();
            jdfxml.SetAttribute("Type", "Combined");
            jdfxml.SetAttribute("Types", "Ripping ImageSetting");

            // Each parameter gets a link ID. CombinedProcessType tells which step of the combined
            // process uses it: the seven ripping parameters are tagged Ripping, and
            // ImageSetterParams is tagged ImageSetting.
            XmlElement node = jdf.CreateParamNode("FontPolicy", "Link100");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("Media", "Link102");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("RenderingParams", "Link103");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("ColorantControl", "Link104");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("SeparationControlParams", "Link105");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("ProofingParams", "Link106");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("ScreeningParams", "Link107");
            node.SetAttribute("CombinedProcessType", "Ripping");

            node = jdf.CreateParamNode("ImageSetterParams", "Link108");
            node.SetAttribute("CombinedProcessType", "ImageSetting");

            // These three parameters get no CombinedProcessType. WriteJdf later sets the IDs
            // Link111 and Link112 again on the last two, matching the values given here.
            node = jdf.CreateParamNode("FZ_MarkParams", "Link109");
            node = jdf.CreateParamNode("ColorSpaceConversionParams", "Link111");
            node = jdf.CreateParamNode("TransferCurvePool", "Link112");
            return member;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            // Wraps the ticket root and passes it with the job's resources to
            // OutputJdf.PrepareInput, which does all the commit preparation.
            JdfXML jdf = new JdfXML(root);
            OutputJdf.PrepareInput(jdf, res);
        }



        //写工艺
        public override void WriteJdf(string param, XmlElement root)
        {
            // The param string is INI-format text. Each block below fetches one section by name
            // and hands its table to a save helper, and the finally block closes the reader even
            // if any step throws.
            StringReader sr = new StringReader(param);
            INIFileAccessor accessor = new INIFileAccessor(sr);
            try
            {
                // Every element below is reached through GetChildNode, starting from ResourcePool
                // under the given root.
                XmlElement resPool = base.GetChildNode(root, "ResourcePool");
                Hashtable table = null;
                //1.字体设定参数
                {
                    XmlElement fontPolicy = base.GetChildNode(resPool, "FontPolicy");
                    table = accessor.GetSection("FontPolicy");
                    SaveAttributes(fontPolicy, table);
                    // Set after SaveAttributes, so UseDefaultFont ends up false whatever the
                    // FontPolicy section contained.
                    fontPolicy.SetAttribute("UseDefaultFont", "false");
                }
                //2.纸张参数
                {
                    XmlElement nodeMedia = base.GetChildNode(resPool, "Media");
                    table = accessor.GetSection("Media");
                    SaveAttributes(nodeMedia, table);
                }
                //3.色彩分辨率
                {
                    XmlElement redParam = base.GetChildNode(resPool, "RenderingParams");
                    // The INI section name differs from the element name (Rendering versus
                    // RenderingParams), and ReadJdf writes the same section name back.
                    table = accessor.GetSection("Rendering");
                    SaveAttributes(redParam, table);
                    //3.1.分辨率;
                    XmlElement redRes = base.GetChildNode(redParam, "RenderingResolution");
                    table = accessor.GetSection("RenderingResolution");
                    SaveAttributes(redRes, table);
                }
                //4.网点叠加
                {
                    XmlElement colorNode = base.GetChildNode(resPool, "ColorantControl");
                    table = accessor.GetSection("ColorantControl");
                    SaveAttributes(colorNode, table);
                    // 4.0分色顺序
                    XmlElement Order = base.GetChildNode(colorNode, "ColorantOrder");
                    table = accessor.GetSection("ColorantOrder");
                    // The colorant order is a list of child elements rather than attributes, so it
                    // goes through SaveColorOrder instead of SaveAttributes.
                    SaveColorOrder(Order, table);
                }
                //5.打印校准
                {
                    XmlElement proofingParams = base.GetChildNode(resPool, "ProofingParams");
                    table = accessor.GetSection("Proofing");
                    SaveAttributes(proofingParams, table);
                    //5.1.打印设备
                    XmlElement devExParamns = base.GetChildNode(proofingParams, "FZ_DeviceParams");
                    table = accessor.GetSection("FZ_Device");
                    SaveAttributes(devExParamns, table);
                    //5.2.纸张
                    XmlElement mediaSource = base.GetChildNode(proofingParams, "MediaSource");
                    table = accessor.GetSection("MediaSource");
                    SaveAttributes(mediaSource, table);
                    //5.3.校准文件
                    XmlElement fileSpecSource = base.GetChildNode(proofingParams, "FileSpec");
                    table = accessor.GetSection("FileSpec");
                    SaveAttributes(fileSpecSource, table);
                }
                //6.颜色分离
                {
                    XmlElement sepParam = base.GetChildNode(resPool, "SeparationControlParams");
                    table = accessor.GetSection("SeparationControl");
                    SaveAttributes(sepParam, table);
                    // Both stroke flags are forced after the section copy, overriding any values
                    // the SeparationControl section supplied.
                    sepParam.SetAttribute("FZ_StrokeAdjustment", "true");
                    sepParam.SetAttribute("FZ_OverrideStroke","false");
                }
                //7.应用网屏
                {
                    XmlElement screenParmas = base.GetChildNode(resPool, "ScreeningParams");
                    table = accessor.GetSection("Screening");
                    SaveAttributes(screenParmas, table);
                }
                //8.打印设备
                {
                    XmlElement devParam = base.GetChildNode(resPool, "ImageSetterParams");
                    table = accessor.GetSection("ImageSetter");
                    SaveAttributes(devParam, table);
                }
                //9.页标
                {
                    XmlElement markParam = base.GetChildNode(resPool, "FZ_MarkParams");
                    table = accessor.GetSection("MarkInfo");
                    SaveAttributes(markParam, table);
                    //9.1标准页标
                    table = accessor.GetSection("StandardMark");
                    // Number gives how many StandardMarkN keys to read. If Number is absent, the
                    // null string makes int.Parse throw; if it is not numeric, the parse throws
                    // too. For example, Number=2 reads StandardMark0 and StandardMark1 and appends
                    // two FZ_Mark elements.
                    int nStd = int.Parse(((string)table["Number"]));
                    for (int i = 0; i < nStd; i++)
                    {
                        XmlElement node = markParam.OwnerDocument.CreateElement("FZ_Mark");
                        // New marks are appended after any FZ_Mark children the element already
                        // has.
                        markParam.AppendChild(node);
                        string attr = (string)table["StandardMark" + i];
                        this.SaveStdMark(node, attr);
                    }
                    //9.2自定义页标
                    table = accessor.GetSection("CustomMark");
                    // Custom marks use the same Number scheme with CustomMarkN keys. ReadJdf later
                    // separates the two kinds only by whether an FZ_Mark carries the
                    // FZ_CustomMark0 attribute.
                    nStd = int.Parse(((string)table["Number"]));
                    for (int i = 0; i < nStd; i++)
                    {
                        XmlElement node = markParam.OwnerDocument.CreateElement("FZ_Mark");
                        markParam.AppendChild(node);
                        string attr = (string)table["CustomMark" + i];
                        this.SaveCustomMark(node, attr);
                    }
                }
                //10.颜色调整同组
                {
                    // No INI section is read for the transfer curves; the pool gets fixed
                    // attributes. Its ID matches the Link112 reference created in CreateMinimal.
                    XmlElement ctcSet = base.GetChildNode(resPool, "TransferCurvePool");
                    ctcSet.SetAttribute("Class", "Parameter");
                    ctcSet.SetAttribute("ID", "Link112");
                    ctcSet.SetAttribute("Status", "available");
                    XmlElement tranCurveSet = base.GetChildNode(ctcSet, "TransferCurveSet");
                    tranCurveSet.SetAttribute("Name", "");
                }
                //11.颜色转换参数
                {
                    // Color conversion also ignores the INI text. Every FZ flag is set to false
                    // and each direction of conversion is set to default, under the Link111 ID
                    // used in CreateMinimal.
                    XmlElement colorConvert = base.GetChildNode(resPool, "ColorSpaceConversionParams");
                    colorConvert.SetAttribute("Class", "Parameter");
                    colorConvert.SetAttribute("ID", "Link111");
                    colorConvert.SetAttribute("Status", "available");
                    colorConvert.SetAttribute("FZ_DeviceLink", "false");
                    colorConvert.SetAttribute("FZ_ICCProfile", "false");
                    colorConvert.SetAttribute("UseAM", "false");
                    colorConvert.SetAttribute("FZ_ApplyICCToImage", "false");
                    colorConvert.SetAttribute("FZ_ExceptBlack", "false");
                    colorConvert.SetAttribute("FZ_ICCSpotColor", "false");
                    colorConvert.SetAttribute("FinalTargetDevice", "");
                    colorConvert.SetAttribute("FZ_UsePDLValue", "false");
                    colorConvert.SetAttribute("FZ_DeviceColor", "false");
                    colorConvert.SetAttribute("FZ_RGBToCMYK", "default");
                    colorConvert.SetAttribute("FZ_CMYKToRGB", "default");
                    colorConvert.SetAttribute("FZ_CIEToDevice", "default");

                    // Adds two conversion operations, one for RGB sources and one for CMYK
                    // sources. Both use Perceptual intent and an empty SourceProfile.
                    XmlElement colConvOpRGB2CMYK = this.CreateChildNode(colorConvert, "ColorSpaceConversionOp");
                    colConvOpRGB2CMYK.SetAttribute("SourceProfile", "");
                    colConvOpRGB2CMYK.SetAttribute("RenderingIntent", "Perceptual");
                    colConvOpRGB2CMYK.SetAttribute("SourceCS", "RGB");
                    colConvOpRGB2CMYK.SetAttribute("RGBGray2Black", "false");
                    XmlElement colConvOPCMYK2CMYK = this.CreateChildNode(colorConvert, "ColorSpaceConversionOp");
                    colConvOPCMYK2CMYK.SetAttribute("SourceProfile", "");
                    colConvOPCMYK2CMYK.SetAttribute("RenderingIntent", "Perceptual");
                    colConvOPCMYK2CMYK.SetAttribute("SourceCS", "CMYK");
                    colConvOPCMYK2CMYK.SetAttribute("RGBGray2Black", "false");

                    // A named default color-tune curve set is attached beside the two conversion
                    // operations.
                    XmlElement func = base.CreateChildNode(colorConvert, "FZ_ColorTuneCurveSet");
                    func.SetAttribute("Name", "default");
                }
            }
            finally
            {
                sr.Close();
            }
        }
        //读取
        public override string ReadJdf(XmlElement root)
        {
            // Builds INI text in memory. SelectSingleNode with a bare name matches only a direct
            // child, so ResourcePool must sit directly under root, and each lookup below must sit
            // directly under its parent.
            StringWriter sw = new StringWriter();
            XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
            try
            {
                //1.字体设定参数
                {
                    XmlElement fontPolicy = (XmlElement)resPool.SelectSingleNode("FontPolicy");
                    // Section headers and their order mirror the sections WriteJdf reads, so the
                    // text this produces can be passed back in.
                    sw.WriteLine(@"[FontPolicy]");
                    base.WriteAttributes(sw, fontPolicy);
                }
                //2.纸张参数
                {
                    XmlElement media = (XmlElement)resPool.SelectSingleNode("Media");
                    sw.WriteLine(@"[Media]");
                    base.WriteAttributes(sw, media);
                }
                //3.色彩分辨率
                {
                    XmlElement redParams = (XmlElement)resPool.SelectSingleNode("RenderingParams");
                    sw.WriteLine(@"[Rendering]");
                    base.WriteAttributes(sw, redParams);
                    XmlElement rendRes = (XmlElement)redParams.SelectSingleNode("RenderingResolution");
                    sw.WriteLine(@"[RenderingResolution]");
                    base.WriteAttributes(sw, rendRes);
                }
                //4.网点叠加
                {
                    XmlElement cotrol = (XmlElement)resPool.SelectSingleNode("ColorantControl");
                    sw.WriteLine(@"[ColorantControl]");
                    base.WriteAttributes(sw, cotrol);
                    //4.0分色顺序
                    {
                        XmlElement order = (XmlElement)cotrol.SelectSingleNode("ColorantOrder");
                        sw.WriteLine(@"[ColorantOrder]");
                        // Only ColorantOrder is checked for null. When it is missing, the header
                        // is still written, and the section stays empty.
                        if (order != null)
                        {
                            XmlNodeList listn = order.SelectNodes("SeparationSpec");
                            base.WriteNodeList(sw, listn);
                        }
                    }
                }
                //5.打印校准
                {
                    XmlElement proofingPare = (XmlElement)resPool.SelectSingleNode("ProofingParams");
                    sw.WriteLine(@"[Proofing]");
                    base.WriteAttributes(sw, proofingPare);
                    //5.1打印设备
                    {
                        XmlElement devPare = (XmlElement)proofingPare.SelectSingleNode("FZ_DeviceParams");
                        sw.WriteLine(@"[FZ_Device]");
                        base.WriteAttributes(sw, devPare);
                    }
                    //5.2纸张
                    {
                        XmlElement mediaPare = (XmlElement)proofingPare.SelectSingleNode("MediaSource");
                        sw.WriteLine(@"[MediaSource]");
                        base.WriteAttributes(sw, mediaPare);
                    }
                    //5.3校准文件
                    {
                        XmlElement fileSpecPara = (XmlElement)proofingPare.SelectSingleNode("FileSpec");
                        sw.WriteLine(@"[FileSpec]");
                        base.WriteAttributes(sw, fileSpecPara);
                    }
                }
                //6.颜色分离
                {
                    XmlElement sepPare = (XmlElement)resPool.SelectSingleNode("SeparationControlParams");
                    sw.WriteLine(@"[SeparationControl]");
                    base.WriteAttributes(sw, sepPare);
                }
                //7.应用网屏
                {
                    XmlElement screeningPare = (XmlElement)resPool.SelectSingleNode("ScreeningParams");
                    sw.WriteLine(@"[Screening]");
                    base.WriteAttributes(sw, screeningPare);
                }
                //8.打印设备
                {
                    XmlElement devPare = (XmlElement)resPool.SelectSingleNode("ImageSetterParams");
                    sw.WriteLine(@"[ImageSetter]");
                    base.WriteAttributes(sw, devPare);
                }
                //9.页标
                {
                    XmlElement markPare = (XmlElement)resPool.SelectSingleNode("FZ_MarkParams");
                    sw.WriteLine(@"[MarkInfo]");
                    base.WriteAttributes(sw, markPare);
                    //9.1标准页标
                    {
                        sw.WriteLine(@"[StandardMark]");
                        // The XPath predicate keeps only FZ_Mark elements without FZ_CustomMark0.
                        // The section starts with a Number line and then StandardMarkN lines, each
                        // holding the mark's attributes joined with commas.
                        XmlNodeList nodeList = markPare.SelectNodes("FZ_Mark[not(@FZ_CustomMark0)]");
                        sw.WriteLine("Number=" + nodeList.Count);
                        for (int i = 0; i < nodeList.Count; i++)
                        {
                            XmlElement node = (XmlElement)nodeList.Item(i);
                            sw.WriteLine("StandardMark" + i + "=" + base.GetAttrString(node, ','));
                        }
                    }
                    //9.2自定义页标
                    {
                        sw.WriteLine(@"[CustomMark]");
                        // Indices restart at zero here, matching the CustomMarkN keys WriteJdf
                        // reads. For example, three marks with one custom mark produce
                        // StandardMark Number=2 and CustomMark Number=1 with key CustomMark0.
                        XmlNodeList nodeList = markPare.SelectNodes("FZ_Mark[@FZ_CustomMark0]");
                        sw.WriteLine("Number=" + nodeList.Count);
                        for (int i = 0; i < nodeList.Count; i++)
                        {
                            XmlElement node = (XmlElement)nodeList.Item(i);
                            sw.WriteLine("CustomMark" + i + "=" + base.GetAttrString(node, ','));
                        }
                    }
                }
                // The text is taken before the finally block closes the writer, so closing does
                // not affect the returned string.
                return sw.ToString();
            }
            finally
            {
                sw.Close();
            }
        }
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }

        /// <summary>
        /// Rebuilds the colorant order from a section made of a Number key plus SeparationSpecN
        /// keys. Each key becomes one SeparationSpec child whose SeparationName is the key's value.
        /// </summary>
        private void SaveColorOrder(XmlElement parentNode, Hashtable table)
        {
            // RemoveAll drops the existing children and attributes, so saving again replaces the
            // order instead of appending to it.
            parentNode.RemoveAll();
            int num = int.Parse((string)table["Number"]);
            // Children are appended in index order, so Number=3 yields SeparationSpec0,
            // SeparationSpec1 and SeparationSpec2 as the first, second and third entries.
            for (int i = 0; i < num; i++)
            {
                XmlElement sep = parentNode.OwnerDocument.CreateElement("SeparationSpec");
                String name = (String)table["SeparationSpec" + i];
                sep.SetAttribute("SeparationName", name);
                parentNode.AppendChild(sep);
            }
        }
    }
}
