/*
 * Runs one PDF ink job through a COM colour interface and returns a result code, where Basic_OK
 * means success. Process loads the PDFToolT library set, sends the PDFColorItem from the parameter
 * to that interface, reports the source and output files, then finishes the destination file.
 */
using System;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFInk
{
    /// <summary>
    /// PDF油墨的处理器
    /// </summary>
    public class PDFInkProc : SimpleProc
    {
        public PDFInkProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            // The cast throws if item.param holds any other type, so this processor must be paired
            // with a PDFInkParam.
            param = (PDFInkParam)item.param;
        }

        /// <summary>
        /// 任务处理过程
        /// </summary>
        /// <returns>处理结果，0为成功，其他为出错</returns>
        public int Process()
        {
            try
            {
                Load(LoadDllType.PDFToolT);

                //开始
                Beldevo.PDFColor.IPDFColorFace PDFMaker = ((Beldevo.Workflow.Resource.PDFInk.IResInstPDFInk)this.ResComHost).COM_PDFColorFace;
                Beldevo.PDFColor.PDFColorItem item = param.Item;
                // Because item is passed by ref, the outfile reported below is the value after
                // this call.
                int result = (int)PDFMaker.Process(ref item);

                if (result == (int)FResult.Basic_OK)
                {
                    string msg = string.Format(Resource.PDFInk_Suc, item.file);
                    this.ReportMsg(msg, MessageType.Info);

                    msg = string.Format(Resource.DestinationFile, item.outfile);
                    this.ReportMsg(msg, MessageType.Info);
                }
                else
                {
                    string Msg = string.Format(Resource.PDFInk_Fail, item.file);
                    this.ReportMsg(Msg, MessageType.Error);
                    // The COM result code is returned unchanged rather than Basic_FAIL.
                    return result;
                }

                // A successful conversion still fails the job if finishing the destination fails.
                if (!FinishPDFFile(param.Destination))
                {
                    return (int)FResult.Basic_FAIL; ;
                }
                return (int)FResult.Basic_OK;
            }
            catch (COMException ex)
            {
                throw ex;
            }
            catch (System.Exception)
            {
                // Non-COM exceptions become Basic_FAIL with no message reported.
                return (int)FResult.Basic_FAIL;
            }
        }
    }
}
