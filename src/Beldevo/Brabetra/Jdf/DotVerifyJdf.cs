/*
 * Defines the JDF wrapper registered under key 46 for a combined imposition, ripping and
 * image-setting job. CreateMinimal builds the skeleton with its parameter nodes. PrepareCommit
 * later adds the run lists and hands the writing of the actual resources to the resource handler
 * registered under key 2. The delegate passed to ExtPoint.InitCall returns false while the wrapper
 * packager cannot be found, and true once registration is done.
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

namespace Beldevo.Brabetra.Jdf
{
	
[ElecrocExtension]
public class DotVerifyJdf : OutputJdf
{
	private static void ExtMain(IKeyedFactory<Type, object> hub)
	{
		ExtPoint.InitCall(delegate(){
			var wrappers = hub.Find<IKeyedPackager<int, JdfWrapper>>();
			if(null == wrappers) return false;

			wrappers.Register(46, new DotVerifyJdf());
			return true;
		});
	}

	public override XmlElement CreateMinimal()
	{
		XmlElement root = JdfWrapper.LoadJDFMinimal();
		JdfXML xml = new JdfXML(root);
		XmlElement jdfNode = xml.CreateJDFNode();

		jdfNode.SetAttribute("Type","Combined");
		jdfNode.SetAttribute("Types","Imposition Ripping ImageSetting");

		// Each CreateParamNode call returns the new node, so param is reused to tag it. Every node
		// except JtpType gets a CombinedProcessType naming one of the combined process types, and
		// the nodes take the identifiers Link99 to Link105 in sequence.
		XmlElement param = xml.CreateParamNode("JtpType", "Link99");
		param.SetAttribute("JtpType2","0");

		param = xml.CreateParamNode("Media", "Link100");
		param.SetAttribute("CombinedProcessType","Ripping");

		param = xml.CreateParamNode("RenderingParams", "Link101");
		param.SetAttribute("CombinedProcessType","Ripping");

		param = xml.CreateParamNode("ColorantControl", "Link102");
		param.SetAttribute("CombinedProcessType","Ripping");

		param = xml.CreateParamNode("SeparationControlParams", "Link103");
		param.SetAttribute("CombinedProcessType","Ripping");

		param = xml.CreateParamNode("ScreeningParams", "Link104");
		param.SetAttribute("CombinedProcessType","Ripping");
		
		param = xml.CreateParamNode("ImageSetterParams", "Link105");
		param.SetAttribute("CombinedProcessType","ImageSetting");
		return root;
	}

	public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
	{
		JdfXML jdfXml = new JdfXML(root);

		// The in_Page input run list is created before the handler call, and both output run lists
		// are created after it.
		XmlElement runList = jdfXml.CreateRunlist("in_Page", "available", "input");
		runList.SetAttribute("ProcessUsage","Document");
		runList.SetAttribute("CombinedProcessType","Ripping");

		// The packager comes from the global services rather than from the hub given to ExtMain;
		// if it is missing, the next line throws NullReferenceException. Make(2) selects the
		// handler keyed 2.
		Beldevo.Collections.IKeyedPackager<int, Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler> hdl = Beldevo.Brabetra.ExtPoint.Services.Find<IKeyedPackager<int, Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler>>();
		Beldevo.Brabetra.Jdf.Accessor.IResourceJDFHandler jdf = hdl.Make(2);
		jdf.WriteJDF(root, res);

		// out_Dot is the extra output resource of this wrapper; out_Page is declared the same way
		// as in the double-burn and normalizer wrappers.
		runList = jdfXml.CreateRunlist("out_Dot", "unavailable", "output");	//dot增加输出资源
		runList.SetAttribute("ProcessUsage","Document");
		runList.SetAttribute("CombinedProcessType","Ripping");
		runList = jdfXml.CreateRunlist("out_Page", "unavailable", "output");


		runList.SetAttribute("ProcessUsage","Document");
		runList.SetAttribute("CombinedProcessType","Ripping");
	}	

	public override void WriteJdf(string param, XmlElement root)
	{
	}
	
    public override string ReadJdf(XmlElement root)
	{	
		return "";
    }

	protected override void WriteOtherParam(INIFileAccessor iniFile, XmlElement resPool)
	{
	}

	protected override void ReadOtherParam(XmlNode resPool, TextWriter writer)
	{
	}

	public override void ResolveExtLink(XmlElement root, string JobPath)
	{
	}

	private void SaveSelector(XmlElement parentNode, Hashtable table)
	{
	}

	private void WriteSelector(TextWriter writer, XmlElement parentNode)
	{
	}
}

}
