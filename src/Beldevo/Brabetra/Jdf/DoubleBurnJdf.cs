/*
 * Defines the JDF wrapper registered under key 20 for double-burn jobs and converts its parameters
 * between the JDF tree and INI-style text. CreateMinimal sets up a DoubleBurn node with a single
 * DoubleBurnParams parameter node. PrepareCommit adds the in_Page and out_Page run lists, then
 * lets the resource handler under key 2 write the resources. ReadJdf and WriteJdf mirror each
 * other and use the same section names: DoubleBurnParams, FlowRule and ManualRule. The last two
 * map to children of the DoubleBurnParams node.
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
public class DoubleBurnJdf : JdfWrapper
{
	private static void ExtMain(IKeyedFactory<Type, Object> hub)
	{
		ExtPoint.InitCall(delegate() {
			IKeyedPackager<int, JdfWrapper> s = hub.Find<IKeyedPackager<int, JdfWrapper>>();
			if(s == null) return false;

			s.Register(20, new DoubleBurnJdf());
			return true;
		});
	}

	public override XmlElement CreateMinimal()
	{
		XmlElement root = JdfWrapper.LoadJDFMinimal();
		JdfXML xml = new JdfXML(root);
		XmlElement jdfNode = xml.CreateJDFNode();

		jdfNode.SetAttribute("Type","DoubleBurn");

		XmlElement param = xml.CreateParamNode("DoubleBurnParams", "Link100");

		return root;
	}

	public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
	{
		JdfXML jdfXml = new JdfXML(root);
		XmlElement runList = null;

		// Here both run lists exist before the handler is called.
		runList = jdfXml.CreateRunlist("in_Page", "available", "input");
		runList.SetAttribute("ProcessUsage", "Document");
		runList.SetAttribute("CombinedProcessType", "Ripping");

		runList = jdfXml.CreateRunlist("out_Page", "unavailable", "output");
		runList.SetAttribute("ProcessUsage", "Document");
		runList.SetAttribute("CombinedProcessType", "Ripping");

		Beldevo.Collections.IKeyedPackager<int, Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler> hdl = Beldevo.Brabetra.ExtPoint.Services.Find<IKeyedPackager<int, Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler>>();
		Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler jdf = hdl.Make(2);
		jdf.WriteJDF(root, res);
	}
	
    public override string ReadJdf(XmlElement root)
	{
		StringWriter writer = new StringWriter();
		try
		{
			// SelectSingleNode yields null for a missing node, so ResourcePool and its
			// DoubleBurnParams child must exist or the following calls throw. FlowRule and
			// ManualRule are looked up under DoubleBurnParams, not under the pool.
			XmlElement pool = (XmlElement)root.SelectSingleNode("ResourcePool");
			XmlElement burnNode = (XmlElement)pool.SelectSingleNode("DoubleBurnParams");
			writer.WriteLine("[DoubleBurnParams]");
			this.WriteAttributes(writer, burnNode);
            //Flow规则
			XmlElement flowNode = (XmlElement)burnNode.SelectSingleNode("FlowRule");
			writer.WriteLine("[FlowRule]");
			this.WriteAttributes(writer, flowNode);
            //MANUAL规则

			XmlElement jdfNode = (XmlElement)burnNode.SelectSingleNode("ManualRule");
			writer.WriteLine("[ManualRule]");
			this.WriteAttributes(writer, jdfNode);
		}
		finally
		{
			// Closing a StringWriter keeps its buffered text, so ToString after the finally block
			// still returns everything written.
			writer.Close();
		}

		return writer.ToString();
    }

	public override void ResolveExtLink(XmlElement root, string JobPath)
	{

	}
	
	public override void WriteJdf(string param, XmlElement root)
	{
		StringReader sreader = new StringReader(param);
		// Each section from GetSection is applied with SaveAttributes to the node of the same
		// name, in the same order that ReadJdf emits them.
		INIFileAccessor iniFile = new INIFileAccessor(sreader);

		try
		{
			XmlElement pool = this.GetChildNode(root,"ResourcePool");
			Hashtable table = null;

			XmlElement burnNode = this.GetChildNode(pool,"DoubleBurnParams");
			table = iniFile.GetSection("DoubleBurnParams");
			this.SaveAttributes(burnNode, table);

            //Flow规则
			XmlElement planNode3 = this.GetChildNode(burnNode,"FlowRule");
			table = iniFile.GetSection("FlowRule");
			this.SaveAttributes(planNode3, table);

            //Manual规则
			XmlElement planNode4 = this.GetChildNode(burnNode,"ManualRule");
			table = iniFile.GetSection("ManualRule");
			this.SaveAttributes(planNode4, table);
		}
		finally
		{
			// Only the reader is closed here; the INI accessor built on it is not used after the
			// try block.
			sreader.Close();
		}
	}
}

}
