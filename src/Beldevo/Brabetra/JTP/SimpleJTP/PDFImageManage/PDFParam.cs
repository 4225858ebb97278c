/*
 * Holds the parameters of one PDF colour job and builds the PDFColorItem passed to the colour
 * engine. The param filter creates it, registers the callback and ticket, and then calls
 * ParseParam to copy the source and destination paths into the item. Dest computes the output file
 * under the job's page folder. PCCB nodes form a singly linked chain of callbacks attached to the
 * item.
 */
using System;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.PDFColor;
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Workflow.Process.PDFImageManage;
namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    [Serializable]
    public class PDFParam : BasePDFParam
    {
        private PDFColorItem item;
        public PDFColorItem Item { get { return item; } }

        public bool bGenPreview { get; private set; }

        /// <summary>
        /// Starts with zero flags and no input stream; the paths stay unset until ParseParam runs.
        /// </summary>
        public PDFParam()
        {
            item = new PDFColorItem();
            item.flags = 0u;
            item.streamIn = null;
        }

        /// <summary>
        /// Reads SourcePathName and DestPathName, so it must run once Source and the destination
        /// are known. It always enables previews and clears the spot table.
        /// </summary>
        public override void ParseParam()
        {
            //Input File
            item.file = this.SourcePathName;
            //Output File
            item.outfile = this.DestPathName;
            bGenPreview = true;
            item.sportTable = "";
        }

        public void SetTicket(string ticket)
        {
            item.ticket = ticket;
        }

        public void SetProcCB(IProcCB cb)
        {
            // Prepends a node: the new PCCB points at the callback already on the item, so the
            // last one registered wraps the earlier ones.
            item.callBack = new PCCB { Next = item.callBack, CallBack = cb };
        }

        public void SetAbort(IPCAbortAsync abort, IWorkItem work)
        {
            // Only the first abort object is kept and hooked; later calls change nothing and add
            // no second handler.
            if (item.abort == null)
            {
                item.abort = abort;
                work.StatusChanged += (IWorkItem o, ItemStatusChangedArgs a) =>
                {
                    if(WorkItem.IsAbort(a.Changed))    //让后续流程中的中断
                    {
                        abort.abort();
                    }
                };
            }
        }

        public override PDFFile Dest()
        {
            // For NodeID N1 and SourceFileName doc_3.pdf this gives N1_doc_3, and outfile becomes
            // <folder>\N1_doc_3_DropResolution.pdf.
            string sourcefile = Path.ChangeExtension(SourceFileName, null);
            sourcefile = String.Join("_", NodeID, sourcefile);

            string folder = SysPathExtension.JobPagePath(ExtPoint.Services.Find<ISystemPath>(), (int)Oper.JobID);
            string outfile = folder + "\\" + String.Join("_", sourcefile, "DropResolution.pdf");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            string[] sourcefileSplitString = sourcefile.Split('_');
            // If SimplizedFileName.IsPageNumber accepts a segment such as 3, the marker goes in
            // front of it instead, giving N1_doc_DropResolution_3.pdf.
            if (sourcefileSplitString.Any(s => SimplizedFileName.IsPageNumber(s)))
            {
                var destFileName = String.Join("_", sourcefileSplitString.Select(next => SimplizedFileName.IsPageNumber(next) ? "DropResolution" + "_" + next : next).ToArray());
                outfile = Path.Combine(folder, Path.ChangeExtension(destFileName, ".pdf"));
            }
            return PDFFile.Create(outfile, Source.Pages);
        }

        public string SourcePrePathName
        {
            get
            {
                // Strips the extension and adds a suffix, so C:\in\a.pdf gives C:\in\a_Pre.jpg;
                // the other three properties follow the same rule.
                return Path.ChangeExtension(SourcePathName, null) + "_Pre.jpg";
            }
        }

        public string SourceThumPathName
        {
            get
            {
                return Path.ChangeExtension(SourcePathName, null) + "_Tmb.jpg";
            }
        }

        public string DestPrePathName
        {
            get
            {
                return Path.ChangeExtension(DestPathName, null) + "_Pre.jpg";
            }
        }

        public string DestThumPathName
        {
            get
            {
                return Path.ChangeExtension(DestPathName, null) + "_Tmb.jpg";
            }
        }
    }

    class PCCB : IPCCallback
    {
        public IPCCallback Next { get; set; }

        public IProcCB CallBack { get; set; }

        /// <summary>
        /// Forwards the message down the chain and stops at the first node whose Next is null.
        /// </summary>
        public void ReportMsg(uint code, string param)
        {
            if (Next != null)
                Next.ReportMsg(code, param);
        }

        public bool SpotEvaluation(string SpotName, out float c1, out float c2, out float c3, out float c4)
        {
            // All four components are zeroed to satisfy the out parameters, and false reports the
            // spot as not evaluated.
            c1 = c2 = c3 = c4 = 0;
            return false;
        }
    }
}
