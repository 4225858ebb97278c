/*
 * Runs the trapping engine on one page described by the PDFParam that the filter built. First it
 * loads the trap DLL and opens the source through PageInfo. That check rejects unreadable files
 * and separated PDFs, judging only page 1. The TrapItem then goes to the COM trap interface.
 * Success requires a zero return code and a non-empty output file, after which the destination is
 * finished. The method returns 0 on success and 1 or the engine's code on failure; COM exceptions
 * go to the caller, and other exceptions give 1.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Beldevo.Workflow;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.Trap;
using Beldevo.Trap;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Trap
{
    public partial class TrapProc:SimpleProc        
	{
		public TrapProc(SimpleHost hold, ref SimpleProcItem item):
			base(hold, ref item)
		{
			// The cast fails unless the filter stored a PDFParam in item.param.
			param = (PDFParam)item.param;
		}
		public int Process()
		{
			try
			{
				Load(LoadDllType.DllTrap);
                try
                {
                    PageInfo.Open(param.Item.file);
                }
                catch
                {
                    string msg = String.Format("{0} {1}", param.Item.file, Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.PDF_DAM);
                    ReportMsg(msg, MessageType.Error);
                    return 1;
                }
                int isSep = 0;
                PageInfo.IsSepPDF(1, ref isSep);

                if (isSep == 1)
                {
                    String msg=String.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.NoSupport_SepPDF, param.Item.file);
                    ReportMsg(msg, MessageType.Error);
                    PageInfo.Close();
                    return 1;
                }
				// The page file is closed before trapping, on this path and in the separated case.
				PageInfo.Close();
				ITrapface ti = ((IResInstTrap)ResComHost).COM_TrapFace;
				TrapItem item = param.Item;

				int err = (int)ti.Process(ref item);

                FileInfo fi = new FileInfo(item.outfile);
                String tMsg;
                // If the engine wrote no output file, FileInfo.Length throws
                // FileNotFoundException, which the general catch turns into 1.
                if (err == 0 && fi.Length != 0)
                {
                    tMsg = String.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.Trap_Suc, item.file);
                    ReportMsg(tMsg, MessageType.Info);
                    tMsg = String.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.DestinationFile, item.outfile);
                    ReportMsg(tMsg, MessageType.Info);
                }
                else
                {
                    tMsg = String.Format(Beldevo.Brabetra.JTP.SimpleJTP.Trap.Resource.Trap_Fail, item.file);
                    ReportMsg(tMsg, MessageType.Error);
                    // An empty output returns 1 even when err is 0; otherwise the engine's nonzero
                    // code is returned unchanged.
                    if (fi.Length == 0)
                        return 1;
                    return err;
                }
				if (!FinishPDFFile(param.Destination))
                    return 1;
				return 0;
			}
            catch (COMException comEx)
            {
                // COM failures are passed up instead of being turned into 1, unlike other
                // exceptions.
                throw comEx;
            }            
			catch(Exception)
			{
				return 1;
			}
        }
    }
}
