/*
 * Builds and converts the JDF ticket for job type 169, which is registered with the JdfWrapper
 * packager through ExtPoint.InitCall. CreateMinimal makes a Combined JDF node with eight parameter
 * nodes linked Link101 to Link108, and PrepareCommit adds the input resources. ReadJdf and
 * WriteJdf translate between those parameter nodes and INI text, one section per node, in the same
 * order. ReadJdf first writes the response fields listed in responseRes. WriteJdf copies each INI
 * section onto its node, then forces fixed font-embedding values. The auto-number set travels as
 * numbered NumberParams keys.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class IndigoJdf : JdfWrapper
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            // The callback reports false while the JdfWrapper packager is missing, and true once
            // IndigoJdf has been registered under 169.
            ExtPoint.InitCall(() =>
            {
                var p2 = hub.Find<IKeyedPackager<int, JdfWrapper>>();
                if (p2 == null) return false;
                p2.Register(169, new IndigoJdf());
                return true;
            });
        }

        #region Write

        public override XmlElement CreateMinimal()
        {
            // The minimal template is loaded before the JDF node is created on it. Every parameter
            // node below gets CombinedProcessType Ripping, and link IDs are assigned in this fixed
            // order from Link101 to Link108.
            XmlElement root = LoadJDFMinimal();
            JdfXML acc = new JdfXML(root);
            XmlElement jdfnode = acc.CreateJDFNode();
            jdfnode.SetAttribute("ID", "JTP4");
            jdfnode.SetAttribute("Type", "Combined");
            // basset param
            XmlElement paramElement = acc.CreateParamNode("JTPParams_BasicSet", "Link101");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");

            //  JTPParams_Rip  
            paramElement = acc.CreateParamNode("JTPParams_Rip", "Link102");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");

            //JTPParams_ColorCorrection  
            paramElement = acc.CreateParamNode("JTPParams_ColorCorrection", "Link103");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");

            //  image  
            paramElement = acc.CreateParamNode("JTPParams_Image", "Link104");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");

            paramElement = acc.CreateParamNode("FontParams", "Link105");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");


            // advanced  
            paramElement = acc.CreateParamNode("JTPParams_Advanced", "Link106");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");


            //AutoNumber , 
            paramElement = acc.CreateParamNode("JTPParams_AutoNumber", "Link107");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");


            // LayoutPlan  
            paramElement = acc.CreateParamNode("JTPParams_LayoutPlan", "Link108");
            paramElement.SetAttribute("CombinedProcessType", "Ripping");
            return root;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {
            var doc = new JdfXML(root);
            // The resources are handed to OutputJdf.PrepareInput with its flag set to true.
            OutputJdf.PrepareInput(doc, res, true);
        }

        #endregion
        #region Res
        /// <summary>
        /// jdf2ini: StringWriter-ini
        /// </summary>
        public override string ReadJdf(XmlElement root)
        {
            // rootRes is used only to find FontParams. The other parameter nodes are found from
            // root through GetCurrentChildNode.
            var rootRes = (XmlElement)root.SelectSingleNode("ResourcePool");
            StringWriter writerPDF = new StringWriter();
            // The fixed response fields are written before any parameter section, so they lead the
            // returned text.
            responseRes(writerPDF);
            try
            {
                //|| jdf取出ini 
                XmlElement jdfNode = (XmlElement)root.SelectSingleNode("JDF");

                // Each parameter node becomes an INI section named after its element, in the order
                // WriteJdf reads them back.
                XmlElement paramNode = GetCurrentChildNode(root, "JTPParams_BasicSet");
                WriteAttributes(writerPDF, paramNode, "JTPParams_BasicSet");

                XmlElement ripNode = GetCurrentChildNode(root, "JTPParams_Rip");
                WriteAttributes(writerPDF, ripNode, "JTPParams_Rip");

                XmlElement colorNode = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                WriteAttributes(writerPDF, colorNode, "JTPParams_ColorCorrection");

                XmlElement imageNode = GetCurrentChildNode(root, "JTPParams_Image");
                WriteAttributes(writerPDF, imageNode, "JTPParams_Image");

                // Repeated imports can leave several FontParams nodes under ResourcePool, and only
                // the last in document order is used. With three matches, Item(2) is chosen. At
                // least one FontParams node is expected here.
                var fontParams = rootRes.SelectNodes("FontParams");
                //有个坑，老ini没有，都在新ini, 而jdf中应该会导进去很多个，
                XmlElement fontNode = (XmlElement)fontParams.Item(fontParams.Count - 1);
                WriteAttributes(writerPDF, fontNode, "FontParams");

                // The default substitute font is a child of the chosen FontParams node and gets
                // its own section right after it.
                XmlElement defaultFontNode = (XmlElement)fontNode.SelectSingleNode("FZ_DefaultSubstituteFont");
                WriteAttributes(writerPDF, defaultFontNode, "FZ_DefaultSubstituteFont");

                //新加
                XmlElement advancedParam = GetCurrentChildNode(root, "JTPParams_Advanced");
                WriteAttributes(writerPDF, advancedParam, "JTPParams_Advanced");

                XmlElement autoNumberParams = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                WriteAttributes(writerPDF, autoNumberParams, "JTPParams_AutoNumber");

                // The number set sits under the auto-number node and is written as numbered keys
                // instead of as attributes.
                XmlElement numberSetNode = (XmlElement)autoNumberParams.SelectSingleNode("AutoNumber_NumberSet");
                writeNumberListAttributes(writerPDF, numberSetNode);

                XmlElement layoutPlanParams = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                WriteAttributes(writerPDF, layoutPlanParams, "JTPParams_LayoutPlan");


            }
            finally
            {
                // StringWriter keeps its buffer after Close, so ToString below still returns the
                // written text.
                writerPDF.Close();
            }

            return writerPDF.ToString();
        }



        /// <summary>
        /// .ini jdf
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            // The INI text is parsed from a StringReader, which is closed in finally even if
            // copying a section throws.
            StringReader reader = new StringReader(param);
            INIFileAccessor ini = new INIFileAccessor(reader);
            try
            {
                XmlElement rootRes = GetChildNode(root, "ResourcePool");
                System.Collections.Hashtable htSection = null;
                XmlElement jdfNode = GetChildNode(root, "JDF");
                htSection = ini.GetSection("JDF");

                // Each INI section is copied onto the node of the same name through
                // SaveAttributes, in the same order that ReadJdf writes them.
                XmlElement basicParam = GetCurrentChildNode(root, "JTPParams_BasicSet");
                htSection = ini.GetSection("JTPParams_BasicSet");
                SaveAttributes(basicParam, htSection);

                XmlElement ripNode = GetCurrentChildNode(root, "JTPParams_Rip");
                htSection = ini.GetSection("JTPParams_Rip");
                SaveAttributes(ripNode, htSection);

                XmlElement colorNode = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                htSection = ini.GetSection("JTPParams_ColorCorrection");
                SaveAttributes(colorNode, htSection);

                XmlElement imageNode = GetCurrentChildNode(root, "JTPParams_Image");
                htSection = ini.GetSection("JTPParams_Image");
                SaveAttributes(imageNode, htSection);

                //jdf新导入时会多次，素以取最后的一个值为准，把前面的都替代
                var fontParams = rootRes.SelectNodes("FontParams");
                XmlElement fontNode = (XmlElement)fontParams.Item(fontParams.Count - 1);
                htSection = ini.GetSection("FontParams");
                SaveAttributes(fontNode, htSection);

                //字体默认
                fontNode.SetAttribute("NeverEmbed", "Null");
                fontNode.SetAttribute("AlwaysEmbed", "AllFonts");
                fontNode.SetAttribute("FZ_FontSubstituteTable", "");
                fontNode.SetAttribute("FZ_IgnoreAbsentChar", "false");

                //ini文件不带这段时，从xml取出来,
                XmlElement defaultFontNode = GetChildNode(fontNode, "FZ_DefaultSubstituteFont");
                htSection = ini.GetSection("FZ_DefaultSubstituteFont");
                SaveAttributes(defaultFontNode, htSection);

                XmlElement advancedParams = GetCurrentChildNode(root, "JTPParams_Advanced");
                htSection = ini.GetSection("JTPParams_Advanced");
                SaveAttributes(advancedParams, htSection);

                XmlElement autoNumberParams = GetCurrentChildNode(root, "JTPParams_AutoNumber");
                htSection = ini.GetSection("JTPParams_AutoNumber");
                SaveAttributes(autoNumberParams, htSection);

                // The number list is rebuilt from the AutoNumber_NumberSet section instead of
                // going through SaveAttributes.
                XmlElement autoNumberValueList = GetChildNode(autoNumberParams, "AutoNumber_NumberSet");
                htSection = ini.GetSection("AutoNumber_NumberSet");
                SaveNumberListAttributes(autoNumberValueList, htSection);

                XmlElement layoutPlanParams = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                htSection = ini.GetSection("JTPParams_LayoutPlan");
                SaveAttributes(layoutPlanParams, htSection);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Creates AutoNumber_NumberValue children through CreateChildNode, one for each entry in
        /// the section. Keys are read as NumberParams0 up to NumberParams(Count-1), so a two-entry
        /// section yields children carrying the values of NumberParams0 and NumberParams1. When the
        /// section is absent and table is null, one child with an empty NumberParams attribute is
        /// created.
        /// </summary>
        protected void SaveNumberListAttributes(XmlElement listNode, Hashtable table)
        {
            XmlElement thisNode = null;
            //保存新版本，为防止原有的Jdf中可能存有内容
            if (table == null)
            {
                thisNode = CreateChildNode(listNode, "AutoNumber_NumberValue");
                thisNode.SetAttribute("NumberParams", "");
            }
            else
            {
                for (int i = 0; i < table.Count; i++)
                {
                    string attrString = (string)table[string.Format("NumberParams{0}", i)];
                    thisNode = CreateChildNode(listNode, "AutoNumber_NumberValue");
                    thisNode.SetAttribute("NumberParams", attrString);
                }
            }
        }

        /// <summary>
        /// Writes an [AutoNumber_NumberSet] section with one NumberParamsN= line per child,
        /// numbered from 0 in document order. For example, two children give NumberParams0= and
        /// NumberParams1=, each followed by GetAttrString's result for that child. Nothing is
        /// written when the node is null. The foreach casts every child to XmlElement, so the
        /// children must all be elements.
        /// </summary>
        protected void writeNumberListAttributes(TextWriter writer, XmlElement xmlNode)
        {
            if (xmlNode != null)
            {
                writer.WriteLine("[AutoNumber_NumberSet]");
                int paramnum = 0;
                string attrString;
                foreach (XmlElement elem in xmlNode.ChildNodes)
                {
                    attrString = String.Format("NumberParams{0}=", paramnum);
                    attrString += GetAttrString(elem, "NumberParams=");
                    writer.WriteLine(attrString);
                    paramnum++;
                }
            }
        }

        #endregion

        /// <summary>
        /// Hands a fixed list of nineteen field names, in this order, to responseParamList with the
        /// same writer. ReadJdf calls this before writing any parameter section.
        /// </summary>
        private void responseRes(StringWriter writer)
        {
            ArrayList info = new ArrayList();
            info.Add("InputTray");
            info.Add("OutputTray");
            info.Add("PrintSize");
            info.Add("Duplex");
            info.Add("Resolution");
            info.Add("ColorMode");
            info.Add("FormParam");
            info.Add("OverPrintMode");
            info.Add("ShadingQuality");
            info.Add("ColorIntent");
            info.Add("InkAmount");
            info.Add("DeviceFrequency");
            info.Add("NamePolicy");
            info.Add("PaperType");
            info.Add("ServerName");
            info.Add("ColorantOrder");
            info.Add("Priority");
            info.Add("Sep");
            info.Add("ScreenAngle");

            responseParamList(writer, info);
        }

        /// <summary>
        /// Leaves the document unchanged, and JobPath is ignored.
        /// </summary>
        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
            //不支持外链
        }
    }
}
