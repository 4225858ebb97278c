/*
 * Defines the JDF wrapper registered under key 100 that combines PDL-to-PostScript conversion,
 * PostScript-to-PDF conversion and preview generation, and converts its settings between JDF and
 * INI-style text. CreateMinimal creates four parameter nodes, each tagged with a combined process
 * type. PrepareCommit adds the in_Pdl input and out_Page output run lists and passes the resources
 * to the handler registered under key 1. WriteJdf and ReadJdf share one mapping of INI sections to
 * nodes. The JDF section maps to the JDF element's Types. FZ_PDLToPSConversion, PSToPDFConversion
 * and Font map to the matching Params nodes in the pool. Advanced and ThinPDF map to children of
 * PSToPDFConversionParams, and FZ_DefaultSubstituteFont maps to a child of FontParams.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Collections;

using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf.Accessor;

namespace Beldevo.Brabetra.Jdf
{

[ElecrocExtension]
public class NormalizerJdf : JdfWrapper
{
	private static void ExtMain(IKeyedFactory<Type, Object> hub)
	{
		ExtPoint.InitCall(delegate() {
			IKeyedPackager<int, JdfWrapper> s = hub.Find<IKeyedPackager<int, JdfWrapper>>();
			if(s == null) return false;

			s.Register(100, new NormalizerJdf());
			return true;
		});
	}

	public override XmlElement CreateMinimal()
	{
		XmlElement root = JdfWrapper.LoadJDFMinimal();
		JdfXML xml = new JdfXML(root);
		XmlElement jdfNode = xml.CreateJDFNode();

		jdfNode.SetAttribute("Type","Combined");
		// This is the starting list; WriteJdf replaces it with the normalizertype value from the
		// INI text.
		jdfNode.SetAttribute("Types","FZ_PDLToPSConversion PSToPDFConversion PreviewGeneration");

		XmlElement param = xml.CreateParamNode("FZ_PDLToPSConversionParams", "Link100");
		param.SetAttribute("CombinedProcessType","FZ_PDLToPSConversion");
		param = xml.CreateParamNode("PSToPDFConversionParams", "Link101");
		param.SetAttribute("CombinedProcessType","PSToPDFConversion");

		param = xml.CreateParamNode("FontParams", "Link102");
		param.SetAttribute("CombinedProcessType","PSToPDFConversion");

		param = xml.CreateParamNode("PreflightProfile", "Link103");
		param.SetAttribute("CombinedProcessType","Preflight");

		return root;
	}

	public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
	{
		JdfXML jdfXml = new JdfXML(root);
		XmlElement runList = null;

		runList = jdfXml.CreateRunlist("in_Pdl", "available", "input");
		runList.SetAttribute("ProcessUsage","Document");
		// Each run list is tagged with a sub-process: the PDL input with FZ_PDLToPSConversion and
		// the page output with PSToPDFConversion.
		runList.SetAttribute("CombinedProcessType","FZ_PDLToPSConversion");
		runList = jdfXml.CreateRunlist("out_Page", "unavailable", "output");
		runList.SetAttribute("ProcessUsage","Document");
		runList.SetAttribute("CombinedProcessType","PSToPDFConversion");

		Beldevo.Collections.IKeyedPackager<int, Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler> hdl = Beldevo.Brabetra.ExtPoint.Services.Find<IKeyedPackager<int, Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler>>();
		// Key 1 selects a different resource handler from the key 2 used by the double-burn and
		// dot-verify wrappers.
		Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler jdf = hdl.Make(1);
		jdf.WriteJDF(root, res);
	}
	
	public override void WriteJdf(string param, XmlElement root)
	{
		StringReader sreader = new StringReader(param);
		INIFileAccessor iniFile = new INIFileAccessor(sreader);

		try
		{
			XmlElement pool = this.GetChildNode(root,"ResourcePool");
			Hashtable table = null;
			//节点JDF里面的属性normalizertype
			XmlElement jdfNode = this.GetChildNode(root, "JDF");
			// The INI key normalizertype becomes the JDF element's Types attribute, and ReadJdf
			// writes it back under the same key.
			table = iniFile.GetSection("JDF");
			jdfNode.SetAttribute("Types", (string)table["normalizertype"]);

			XmlElement pdfParamNode1 = this.GetChildNode(pool,"FZ_PDLToPSConversionParams");
			table = iniFile.GetSection("FZ_PDLToPSConversion");
			this.SaveAttributes(pdfParamNode1, table);

			XmlElement pdfParamNode2 = this.GetChildNode(pool,"PSToPDFConversionParams");
			table = iniFile.GetSection("PSToPDFConversion");
			this.SaveAttributes(pdfParamNode2, table);

			// AdvancedParams and ThinPDFParams are looked up under PSToPDFConversionParams, so
			// that node has to be resolved first.
			XmlElement pdfParamNode3 = this.GetChildNode(pdfParamNode2,"AdvancedParams");
			table = iniFile.GetSection("Advanced");
			this.SaveAttributes(pdfParamNode3, table);
			// This is set after SaveAttributes, so PreserveOPIComments ends up true whatever the
			// Advanced section contained.
			pdfParamNode3.SetAttribute("PreserveOPIComments","true");

			XmlElement pdfParamNode4 = this.GetChildNode(pdfParamNode2,"ThinPDFParams");
			table = iniFile.GetSection("ThinPDF");
			this.SaveAttributes(pdfParamNode4, table);

			XmlElement fontParamsNode = this.GetChildNode(pool,"FontParams");
			table = iniFile.GetSection("Font");
			this.SaveAttributes(fontParamsNode, table);
			// These two fixed values overwrite any NeverEmbed or AlwaysEmbed taken from the Font
			// section, because SetAttribute replaces an existing attribute of the same name.
			fontParamsNode.SetAttribute("NeverEmbed","Null");
			fontParamsNode.SetAttribute("AlwaysEmbed","AllFonts");

			XmlElement defaultFont = this.GetChildNode(fontParamsNode,"FZ_DefaultSubstituteFont");
			table = iniFile.GetSection("FZ_DefaultSubstituteFont");
			this.SaveAttributes(defaultFont, table);
		}
		finally
		{
			sreader.Close();
		}
	}

    public override string ReadJdf(XmlElement root)
	{
		// ResourcePool is fetched outside the try block. The sections are then written under the
		// same names, and in the same order, that WriteJdf reads.
		XmlElement pool = (XmlElement)root.SelectSingleNode("ResourcePool");
		StringWriter writer = new StringWriter();
		try
		{
			//JDF属性
			writer.WriteLine("[JDF]");
			XmlElement jdfNode = (XmlElement)root.SelectSingleNode("JDF");
			// Only the Types attribute of the JDF element is emitted, under the key
			// normalizertype, rather than all of its attributes.
			writer.WriteLine("normalizertype=" + jdfNode.GetAttribute("Types"));

			XmlElement jdfNode1 = (XmlElement)pool.SelectSingleNode("FZ_PDLToPSConversionParams");
			writer.WriteLine("[FZ_PDLToPSConversion]");
			this.WriteAttributes(writer, jdfNode1);

			XmlElement Node2 = (XmlElement)pool.SelectSingleNode("PSToPDFConversionParams");
			writer.WriteLine("[PSToPDFConversion]");
			this.WriteAttributes(writer, Node2);

			XmlElement jdfNode3 = (XmlElement)Node2.SelectSingleNode("AdvancedParams");
			writer.WriteLine("[Advanced]");
			this.WriteAttributes(writer, jdfNode3);

			XmlElement jdfNode4 = (XmlElement)Node2.SelectSingleNode("ThinPDFParams");
			writer.WriteLine("[ThinPDF]");
			this.WriteAttributes(writer, jdfNode4);

			XmlElement fontNode = (XmlElement)pool.SelectSingleNode("FontParams");
			writer.WriteLine("[Font]");
			this.WriteAttributes(writer, fontNode);

			XmlElement defaultFont = (XmlElement)fontNode.SelectSingleNode("FZ_DefaultSubstituteFont");
			writer.WriteLine("[FZ_DefaultSubstituteFont]");
			this.WriteAttributes(writer, defaultFont);
		}
		finally
		{
			// The closed StringWriter still holds its text, so the ToString below returns the
			// complete INI output.
			writer.Close();
		}

		return writer.ToString();
    }
	
	public override void ResolveExtLink(XmlElement root, string JobPath)
	{

	}

}

}
