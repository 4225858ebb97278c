/*
 * Holds the per-work-item parameters handed to the PDF color engine, all gathered in one
 * PDFColorItem. PIProcParam creates a PDFParam, installs the callback chain and the ticket, then
 * calls ParseParam to fill in the file paths and the spot-color table from the operation XML. PCCB
 * is the callback the engine calls into: it turns codes into messages and answers spot-color
 * lookups from the ticket's parameters.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using Beldevo.PDFColor;
using Beldevo.Collections;
using Beldevo.Workflow;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFColor;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFTools;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
	/// <summary>
	/// “PDF-Color”功能参数
	/// </summary>
	[Serializable]
	public class PDFParam : BasePDFParam
	{
		/// <summary>
		/// The engine input that every setter below fills; it is exposed through Item.
		/// </summary>
		PDFColorItem item;
		/// <summary>
		/// 重设组件的基本参数
		/// </summary>
		public PDFParam()
		{
			item = new PDFColorItem();
			item.flags = 0;
			item.streamIn = null;
		}
		public PDFColorItem Item { get { return item; } }

		public bool bGenPreview { get; private set; }

		/// <summary>
		/// Needs SourcePathName, DestPathName and Oper to be set already. A missing
		/// PCSpotColorParams element throws, and so does an ApplySpotColorInTable value that
		/// bool.Parse cannot read.
		/// </summary>
		public override void ParseParam()
		{
			item.file = SourcePathName;
			item.outfile = DestPathName;
			bGenPreview = true;

			//Step2:customparameters
			{
				XmlElement elem;
				elem = Oper.Root.SelectSingleNode(".//PDFColorParams/PCSpotColorParams") as XmlElement;
				bool useDB = bool.Parse(elem.GetAttribute("ApplySpotColorInTable"));
				if (useDB == true)
				{
					item.sportTable = elem.GetAttribute("SpotColorTable");
				}
				else
				{
					// Without the table option the engine gets an empty table name rather than
					// null.
					item.sportTable = "";
				}

			}
	
		}

		public void SetTicket(string ticket)
		{
			item.ticket = ticket;
		}
		/// <summary>
		/// Makes the current callback the Next of a new PCCB, so each call adds to the front of a
		/// chain. The newest callback handles a message first and then forwards it.
		/// </summary>
		public void SetProcCB(IProcCB cb, SoptColorParam[] soptColorParams)
		{
			PCCB pccb = new PCCB(){Next=item.callBack,CallBack=cb,SoptColorParams=soptColorParams};
			item.callBack = pccb;
		}
		/// <summary>
		/// Keeps only the first abort handle and adds only one StatusChanged handler. Later calls
		/// are ignored, so the first work item passed decides when abort fires.
		/// </summary>
		public void SetAbort(IPCAbortAsync abort, IWorkItem work)
		{
			if (item.abort == null)
			{
				item.abort = abort;
				work.StatusChanged += (o, a) =>
					{
						if (WorkItem.IsAbort(a.Changed))
						{
							abort.abort();
						}
					};
			}
		}
		#region methods
		/// <summary>
		/// Builds the output name from NodeID and the source name without its extension. For NodeID
		/// 3 and source "a.pdf" the file is "3_a_PDFColor.pdf" in the job's page directory, which
		/// is created if it is absent.
		/// </summary>
		public override PDFFile Dest()
		{
			string nameEx = Path.ChangeExtension(SourceFileName, null);			
			nameEx = string.Join("_", NodeID, nameEx);
			string path = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID);
			string destFile = path + @"\" + string.Join("_", nameEx, "PDFColor.pdf");
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			return PDFFile.Create(destFile, Source.Pages);

		}
		/// <summary>
		/// Derives each image name by replacing the extension, so "x.pdf" gives "x_Pre.jpg" and
		/// "x_Tmb.jpg".
		/// </summary>
		public string SourcePrePathName { get { return Path.ChangeExtension(SourcePathName, null) + "_Pre.jpg"; } }

		public string SourceThumPathName { get { return Path.ChangeExtension(SourcePathName, null) + "_Tmb.jpg"; } }
		public string DestPrePathName { get { return Path.ChangeExtension(DestPathName, null) + "_Pre.jpg"; } }
		public string DestThumPathName { get { return Path.ChangeExtension(DestPathName, null) + "_Tmb.jpg"; } }

		#endregion
	}

	class PCCB : IPCCallback
	{
		public IPCCallback Next { get; set; }
		public IProcCB CallBack { get; set; }
		public SoptColorParam[] SoptColorParams { get; set; }
		#region IPCCallback 成员


		/// <summary>
		/// Only codes with known text reach CallBack. Every raw code and parameter is still
		/// forwarded to Next, so earlier callbacks in the chain also see codes this one skips.
		/// </summary>
		public void ReportMsg(uint code, string param)
		{
			string info = ReportInfo.GetErrString(code, param);
			if (info != string.Empty)
			{
				CallBack.ReportMsg(info, ReportInfo.GetErrType(code));
			}
			if (Next != null)
				Next.ReportMsg(code, param);
		}

		/// <summary>
		/// Takes the first entry whose SpotName matches and copies four components, so ColorValue
		/// must hold at least four values. A null SoptColorParams or no match yields zeros and
		/// false.
		/// </summary>
		public bool SpotEvaluation(string SpotName, out float c1, out float c2, out float c3, out float c4)
		{
			try
			{
				var color = SoptColorParams.Where(o => o.SpotName == SpotName).First().ColorValue;
				c1 = color[0];
				c2 = color[1];
				c3 = color[2];
				c4 = color[3];
				return true;
			}
			catch(ArgumentNullException)
			{
				c1=c2=c3=c4=default(float);
				return false;
			}
			catch(InvalidOperationException)
			{
				c1=c2=c3=c4=default(float);
				return false;
			}
		}

		#endregion
	}
}
