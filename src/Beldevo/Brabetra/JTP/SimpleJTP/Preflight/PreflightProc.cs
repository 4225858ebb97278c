/*
 * Runs one preflight job item. The constructor casts the item's parameter to PDFParam and parses
 * it. Process loads the preflight library and checks that the input file exists. It calls the COM
 * preflight face, rewrites the resulting XML report via ParsePreflightXML, reports messages by
 * outcome, then generates a preview and finishes the PDF file. The return is 0 for success, 1 for
 * failure, or the COM engine's own nonzero code.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using System.IO;
using System.Runtime.InteropServices;
using Beldevo.Preflight;
using Beldevo.Workflow.Resource.Preflight;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Preflight
{
    public class PreflightProc : SimpleProc
    {
        public PreflightProc(SimpleHost host, ref SimpleProcItem item)
            : base(host, ref item)
        {
            // ParseParam runs here so Process can read Item and the path properties straight away.
            param = (PDFParam)item.param;
            param.ParseParam();
        }

        public int Process()
        {
            Load(LoadDllType.Preflight);
            PreflightItem item = ((PDFParam)param).Item;
            // Without an existing input file the job stops with 1 before any COM call.
            if (string.IsNullOrEmpty(item.file) || !File.Exists(item.file))
            {
                ReportMsg(Resource.IDS_NOPATH, MessageType.Err);
                return 1;
            }
            try
            {
                string sMsg = string.Format(Resource.START, item.file);
                ReportMsg(sMsg, MessageType.highMsg);

                IPreflightFace pf = ((IResInstPreflight)ResComHost).COM_PreflightFace;
                // The item is passed by ref, so the engine's updates to it, including its callback
                // state, are visible below.
                int iRet = (int)pf.Process(ref item);
                if (iRet == 0)
                {
                    ParsePreflightXML.TranslatePreflightXML((PDFParam)param, item.XMLName);
                    sMsg = string.Format(Resource.Preflight_SUC, item.XMLName);
                    ReportMsg(sMsg, MessageType.highMsg);
                    sMsg = string.Format(Resource.DestinationFile, item.XMLName);
                    ReportMsg(sMsg, MessageType.highMsg);
                    // Warning results only add a message and keep iRet at 0. Err results also
                    // force iRet to 1. Other result types add nothing.
                    switch (((PFCB)item.callBack).ResuleType)
                    {
                        case MessageType.Warning:
                            sMsg = string.Format(Resource.WARNREPORT, item.XMLName);
                            ReportMsg(sMsg, ((PFCB)item.callBack).ResuleType);
                            break;
                        case MessageType.Err:
                            sMsg = string.Format(Resource.ERRORREPORT, item.XMLName);
                            ReportMsg(sMsg, ((PFCB)item.callBack).ResuleType);
                            iRet = 1;
                            break;
                    }
                }
                else
                {
                    sMsg = string.Format(Resource.Preflight_Fail, item.XMLName);
                    ReportMsg(sMsg, MessageType.highMsg);
                }
                GetPreview();

                // The preview and finish steps run whether or not preflight succeeded. A finish
                // failure overrides iRet with 1.
                if (!FinishPDFFile(param.Destination))
                {
                    return 1;
                }
                return iRet;
            }
            catch (COMException ex)
            {
                // On a COM failure the COM host is shut down and released before the exception
                // propagates. All other exceptions become result 1.
                COMHost.Shutdown();
                Marshal.ReleaseComObject(COMHost);
                throw ex;
            }
            catch (Exception)
            {
                return 1;
            }

        }
        private void GetPreview()
        {
            int num = GetTotalPageNumber(param.SourcePathName);
            base.GenFakePreview(num, param.SourcePathName, param.DestPathName);
        }
    }
}
