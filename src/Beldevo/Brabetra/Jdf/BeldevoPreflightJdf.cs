/*
 * Registers a JDF wrapper for the preflight product once the wrapper registry can be found. It
 * converts preflight parameters between INI-style text and the BeldevoPreflightParams element in
 * the resource pool. CreateMinimal builds the starting JDF, and PrepareCommit adds input and
 * output page runlists plus the resources. WriteJdf copies INI sections onto a fixed element tree,
 * and ReadJdf walks that tree back into sections, numbering font entries so both directions use
 * the same section names.
 */
namespace Beldevo.Brabetra.Jdf
{
	using System;
	using System.Xml;
	using Beldevo.Brabetra.Util;
	using System.IO;
	using Beldevo.Brabetra.Stock;
	using Beldevo.Brabetra;
	using System.Collections;
	using System.Collections.Generic;
	using Beldevo.Collections;
	using Beldevo.Brabetra.Jdf.Accessor;

	[ElecrocExtension]
	internal class BeldevoPreflightJdf : JdfWrapper
	{
        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
			// Returns false while the wrapper registry is not found, and true once this wrapper is
			// registered under the Pitstop product ID.
			ExtPoint.InitCall(delegate
			{
				var finder = hub.Find<Beldevo.Collections.IKeyedPackager<int, JdfWrapper>>();
				if (finder == null)
					return false;

				finder.Register((int)AppProductID.Pitstop, new BeldevoPreflightJdf());
				return true;
			});
        }

		public override System.Xml.XmlElement CreateMinimal()
		{
			XmlElement docMinimal = LoadJDFMinimal();
			JdfXML jdf = new JdfXML(docMinimal);

			XmlElement jdfNode = jdf.CreateJDFNode();
			jdfNode.SetAttribute("Type", "BeldevoPreflightParams");

			// ReadJdf later expects this element directly under ResourcePool, and section names
			// are built from its name.
			XmlElement node = jdf.CreateParamNode("BeldevoPreflightParams", "Link100");

			return docMinimal;
		}

		public override void PrepareCommit(System.Xml.XmlElement root, System.Collections.Generic.IEnumerable<IResource> res)
		{
			JdfXML jdf = new JdfXML(root);

			XmlElement runlist = jdf.CreateRunlist("in_Page","available","input");
			runlist.SetAttribute("ProcessUsage","Document");
			runlist.SetAttribute("CombinedProcessType","Ripping");

			runlist = jdf.CreateRunlist("out_Page","unavailable","output");
			runlist.SetAttribute("ProcessUsage","Document");
			runlist.SetAttribute("CombinedProcessType","Ripping");

			// The resources themselves are written through the PDF accessor's handler.
			PDFAccessor.Handler().WriteJDF(root,res);
		}
	
		public override void WriteJdf(string param, XmlElement root)
		{
			StringReader reader=new StringReader(param);
			INIFileAccessor aReader = new INIFileAccessor(reader);

			try
			{
				XmlElement resourcePool = GetChildNode(root, "ResourcePool");
				Hashtable table=null;

				string nodeName="BeldevoPreflightParams";
				table=aReader.GetSection(nodeName); 
				XmlElement node = GetChildNode(resourcePool, nodeName); 
				SaveAttributes(node,table);

				// 内容
				string[] subNames = new string[]{
													  "Compatibility|PDFVersion PDFXLevel DocEncodeType",
													  "PageSizes",
													  "PageContents",
													  "PageObjects|Text Line",
													  "ImagePosition",

													  "ImageResolution",
													  "ImageCompression|ColorGrayCompressMode MonoCompressMode JPEGQFactorHigherThan",
													  "ProcessColor",
													  "SpotColor",
													  "ICCColor",
													  
													  "FontType",
													  "FontEmbedding|FontNotEmbeded EmbeddedSubsetFont",
													  "Rendering|HalftoneUsed TransferUsedFor UCRUsedFor BGUsedFor RenderIntentUsed SpecificRenderIntent"
												  };;
				// Each entry is a section name, optionally followed by '|' and space-separated
				// child section names. For example, "FontEmbedding|FontNotEmbeded
				// EmbeddedSubsetFont" fills the FontEmbedding element from its own section, then
				// its two children from sections of the same names.
				foreach(string subName in subNames)
				{
					string[] names = subName.Split('|');

					XmlElement subNode= GetChildNode(node, names[0]); 
					table=aReader.GetSection(names[0]); 
					SaveAttributes(subNode,table);

					// Entries without a child list, such as "PageSizes", stop after their own
					// section.
					if((names.Length == 1) || (names[1].Length == 0)) continue;

					string[] children = names[1].Split(' ');
					foreach(string item in children)
					{
						XmlElement childNode= GetChildNode(subNode, item); 
						table=aReader.GetSection(item); 
						SaveAttributes(childNode,table);
					}
				}

				// 字体
				nodeName="FontNameParam";
				table=aReader.GetSection(nodeName); 
				XmlElement fontParam = GetChildNode(node, nodeName); 
				SaveAttributes(fontParam, table);
				// At most eight font sections are read, FontName0 to FontName7, and each non-empty
				// one becomes a new FontName element. Gaps are not kept: sections FontName0 and
				// FontName2 come back from ReadJdf as FontName0 and FontName1.
				for (int i=0;i<8;i++) 
				{
					nodeName = "FontName";
					table=aReader.GetSection(nodeName + i); 
					if ((table != null) && (table.Count > 0))
					{					
						XmlElement fontName= fontParam.OwnerDocument.CreateElement(nodeName); ;
						fontParam.AppendChild(fontName);
						SaveAttributes(fontName, table);
					}
				}
				
			}
			finally
			{
				// The reader is closed even if saving attributes throws.
				reader.Close();
			}
		}
		
		public override string ReadJdf(XmlElement root)
		{
			StringWriter writer=new StringWriter();
			try
			{
				XmlElement resourcePool   = (XmlElement)root.SelectSingleNode("ResourcePool");
				XmlElement node = (XmlElement)resourcePool.SelectSingleNode("BeldevoPreflightParams");
				RescusiveWriteAttributes(writer,node,"[BeldevoPreflightParams]");

				return writer.ToString();
			}
			finally
			{
				writer.Close();
			}
			
		}
		/// <summary>
		/// Writes the element's bracketed section header and attributes, then recurses into every
		/// child element. Children of FontNameParam get their position appended, so the second
		/// FontName child becomes [FontName1], matching the sections WriteJdf reads.
		/// </summary>
		private void RescusiveWriteAttributes(TextWriter writer, XmlElement paramNode , string sectionName)
		{
			writer.WriteLine( sectionName);
			
			WriteAttributes( writer, paramNode );

			XmlNodeList Nodes=paramNode.ChildNodes;
			if( paramNode.Name == "FontNameParam")
			{
				int i=0;
				foreach( XmlElement node in Nodes ) 
				{		
					RescusiveWriteAttributes( writer, node ,"["+node.Name+i+"]");
					i++;
				}
			}
			else 
			{
				foreach( XmlElement node in Nodes ) 
				{	
					RescusiveWriteAttributes( writer, node ,"["+node.Name+"]");
				}
			}
		}

	
		public override void ResolveExtLink(XmlElement root, string	JobPath)
		{
		}
	
	
		
	}
}
