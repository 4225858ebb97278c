/*
 * Runs one PDF colour job for a workflow step and then post-processes the file it wrote. Process
 * loads the colour library and hands the item built by PDFParam to the COM colour interface. On
 * success it calls DecryptProcess on the destination file, and then FinishPDFFile publishes
 * param.Destination. DecryptProcess checks the file's encryption and, for RC4, rebuilds it page by
 * page through a merger with a registered decrypter, replacing the file in place. Both methods
 * return 0 for success and 1, or the engine's own code, for failure.
 */
using System;
using Beldevo.PDFColor;
using Beldevo.Workflow.Process.PDFImageManage;
using Beldevo.Workflow.Resource.PDFColor;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using System.Runtime.InteropServices;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Interop;
using Beldevo.PDF;
using System.IO;


namespace Beldevo.Brabetra.JTP.SimpleJTP.PDFImageManage
{
    public class PDFColorProc : SimpleProc
    {
        public PDFColorProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            // The host's generic item carries its parameters as an object, so this cast throws
            // InvalidCastException unless the param filter stored a PDFParam there.
            param = (PDFParam)item.param;
        }

        public int Process()
        {
            try
            {
                //1.加载文件
                Load(LoadDllType.PDFColor);

                //2.进行PDFColor处理
                IPDFColorFace pdfColorFace = ((IResInstPDFColor)ResComHost).COM_PDFColorFace;
                PDFColorItem item = param.Item;
                // A nonzero engine result is returned unchanged as the step result, so values
                // other than 0 and 1 can reach the caller.
                var rs = pdfColorFace.Process(ref item);
                if (rs != 0)
                {
                    var message = string.Format(Resource.LowResPDF_Fail, item.file);
                    this.ReportMsg(message, MessageType.Error);
                    return (int) rs;
                }
                
                //3.加密处理
                if (DecryptProcess() == 0)
                {
                    string.Format(Resource.LowResPDF_Suc, item.file);
                }
                else
                {
                    // A failed decryption pass is reported with the same failure text as a failed
                    // colour pass.
                    var message = string.Format(Resource.LowResPDF_Fail, item.file);
                    this.ReportMsg(message, MessageType.Error);
                    return 1;
                }

                // Runs only after the file has been rewritten, so it works on the final content.
                if (!FinishPDFFile(param.Destination))
                {
                    return 1;
                }

                return 0;
            }
            catch(COMException e)
            {
                // COM failures leave the method for the caller to handle, while any other
                // exception below becomes result 1 with no reported message.
                throw e;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns 0 when the destination needs no change or was rewritten, and 1 otherwise; every
        /// exception is reported with its full text and mapped to 1.
        /// </summary>
        public int DecryptProcess()
        {
            EncrptType PDFEncryType = new EncrptType();
            try
            {
                Load(LoadDllType.Dependency);
                // EncryptProcess fills PDFEncryType through the ref argument, and a nonzero return
                // stops here before the file is touched.
                if (EncryptProcess(param.DestPathName, ref PDFEncryType) != 0)
                    return 1;
                string FilePath = param.DestPathName;
                // The temp file sits beside the original so the final move stays in one folder:
                // for C:\jobs\a.pdf it is C:\jobs\<guid>.pdf. With no backslash, LastIndexOf gives
                // -1, the prefix is empty and the temp name is relative.
                string TmpFile = FilePath.Substring(0, FilePath.LastIndexOf('\\') + 1) + Guid.NewGuid().ToString() +
                                 ".pdf";
                // Counted from the original before any rewrite, so the loop below copies exactly
                // the pages it had.
                int iPageTotal = GetTotalPageNumber(FilePath);
                if (PDFEncryType == EncrptType.E_NONE)
                {
                    return 0;
                }
                else if (PDFEncryType == EncrptType.E_NOT_SUPPORTED)
                {
                    var message = string.Format("{0}", Resource.File_NotSupported);
                    this.ReportMsg(message, MessageType.Error);
                    return 1;
                }
                else if (PDFEncryType == EncrptType.E_RC4)
                {
                    // Exist returns a count. An existing named instance is reused; otherwise one
                    // is created under that name, so later calls share the same objects.
                    if (COMHost.Exist("PDFCrypter") > 0)
                    {
                        Crypt = COMHost.Find("PDFCrypter") as ICrypterObj;
                    }
                    else
                    {
                        Crypt = COMHost.HostCOM<CrypterObjClass>("PDFCrypter") as ICrypterObj;
                    }
                    if (COMHost.Exist("PDFDecryptMerge") > 0)
                    {
                        PDFDecryptMerge = null;
                        PDFDecryptMerge = COMHost.Find("PDFDecryptMerge") as IPDFMerging;
                    }
                    else
                    {
                        PDFDecryptMerge = null;
                        PDFDecryptMerge = COMHost.HostCOM<PDFMergingClass>("PDFDecryptMerge") as IPDFMerging;
                    }
                    // Attaches the RC4 decrypter to the merger that copies the pages below.
                    Crypt.RegDecrypter_RC4(PDFDecryptMerge);
                    
                }
                PDFDecryptMerge.Create(TmpFile);
                // AppendPage2 takes 1-based page numbers, so index i maps to page i + 1; a null
                // page is skipped without error.
                for (int i = 0; i < iPageTotal; i++)
                {
                    //Add pages to cpdf file 
                    IMergedPage mergedpage2 = PDFDecryptMerge.AppendPage2(@FilePath, i + 1);
                    if (mergedpage2 != null)
                    {                        
                        //Release
                        PDFDecryptMerge.FinishAppend(ref mergedpage2);
                    }
                }
                //Close
                PDFDecryptMerge.Close();
                // The original is deleted only after the merger is closed, and the temp file then
                // takes its exact name.
                File.Delete(FilePath);
                File.Move(TmpFile, FilePath);
                return 0;
            }
            catch (Exception e)
            {
                this.ReportMsg(e.ToString(), MessageType.Error);
                return 1;
            }
        }
    }
}
