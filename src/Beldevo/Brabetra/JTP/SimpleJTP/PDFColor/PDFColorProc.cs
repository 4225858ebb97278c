/*
 * Runs one PDF color conversion step. The constructor takes the PDF parameters from the queued
 * item. Process loads the RIP resource, hands the item to the COM PDF color interface, reports
 * success or failure, then finishes the destination file. Process returns 0 on success, the
 * interface's nonzero code on conversion failure, and 1 if finishing fails or any non-COM
 * exception occurs.
 */
using Beldevo.Workflow.Resource.PDFColor;
using Beldevo.PDFColor;
using System;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using System.Runtime.InteropServices;


namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFColor
{
    public class PDFColorProc : SimpleProc
    {
        public PDFColorProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            param = (PDFParam)item.param;
        }

        public int Process()
        {
            try
            {
                //载入资源
                Load(LoadDllType.Rip);
                //调用PDFColor资源实例的方法接口
                Beldevo.PDFColor.IPDFColorFace pf = ((IResInstPDFColor)ResComHost).COM_PDFColorFace;
                Beldevo.PDFColor.PDFColorItem item = param.Item;

                // The item goes by ref, so the interface can write back fields such as outfile,
                // which the success message reads afterwards.
                int iRet = (int)pf.Process(ref item);
                if (iRet == 0)
                {
                    //转换结果提示
                    string sMessages = string.Format(Resource.PDFColor_Suc, item.file);
                    ReportMsg(sMessages, MessageType.Info);
                    //目标文件名提示
                    sMessages = string.Format(Resource.DestinationFile, item.outfile);
                    ReportMsg(sMessages, MessageType.Info);
                }
                else
                {
                    //转换失败提示
                    string sMessages = string.Format(Resource.PDFColor_Fail, item.file);
                    ReportMsg(sMessages, MessageType.Error);
                    return iRet;
                }
                //文件完成过程处理
                bool bSuccess = FinishPDFFile(param.Destination);
                if (!bSuccess)
                {
                    return 1;
                }

                return 0;
            }
            catch (COMException e)
            {
                // COM failures propagate to the caller, while every other exception becomes return
                // code 1.
                throw e;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        private void GetPreview()
        {
            // The source page count is passed to GenFakePreview together with the source and
            // destination paths.
            int iPageCount = GetTotalPageNumber(param.SourcePathName);

            //生成预览图片
            GenFakePreview(iPageCount,param.SourcePathName,param.DestPathName);

        }
    }
}
