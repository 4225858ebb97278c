/*
 * Turns INX file resources into Run entries of a JDF document's input run list. ExtMain connects
 * InitJDFHandler to the hub as a server-init event handler. That callback registers a JDFHandler
 * under key 7 in the resource-handler packager. If the packager is not available yet, it
 * subscribes itself to the event's Reinit instead, so registration is attempted again.
 * JDFHandler.WriteJDF reads the shared split-publishing or export settings once and passes them,
 * with each resource, to CreateElement.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Util;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf.Accessor
{
[ElecrocExtension()]
public class InxAccessor
{
	/// <summary>
	/// Returns a new JDFHandler on each call, separate from the instance registered in
	/// InitJDFHandler.
	/// </summary>
	public static IResourceJDFHandler Handler()
	{
		return new JDFHandler();
	}

	private static void InitJDFHandler(object src, ServerInitEventArgs args)
	{
		var hub = Beldevo.Brabetra.ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
		if(null == hub) {
			args.Reinit += InitJDFHandler;
			return;
		}

		hub.Register(7, new JDFHandler());
	}

	private static void ExtMain(IKeyedFactory<Type, Object> hub)
	{
		hub.Connect(new EventHandler<ServerInitEventArgs>(InitJDFHandler));
	}

    /// <summary>
    /// 封装的实现IResourceJDFHandler接口的类，负责处理输入、输出资源和JDF文档的交互
    /// </summary>
	private class JDFHandler : ResourceAccessor
	{
		public override void WriteJDF(XmlElement doc, IEnumerable<IResource> res)
		{
			JdfXML jdfXml = new JdfXML(doc);

			// Runs for every resource are appended to this element by CreateElement.
			XmlElement runList = jdfXml.InputDoc;
			XmlElement resPool = jdfXml.ResourcePool;
			// Selects only a direct child of the resource pool. When it is missing, an
			// ExportRealmParams child must exist, because its FZ_StartNum attribute is read
			// without a null check.
			XmlElement basicSet = resPool.SelectSingleNode("JTPParams_BasicSet") as XmlElement;
			//JTPParams_BasicSet节点为空，说明ResourcePool还没有分批出版相关的参数，
			//而是exportRealm参数，那么将调用ExportRealmParams节点
			string splitCount = string.Empty;
			string pageRange = string.Empty;
			int spitPage = 0;
			string Fz_StartNum = string.Empty;
			if (null == basicSet)
			{
				XmlElement expRealmParams = resPool.SelectSingleNode("ExportRealmParams") as XmlElement;
				Fz_StartNum = expRealmParams.GetAttribute("FZ_StartNum");
			}
			else
			{
				// An empty or absent BASIC_SplitCount becomes 0, and any other non-numeric value
				// makes int.Parse throw. In this branch FZ_StartNum stays empty; in the other
				// branch the page range stays empty and the split count stays 0.
				splitCount = string.IsNullOrEmpty(basicSet.GetAttribute("BASIC_SplitCount")) ? "0" : basicSet.GetAttribute("BASIC_SplitCount");
				spitPage = int.Parse(splitCount);
				pageRange = basicSet.GetAttribute("BASIC_PageRange");

			}
			// Every element of res is cast to InxFile, so any other resource type throws
			// InvalidCastException; all runs share the same three setting values.
			foreach (InxFile inx in res)
			{
				CreateElement(runList, inx, pageRange, spitPage, Fz_StartNum);
			}
		}

		public static XmlElement CreateElement(XmlElement Runlist, InxFile inx, string PageRange, int PageSplit, string ExportInx)
		{
			XmlElement runElement = Runlist.OwnerDocument.CreateElement("Run");
			XmlElement runSeparationElement = Runlist.OwnerDocument.CreateElement("RunSeparation");
			XmlElement layoutElement = Runlist.OwnerDocument.CreateElement("LayoutElement");
			XmlElement fileSpec = Runlist.OwnerDocument.CreateElement("FileSpec");
			runElement.AppendChild(runSeparationElement);
			runSeparationElement.AppendChild(layoutElement);
			layoutElement.AppendChild(fileSpec);
			string path = inx.DBRow.Name;
			int pos1 = path.IndexOf("INX");
			// Takes the path from the first "INX" onward: "D:\data\INX\JOB\a.inx" gives
			// "INX\JOB\a.inx", which splits into INX, JOB and a.inx, so JobSource is JOB. A path
			// without "INX" makes Substring throw.
			string JobSource = path.Substring(pos1).Split('\\')[1];//JOB或CS
			// The job ID is formatted as 8 lowercase hex digits, so JobID 255 with the path above
			// yields 000000ff\INX\JOB\a.inx.
			string filename = string.Format("{0:x8}\\INX\\{1}\\{2}", inx.DBRow.JobID, JobSource, Path.GetFileName(path));
			fileSpec.SetAttribute("FileName", filename);
			layoutElement.SetAttribute("ResID", inx.DBRow.ID.ToString());
			// ResType 7 is the same key this handler is registered under.
			layoutElement.SetAttribute("ResType", 7.ToString());
			fileSpec.SetAttribute("PageRange", PageRange);
			fileSpec.SetAttribute("OutputSplitPage", PageSplit.ToString());
			fileSpec.SetAttribute("ExportInx", ExportInx);//增加数据库中的导出画报页码
			Runlist.AppendChild(runElement);
			return layoutElement;
		}
	}
}

}
