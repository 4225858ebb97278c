/*
 * Registers a JDF wrapper for the SMO product and converts its print settings between INI-style
 * text and nine parameter elements in the JDF. CreateMinimal builds a combined JDF with those
 * elements, and WriteJdf and ReadJdf move INI sections onto them and back, looking each element up
 * by name. Cover sheets, output marks and number sets are not flat attribute lists. Paired helpers
 * turn them into child elements on write and back into enable flags and indexed keys on read.
 * ReadJdf also puts a device parameter list ahead of the parameter sections.
 */
namespace Beldevo.Brabetra.Jdf
{
	using System;
	using System.Xml;
	using System.IO;
	using System.Text;
	using Beldevo.Brabetra.Util;
	using Beldevo.Brabetra.Stock;
	using System.Collections;
	using System.Collections.Generic;
	using Beldevo.Collections;
	using Beldevo.Brabetra;
    using Beldevo.Brabetra.Jdf.Accessor;

	[ElecrocExtension]
	public class OKIC910Jdf: JdfWrapper
	{
        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
			// Returns false while the wrapper registry is not found, and true once this wrapper is
			// registered under the SMO product ID.
			ExtPoint.InitCall(delegate
			{
				var finder = hub.Find<Beldevo.Collections.IKeyedPackager<int, JdfWrapper>>();
				if (finder == null)
					return false;

				finder.Register((int)AppProductID.SMO, new OKIC910Jdf());
				return true;
			});
        }

		public override System.Xml.XmlElement CreateMinimal()
		{
			XmlElement docMinimal = LoadJDFMinimal();
			JdfXML jdf = new JdfXML(docMinimal);

			XmlElement jdfNode = jdf.CreateJDFNode();
			jdfNode.SetAttribute("ID", "JTP7");
			jdfNode.SetAttribute("Type", "Combined");
		
			XmlElement node;
			// The nine parameter elements get link IDs Link101 to Link109 in this order, and each
			// is marked for the ripping process.
			node = jdf.CreateParamNode("JTPParams_BasicSet", "Link101");
			node.SetAttribute("CombinedProcessType","Ripping");

			node = jdf.CreateParamNode("JTPParams_Rip", "Link102");
			node.SetAttribute("CombinedProcessType","Ripping");

			node = jdf.CreateParamNode("JTPParams_Image", "Link103");
			node.SetAttribute("CombinedProcessType","Ripping");

			node = jdf.CreateParamNode("Konica_Covers", "Link104");
			node.SetAttribute("CombinedProcessType","Ripping");

			node = jdf.CreateParamNode("JTPParams_Advanced", "Link105");
			node.SetAttribute("CombinedProcessType","Ripping");

			node = jdf.CreateParamNode("JTPParams_AutoNumber", "Link106");
			node.SetAttribute("CombinedProcessType","Ripping");

			node = jdf.CreateParamNode("JTPParams_ColorCorrection", "Link107");
			node.SetAttribute("CombinedProcessType","Ripping");
			
			node = jdf.CreateParamNode("JTPParams_LayoutPlan", "Link108");
			node.SetAttribute("CombinedProcessType","Ripping");
			
			node = jdf.CreateParamNode("JTPParams_DeviceSelect", "Link109");
			node.SetAttribute("CombinedProcessType","Ripping");

			return docMinimal;
		}


		public override void PrepareCommit(System.Xml.XmlElement root, System.Collections.Generic.IEnumerable<IResource> res)
		{
			JdfXML jdf = new JdfXML(root);
			OutputJdf.PrepareInput(jdf, res, true);
		}


		public override void ResolveExtLink(XmlElement root, string	JobPath)
		{
		}
	
		/// <summary>
		/// Writes the device parameter list first, then each parameter section in the same order
		/// WriteJdf reads them. The cover, output-mark and number-set subsections follow right
		/// after their parent section.
		/// </summary>
		public override string ReadJdf(XmlElement root)
		{
			XmlElement resourcePool   = (XmlElement)root.SelectSingleNode("ResourcePool");
			StringWriter writer = new StringWriter();
			// This runs before the try block, so its output always leads the returned text.
			responseRes(writer);
			try
			{
				XmlElement jdfNode = (XmlElement)root.SelectSingleNode("JDF");

				XmlElement node;
				node = GetCurrentChildNode(root, "JTPParams_BasicSet");
				WriteAttributes(writer, node, "JTPParams_BasicSet");

				node = GetCurrentChildNode(root, "JTPParams_Rip");
				WriteAttributes(writer, node, "JTPParams_Rip");

				node = GetCurrentChildNode(root, "JTPParams_Image");
				WriteAttributes(writer, node, "JTPParams_Image");

				XmlElement nodeCover = GetCurrentChildNode(root, "Konica_Covers");
				WriteAttributes(writer, nodeCover, "Konica_Covers");
				// Adds a Konica_SubCovers section built from the child elements
				// SaveCoverListAttributes created.
				writeCoverListAttributes(writer, nodeCover);

				XmlElement nodeAdv = GetCurrentChildNode(root, "JTPParams_Advanced");
				WriteAttributes(writer, nodeAdv, "JTPParams_Advanced");
				writeOutputMarkListAttributes(writer, nodeAdv);

				XmlElement nodeNum = GetCurrentChildNode(root, "JTPParams_AutoNumber");
				WriteAttributes(writer, nodeNum, "JTPParams_AutoNumber");
				// The number set is looked up directly under the AutoNumber element. If it is
				// absent, the cast yields null and the helper writes nothing for it.
				XmlElement nodeNumList = (XmlElement)nodeNum.SelectSingleNode("AutoNumber_NumberSet");
				writeNumberListAttributes(writer, nodeNumList);

				XmlElement nodeCC = GetCurrentChildNode(root, "JTPParams_ColorCorrection");
				WriteAttributes(writer, nodeCC, "JTPParams_ColorCorrection");

				XmlElement LayoutPlan = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
				WriteAttributes(writer, LayoutPlan, "JTPParams_LayoutPlan");

				XmlElement DeviceSelect = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
				WriteAttributes(writer, DeviceSelect, "JTPParams_DeviceSelect");
			}
			finally
			{
				writer.Close();
			}
			
			// The writer is closed before ToString is called. A StringWriter keeps its buffer
			// after Close, so the collected text is still returned.
			return writer.ToString();
		
		}

		/// <summary>
		/// Parses param as INI text and copies each section onto the parameter element of the same
		/// name. The extra subsections written by ReadJdf are routed to the list helpers, so
		/// reading and then writing back reproduces the child elements.
		/// </summary>
		public override void WriteJdf(string param, XmlElement root)
		{
			StringReader reader=new StringReader(param);
			INIFileAccessor aReader = new INIFileAccessor(reader);

			try
			{
				XmlElement resourcePool = GetChildNode(root, "ResourcePool");
				Hashtable table=null;

				XmlElement jdfNode = GetChildNode(root, "JDF");
				table=aReader.GetSection("JDF"); 
				
				XmlElement node = GetCurrentChildNode(root, "JTPParams_BasicSet");
				table=aReader.GetSection("JTPParams_BasicSet"); 
				SaveAttributes(node,table);

				node = GetCurrentChildNode(root, "JTPParams_Rip"); 
				table=aReader.GetSection("JTPParams_Rip"); 
				SaveAttributes(node,table);

				XmlElement nodeImg = GetCurrentChildNode(root, "JTPParams_Image"); 
				table=aReader.GetSection("JTPParams_Image"); 
				SaveAttributes(nodeImg,table);

				XmlElement nodeCover = GetCurrentChildNode(root, "Konica_Covers");
				table=aReader.GetSection("Konica_Covers"); 
				SaveAttributes(nodeCover,table);
				// Cover children come from the separate Konica_SubCovers section, which is the
				// header writeCoverListAttributes emits.
				table=aReader.GetSection("Konica_SubCovers"); 
				SaveCoverListAttributes(nodeCover,table);

				XmlElement nodeAdv = GetCurrentChildNode(root, "JTPParams_Advanced"); 
				table=aReader.GetSection("JTPParams_Advanced"); 
				SaveAttributes(nodeAdv,table);
				// Output marks come from ADVANCED_SubSection, the header
				// writeOutputMarkListAttributes emits.
				table=aReader.GetSection("ADVANCED_SubSection"); 
				SaveOutputMarkListAttributes(nodeAdv,table);

				XmlElement nodeNum = GetCurrentChildNode(root,"JTPParams_AutoNumber");
				table=aReader.GetSection("JTPParams_AutoNumber"); 
				SaveAttributes(nodeNum,table);
				// The number set element sits under the AutoNumber element rather than under the
				// root, matching where ReadJdf looks for it.
				XmlElement nodeNumList = GetChildNode(nodeNum, "AutoNumber_NumberSet"); 
				table=aReader.GetSection("AutoNumber_NumberSet"); 
				SaveNumberListAttributes(nodeNumList, table);

				XmlElement nodeCC = GetCurrentChildNode(root, "JTPParams_ColorCorrection"); 
				table=aReader.GetSection("JTPParams_ColorCorrection"); 
				SaveAttributes(nodeCC,table);

				XmlElement LayoutPlan = GetCurrentChildNode(root, "JTPParams_LayoutPlan");
				table=aReader.GetSection("JTPParams_LayoutPlan"); 
				SaveAttributes(LayoutPlan,table);
	
				XmlElement DeviceSelect = GetCurrentChildNode(root, "JTPParams_DeviceSelect");
				table=aReader.GetSection("JTPParams_DeviceSelect"); 
				SaveAttributes(DeviceSelect,table);
			}
			finally
			{
				// The reader is closed even if saving any section throws.
				reader.Close();
			}
		}
	
		/// <summary>
		/// Passes a fixed list of device parameter names to responseParamList, which writes into
		/// the same writer ReadJdf returns.
		/// </summary>
		private void responseRes(StringWriter writer)
		{
			//写入所有INPUT设备包含的信息
			ArrayList nameList=new ArrayList();
			nameList.Add( "DotShape");
			nameList.Add( "Resolution");
			nameList.Add( "ImageRaster");
			nameList.Add( "OutputMode");
			nameList.Add( "ColorMode");
			nameList.Add( "Rotate");
			nameList.Add( "OverPrintMode");
			nameList.Add( "ShadingQuality");
			nameList.Add( "InputTray");
			nameList.Add( "PaperWeight");
			nameList.Add( "PaperMediumType");
			nameList.Add( "NamePolicy");
			nameList.Add( "OutputTray");
			nameList.Add( "Duplex");
			nameList.Add( "Staple");
			nameList.Add( "PrintOrder");
			nameList.Add( "FoldStitch");
			nameList.Add( "ColorIntent");
			nameList.Add( "InkAmount");
			nameList.Add( "PaperType");
			nameList.Add( "PrintType");
			nameList.Add( "PICoverTray");
			nameList.Add( "Finisher");
			nameList.Add( "InputDevice");
			nameList.Add( "Punch");
			nameList.Add( "PrintMode");
			nameList.Add( "PrintMethod");
			nameList.Add( "PrintSize");
			nameList.Add( "DotShape2");
			nameList.Add( "TargetObject");
			nameList.Add( "FrontMarkType");
			nameList.Add( "BackMarkType");
			nameList.Add( "DeviceFrequency");
			responseParamList(writer, nameList);
			
		}
		
		/// <summary>
		/// Turns the flat Konica_SubCovers keys into child elements of the covers node. A null
		/// table adds nothing. A given table must contain both enable keys, because their values
		/// are compared directly.
		/// </summary>
		protected void SaveCoverListAttributes(XmlElement parentNode,Hashtable table)
		{
			XmlElement node = null;
			if( table != null ) 
			{
				//表纸前
				string value = (string)table["Konica_FrontCoverEnable"];
				// A front cover element, with paper and print type, is created only when the
				// enable flag is exactly "1". Any other value skips it.
				if( value.Equals("1")) 
				{
					XmlElement dataNode= CreateChildNode(parentNode,"Konica_FrontCover");
					
					string paperType = (string)table["Konica_FrontPaperType"];
					string printType = (string)table["Konica_FrontPrintType"];
					dataNode.SetAttribute("Konica_FrontPaperType",paperType);
					dataNode.SetAttribute("Konica_FrontPrintType",printType);
				} 

				//表纸后 
				value = (string)table["Konica_BackCoverEnable"];
				if( value.Equals("1")) 
				{
					XmlElement dataNode= CreateChildNode(parentNode,"Konica_BackCover");

					string paperType = (string)table["Konica_BackPaperType"];
					string printType = (string)table["Konica_BackPrintType"];
					dataNode.SetAttribute("Konica_BackPaperType",paperType);
					dataNode.SetAttribute("Konica_BackPrintType",printType);
				
				} 

				//插页
				value = (string)table["Konica_InsertsCover"];
				// With no inserts key the method stops here, after any cover elements. An empty
				// value adds no inserts element.
				if( value == null ) 
				{
					return;
				}
				
				if( value != "") 
				{
					char[] splitSymbol={'\f'};
					// Insert entries are separated by form feeds and their fields by semicolons.
					// For example, "3;A;B\f7;C;D" gives two Konica_Inserts elements for pages 3
					// and 7, each with its paper and print type. Empty entries, like the one after
					// a trailing form feed, are dropped. Each entry needs at least three fields.
					string[] linkedValues=value.Split(splitSymbol, StringSplitOptions.RemoveEmptyEntries);
					
					XmlElement NumberNode = CreateChildNode(parentNode,"Konica_InsertsCover");
					foreach(string linkedValue in linkedValues) 
					{
						// From here the same separator array holds ';', so each entry is split
						// into its fields.
						splitSymbol[0] =';';
						string[] values= linkedValue.Split(splitSymbol);

						XmlElement insertNode = CreateChildNode(NumberNode,"Konica_Inserts");
						insertNode.SetAttribute("Konica_InsertsPages",values[0]);
						insertNode.SetAttribute("Konica_InsertsPaperType",values[1]);
						insertNode.SetAttribute("Konica_InsertsPrintType",values[2]);
					}
				}
			}
		}
		

	
		/// <summary>
		/// Reverse of SaveCoverListAttributes. It writes the Konica_SubCovers section with each
		/// enable flag set to 1 or 0, depending on whether that cover element exists. It also joins
		/// the inserts back into one form-feed separated value. A null node writes nothing.
		/// </summary>
		protected void writeCoverListAttributes(TextWriter writer,XmlElement xmlNode)
		{
			if( xmlNode!=null ) 
			{
				WriteLine(writer,"[Konica_SubCovers]");
				XmlElement node;
				//表纸前
				node = (XmlElement)xmlNode.SelectSingleNode("Konica_FrontCover");
				if( node != null ) 
				{		
					WriteLine(writer,"Konica_FrontCoverEnable=1");
					WriteLine(writer,"Konica_FrontPaperType="+node.GetAttribute( "Konica_FrontPaperType"));
					WriteLine(writer,"Konica_FrontPrintType="+node.GetAttribute( "Konica_FrontPrintType"));
				}
				else
					WriteLine(writer,"Konica_FrontCoverEnable=0");
				//表纸后
				node = (XmlElement)xmlNode.SelectSingleNode("Konica_BackCover");
				if( node != null ) 
				{		
					WriteLine(writer,"Konica_BackCoverEnable=1");
					WriteLine(writer,"Konica_BackPaperType="+node.GetAttribute( "Konica_BackPaperType"));
					WriteLine(writer,"Konica_BackPrintType="+node.GetAttribute( "Konica_BackPrintType"));
				}
				else
					WriteLine(writer,"Konica_BackCoverEnable=0");

				
				//插入纸
				node = (XmlElement)xmlNode.SelectSingleNode("Konica_InsertsCover");
				// Without an inserts element no Konica_InsertsCover key is written.
				// SaveCoverListAttributes then returns after the cover elements.
				if( node != null ) 
				{		
					StringBuilder strBuilder = new StringBuilder();
					strBuilder.Append("Konica_InsertsCover=");
					XmlNodeList nodeList = node.SelectNodes("Konica_Inserts");
					foreach(XmlElement subNode in nodeList) 
					{
						strBuilder.Append(subNode.GetAttribute("Konica_InsertsPages")).Append(";");
						strBuilder.Append(subNode.GetAttribute("Konica_InsertsPaperType")).Append(";");
						strBuilder.Append(subNode.GetAttribute("Konica_InsertsPrintType"));

						// Every entry, the last included, ends with a form feed. The reading side
						// drops the empty entry this leaves.
						strBuilder.Append("\f");
					}

					WriteLine(writer,strBuilder.ToString());
				}
			}
		}


		/// <summary>
		/// With no section, adds one AutoNumber_NumberValue element with an empty NumberParams.
		/// Otherwise it reads keys NumberParams0, NumberParams1 and so on, up to the table's entry
		/// count. A section of three entries yields three elements, from NumberParams0 to
		/// NumberParams2.
		/// </summary>
		protected void SaveNumberListAttributes(XmlElement listNode ,Hashtable table)
		{
			XmlElement node = null;
			if( table ==null ) 
			{
				node = CreateChildNode(listNode , "AutoNumber_NumberValue");
				node.SetAttribute("NumberParams","");
			} 
			else 
			{ 
				for(int i = 0; i < table.Count; i++) 
				{					
					string linkedValue = (string)table[string.Format("NumberParams{0}",i)];
					node = CreateChildNode(listNode , "AutoNumber_NumberValue");
					node.SetAttribute("NumberParams",linkedValue);
				}
			}
			
		}
		

	
		/// <summary>
		/// Numbers the child elements from 0 in document order, so the written keys match the
		/// indices SaveNumberListAttributes reads back.
		/// </summary>
		protected void writeNumberListAttributes(TextWriter writer , XmlElement xmlNode)
		{
			if( xmlNode != null ) 
			{
				WriteLine(writer,"[AutoNumber_NumberSet]");
				int no = 0 ;
				string strValue ;
				foreach(XmlElement node in xmlNode.ChildNodes)
				{
					strValue = string.Format("NumberParams{0}=",no);
					strValue+= GetAttrString(node,"NumberParams=");
					
					WriteLine(writer,strValue);
					no++;
				}
			}
		}

		/// <summary>
		/// Applies the cover pattern to the ADVANCED_SubSection keys. A front or back mark element,
		/// carrying location, width, height, distance and mark type, is added only when its enable
		/// key is exactly "1". A null table adds nothing, and a given table must contain both
		/// enable keys.
		/// </summary>
		protected void SaveOutputMarkListAttributes(XmlElement parentNode,Hashtable table)
		{
			XmlElement node = null;
			if( table != null ) 
			{	
				
				string value = (string)table["ADVANCED_FrontEnable"];
				if( value.Equals("1")) 
				{
					XmlElement dataNode= CreateChildNode(parentNode,"ADVANCED_FrontMark");
					
					string locate = (string)table["ADVANCED_FrontLocat"];
					string width = (string)table["ADVANCED_FrontWidth"];
					string height = (string)table["ADVANCED_FrontHeight"];
					string distance = (string)table["ADVANCED_FrontDistance"];
					string FrontMarkType	= (string)table["ADVANCED_FrontMarkType"];
					dataNode.SetAttribute("ADVANCED_FrontLocat",locate);
					dataNode.SetAttribute("ADVANCED_FrontWidth",width);
					dataNode.SetAttribute("ADVANCED_FrontHeight",height);
					dataNode.SetAttribute("ADVANCED_FrontDistance",distance);
					dataNode.SetAttribute("ADVANCED_FrontMarkType",FrontMarkType);
				} 

				value = (string)table["ADVANCED_BackEnable"];
				if( value.Equals("1")) 
				{
					XmlElement dataNode= CreateChildNode(parentNode,"ADVANCED_BackMark");

					string locate = (string)table["ADVANCED_BackLocat"];
					string width = (string)table["ADVANCED_BackWidth"];
					string height = (string)table["ADVANCED_BackHeight"];
					string distance = (string)table["ADVANCED_BackDistance"];
					string FrontMarkType	= (string)table["ADVANCED_BackMarkType"];
					dataNode.SetAttribute("ADVANCED_BackLocat",locate);
					dataNode.SetAttribute("ADVANCED_BackWidth",width);
					dataNode.SetAttribute("ADVANCED_BackHeight",height);
					dataNode.SetAttribute("ADVANCED_BackDistance",distance);
					dataNode.SetAttribute("ADVANCED_BackMarkType",FrontMarkType);
				
				} 
			}
		}
		
		/// <summary>
		/// Reverse of SaveOutputMarkListAttributes. It writes each enable flag as 1 with the mark's
		/// five attributes when the mark element exists, and as 0 otherwise.
		/// </summary>
		protected void writeOutputMarkListAttributes(TextWriter writer,XmlElement xmlNode)
		{
			if( xmlNode!=null ) 
			{
				WriteLine(writer,"[ADVANCED_SubSection]");
				XmlElement node;
				node = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_FrontMark");
				if( node != null ) 
				{		
					WriteLine(writer,"ADVANCED_FrontEnable=1");
					WriteLine(writer,"ADVANCED_FrontLocat="+node.GetAttribute( "ADVANCED_FrontLocat"));
					WriteLine(writer,"ADVANCED_FrontWidth="+node.GetAttribute( "ADVANCED_FrontWidth"));	
					WriteLine(writer,"ADVANCED_FrontHeight="+node.GetAttribute( "ADVANCED_FrontHeight"));
					WriteLine(writer,"ADVANCED_FrontDistance="+node.GetAttribute( "ADVANCED_FrontDistance"));
					WriteLine(writer,"ADVANCED_FrontMarkType="+node.GetAttribute( "ADVANCED_FrontMarkType"));
				}
				else
					WriteLine(writer,"ADVANCED_FrontEnable=0");
				node = (XmlElement)xmlNode.SelectSingleNode("ADVANCED_BackMark");
				if( node != null ) 
				{		
					WriteLine(writer,"ADVANCED_BackEnable=1");
					WriteLine(writer,"ADVANCED_BackLocat="+node.GetAttribute( "ADVANCED_BackLocat"));
					WriteLine(writer,"ADVANCED_BackWidth="+node.GetAttribute( "ADVANCED_BackWidth"));	
					WriteLine(writer,"ADVANCED_BackHeight="+node.GetAttribute( "ADVANCED_BackHeight"));
					WriteLine(writer,"ADVANCED_BackDistance="+node.GetAttribute( "ADVANCED_BackDistance"));
					WriteLine(writer,"ADVANCED_BackMarkType="+node.GetAttribute( "ADVANCED_BackMarkType"));
				}
				else
					WriteLine(writer,"ADVANCED_BackEnable=0");
			}
		}
	}
}
