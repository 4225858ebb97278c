/*
 * Produces an ink-save report for one RIP job. Process derives the job's base path from the source
 * resource, then rewrites the job ticket text in memory: it drops the /InkSave../ICC block,
 * enables device color calibration, zeroes spot flags and redirects the mark file. It then runs
 * the RIP with GENERATE_INKSAVE, measures coverage per process color from the ink and no-ink
 * rasters, stores both value sets in the InkSaveReport table and deletes intermediate files.
 * InkSaveReportSvcParams must run first, because the ticket rewrite, doPartRip and InkCalc read
 * the fields it sets. RIP progress messages travel through Reporter and ParseRipInfo into the job
 * log, and thumbnail helpers build per-separation JPEGs through an image-utils COM object.
 */
using System;
using System.IO;
using Beldevo.RIP;
using Beldevo.RIP.Local;
using Beldevo.Brabetra.JTP.Screen;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Drawing;
using Beldevo.Brabetra;
using Beldevo.Interop;
using SqlConnection = Beldevo.Brabetra.DB.ElecrocConnection;
using SqlCommand = Beldevo.Brabetra.DB.ElecrocCommand;
using SqlDataReader = System.Data.Common.DbDataReader;
using System.Data;
using System.Drawing.Imaging;
using Beldevo.Collections;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Beldevo.Workflow.Resource.RIP;
using Beldevo.Workflow.Process.RIP;

namespace Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport
{
    public partial class InkSaveProc : SimpleProc
    {
        public string srcFileName
        {
            get { return _srcfilename; }
            set { _srcfilename = value; }
        }

        public string desFileName
        {
            get { return _desfilename; }
            set { _desfilename = value; }
        }

        public string Jobfile
        {
            get { return _jobfile; }
            set { _jobfile = value; }
        }

        public string MachineName
        {
            get { return _machinename; }
            set { _machinename = value; }
        }

        public string Ticketfile
        {
            get { return _ticketfile; }
            set { _ticketfile = value; }
        }

        /// <summary>
        /// Both the getter and the setter copy the array, so every read returns a fresh copy and
        /// callers can't change the stored colors through it; InkSaveReportSvcParams writes the
        /// field directly, without that copy.
        /// </summary>
        public string[] ColorComit
        {
            get { return (string[])_colorcomit.Clone(); }
            set { _colorcomit = value == null ? null : (string[])value.Clone(); }
        }

        public Dictionary<string, string> DicMap
        {
            get { return _dicmap; }
            set 
            {
                _dicmap = value;
            }
        }

        /// <summary>
        /// Set to CMS_KODAK by loadEx only when it hosts a new RIP instance; LoadCMS does nothing
        /// for CMS_NONE.
        /// </summary>
        public Beldevo.Workflow.Resource.RIP.CMSModule ActiveCMS
        {
            get
            {
                return _cms;
            }
            [Beldevo.UpdatingAttribute]
            set
            {
                _cms = value;
            }
        }
        /// <summary>
        /// Stores the per-job values that later steps read through the properties. The ticket path
        /// is derived from the job path, e.g. jobfile D:\Out\Job1 gives D:\Out\Job1_ticket.txt.
        /// srcFileName is not assigned here, so RIPProcess and InkCalc read whatever it was last
        /// set to.
        /// </summary>
        public void InkSaveReportSvcParams(string machinename, string desfilename, string jobfile, string[] colors, Dictionary<string, string> dic)
        {
            _machinename = machinename;
            _desfilename = desfilename;
            _jobfile = jobfile;
            _ticketfile = jobfile + "_ticket.txt";
            _colorcomit = colors;
            _dicmap = dic;
        }
        /// <summary>
        /// Console-only IRipCallback: prints each message code and its text, prints the name of
        /// each defined spot, and answers 0 to AutoRotate.
        /// </summary>
        class CallBack : IRipCallback
        {
            public void ReportMsg(uint code, string param)
            {
                Console.WriteLine(code);
                if (param != null) Console.WriteLine(param);
            }

            public void DefineSpot(string spot, float c, float m, float y, float k)
            {
                Console.WriteLine("Spot: " + spot);
            }

            public int AutoRotate(float width, float height)
            {
                return 0;
            }
        }

        private partial class Reporter : RipCallbackWrap
        {
            public Reporter(IRipCallback next) : base(next)
            {
            }

            /// <summary>
            /// Hands each RIP message to the Report delegate before passing it on to the wrapped
            /// callback; doPartRip sets Report to translate the code through ParseRipInfo.
            /// </summary>
            public override void ReportMsg(uint code, string param)
            {
                Report(param, code);
                base.ReportMsg(code, param);
            }
        }

        /// <summary>
        /// JTP任务处理类
        /// </summary>
        public int Process()
        {
            // Returns 0 when the RIP succeeded and the report step finished, and 1 for every
            // reported failure, including any exception caught below. A failed ink calculation
            // only skips the database write; the method still returns 0.
            try
            {
                //获取信息

                //获取转存结果文件
                string FileFullName = param.Source.FullFileName;
                string FilePath = Path.GetDirectoryName(FileFullName);
  
                string srcName = param.Source.FileName;
                //不含节点颜色目录信息，要从ColorSeparation获取
                string plate = param.Source.ColorSeparation;
                // ColorSeparation holds the separations joined by '|', e.g. "Cyan|Magenta|Orange";
                // this full list, spots included, goes to the ticket rewrite and to file cleanup.
                string[] color = plate.Split('|');
                string srcfilename = param.Source.SourceFile;

                int totalpageNum = param.Source.PageNum;

                int width = param.Source.TiffWidth;
                int height = param.Source.TiffHeight;

                string machinename = Environment.MachineName;

                Dictionary<string, string> Dicmap = new Dictionary<string, string>();
                Dicmap = param.Source.ColorMap;

                // Convert.ToInt32 throws if Resolution can't be converted, and the outer catch
                // then reports it and returns 1. The value becomes both the X and Y resolution of
                // the RIP page policy.
                int watermarkRes = System.Convert.ToInt32(param.Source.Resolution);

                string[] names = param.Source.srcJobName.Split('\n');
                if (names[0] != null)
                {
                    string tmpname = names[0];
                }
                // Job path and output path are the same base: with FilePath D:\Out and SourceFile
                // Job1 both are D:\Out\Job1, and every derived file (ticket, .DOW, _NoInk.ISR,
                // _RipMark.pdf) is this base plus a suffix.
                string strjobfile = FilePath + "\\" + srcfilename;
                string strdesfilename = strjobfile;

                // Only Cyan, Magenta, Yellow and Black survive, in that order, so spot separations
                // are never measured. The fields must be set before the ticket rewrite, the RIP
                // and the calculation read them.
                string[] m_sortcolors = SortOrderColor(color);
                InkSaveReportSvcParams(machinename, strdesfilename, strjobfile, m_sortcolors, Dicmap);

                // A job with no process color, empty or spots only, stops here.
                if (m_sortcolors.Count() <= 0)
                {
                    base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_NoColor, MessageType.MSG_ERROR);
                    return 1;
                }

                if (File.Exists(Ticketfile))
                {
                    bool m_isSaveInk = false;
                    bool bMark = true;
                    String m_str = "";//ticket文件内容字符串
                    // The ticket file on disk is not changed; the rewritten text comes back in
                    // m_str and is handed to the RIP. bMark starts true and is cleared only when
                    // the ticket names a mark file whose _RipMark.pdf replacement is missing,
                    // which selects the message below.
                    bool ticketbok = ChangeNoInkSaveTicket(Ticketfile, ref m_isSaveInk, ref m_str, color, ref bMark);
                    if (!ticketbok)
                    {
                        if (!bMark)
                        {
                            base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_NoMarkFile, MessageType.MSG_ERROR);
                            return 1;
                        }
                        else
                        {
                            base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_SetTicketError, MessageType.MSG_ERROR);
                            return 1;
                        }
                    }

                    // Without an /InkSave entry in the ticket there is nothing to compare, so the
                    // job is rejected.
                    if (!m_isSaveInk)
                    {
                        //报告无节墨报告，Job不改包节墨工艺
                        base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_JobWithoutSaveInk, MessageType.MSG_ERROR);
                        return 1;
                    }

                    // Every process color needs its .DOW raster before the RIP runs, e.g.
                    // D:\Out\Job1_Cyan.DOW; the first missing one is reported by name and ends the
                    // task.
                    for (int i = 0; i < ColorComit.Length; i++)
                    {
                        string strDow = desFileName + "_" + ColorComit[i] +".DOW";

                        if (!File.Exists(strDow))
                        {
                            string str = string.Format("{0} {1}", Path.GetFileNameWithoutExtension(strDow), Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_NoDowFile);
                            base.ReportMsg(str, MessageType.MSG_ERROR);
                            return 1;
                        }
                    }
           
                    base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_InkProcess, MessageType.MSG_NORMAL);


                    uint status = RIPProcess(m_str, watermarkRes);
                    if (status == 0)
                    {
                        string infostr = String.Format("{0} {1}", srcfilename, Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_RIP);
                        base.ReportMsg(infostr, MessageType.MSG_NORMAL);

                        bool m_calOk = true;
                        InkSaveinfo info = new InkSaveinfo();
                        // InkCalc's result replaces the empty object; m_calOk tells whether every
                        // measured color succeeded.
                        info = InkCalc(param.Source.SrcResID, ref m_calOk);
                        if (m_calOk)
                        {
                            AddInkSaveReport(info);
                        }
                        // Intermediate files are removed after both success and RIP failure; the
                        // exception path skips cleanup.
                        DelInkSaveReportFile(strdesfilename,color);
                    }
                    else
                    {
                        string infostr = String.Format("{0} {1}", srcfilename, Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_RIPERROR);
                        base.ReportMsg(infostr, MessageType.MSG_ERROR);
                        DelInkSaveReportFile(strdesfilename, color);
                        return 1;
                    }
                }
                else
                {
                    //ticket文件不存在
                    base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_TicketNoExist, MessageType.MSG_ERROR);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                //计算节墨报告时出现异常退出
                base.ReportMsg(ex.ToString(), MessageType.MSG_ERROR);
                return 1;
            }
            return 0;
        }

        public void loadEx()
        {
           // An existing RipFace in the COM host is reused as is, and the PDFRIP and CMS loads
           // below are skipped, so those run only for a newly hosted instance.
           if (COMHost.Exist("RipFace") > 0)
           {
               m_ripcom = (IRipFace)COMHost.Find("RipFace");
               return;
           }
           m_ripcom = (IRipFace)COMActivator.HostCOM<RipFaceClass>(COMHost, "RipFace");

            m_ripcom.Load("PDFRIP.dll", InkSaveJTP.Dongle);

            ActiveCMS = CMSModule.CMS_KODAK;
           // LoadCMS throws when the module fails to load; that exception reaches doPartRip's
           // handler.
           LoadCMS(m_ripcom, ActiveCMS);
        }

        public uint RIPProcess(string m_ticket, int res)
        {
            uint stat = 1;
            // Uses the stored MachineName, srcFileName and desFileName; Process treats a returned
            // 0 as success.
            stat = doPartRip(MachineName, srcFileName, desFileName, m_ticket, res);

            return stat;
        }

        public uint doPartRip(string machinename, string srcPath, string dstPath, string m_ticket, int res)
        {
            // Returns the RIP's own status, or 1 after any exception in this block.
            uint stat = uint.MaxValue;
            try
            {
                float resX = res;
                float resY = res;

                RipItem job = new RipItem();
                job.file = "Sheet";

                IPageDotPolicy policy;
                // Policy chain: NewFmpPolicy writes under desFileName, InkSavePreviewPolicy wraps
                // it with ResXY 50 and ZLIB compression, and RipPagePolicy is created in the CLR
                // host around that wrapper with the job resolution.
                policy = CreatePolicy(desFileName);
                loadEx();
                InkSavePreviewPolicy ppolicy = new InkSavePreviewPolicy(policy, desFileName);
                ppolicy.ResXY = 50;
                ppolicy.Compress = CompressMode.Compress_ZLIB;
                job.pageBitmap = COMActivator.Create<RipPagePolicy>(CLRHost, new object[] { ppolicy, resX, resY });


                job.ticket = m_ticket;
                // The flags are assigned, not combined, so GENERATE_INKSAVE is the only flag set
                // on the job.
                job.flags = job.flags = (uint)RipFlags.GENERATE_INKSAVE;

                // No callback is chained behind the Reporter; the Report delegate logs
                // ParseRipInfo's text as MSG_PROCESS and ignores the type it returns.
                Reporter callback = new Reporter(null);
                callback.Report = (m_param, code) =>
                {
                    int type;
                    string reportMsg = ParseRipInfo(code, m_param, out type);
                    base.ReportMsg(reportMsg, MessageType.MSG_PROCESS);
                };
                job.callBack = callback;

                //致命错误
                stat = m_ripcom.Process(ref job);
            }
            catch (Exception ex)
            {
                try
                {
                    // Teardown after a RIP exception unloads the engine, then shuts down and
                    // force-exits the COM host. Errors during teardown are swallowed so the
                    // finally block still releases and reports.
                    try
                    {
                        m_ripcom.Unload();
                        COMHost.Shutdown();
                        ((IComHostRun)COMHost).ForceExit(2);
                    }
                    catch { }
                }
                finally
                {
                    Beldevo.Interop.COMHost.TimedNow(COMHost);
                    if (m_ripcom != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ripcom);
                    if (COMHost != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(COMHost);

                    // The exception text is reported through the IDS_RipProcessError pattern and
                    // the status is forced to 1.
                    string reportMsg = string.Format(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_RipProcessError, ex.ToString());
                    base.ReportMsg(reportMsg, MessageType.MSG_ERROR);
                    stat = 1;
                }
            }
            return stat;
        }

        private void LoadCMS(IRipFace ripface, CMSModule cms)
        {
            if (cms == CMSModule.CMS_NONE)
            {
                return;
            }

            // The RIP object must also implement IRipFace2, or the cast throws; a nonzero return
            // code becomes an exception.
            int code = ((IRipFace2)ripface).LoadCMS((int)cms);

            if (code != 0)
            {
                throw new Exception("Fail loading CMS module !");
            }
        }

        /// <summary>
        /// 消息上报
        /// </summary>
        private string ParseRipInfo(uint dwInfoCode, string strInfo, out int type)
        {
            // type ends as 2 for 0xFFFFxxxx codes, 3 for codes matching the 0x9000 mask, 1 for the
            // 0x8000 mask and for 0x920C/D/E, and 0 otherwise.
            type = 0;
            string strMessage = "";
            string resKey = "";
            int replaceValue = 0;

            // Test order matters: a code with all upper 16 bits set is handled here even if its
            // low bits match later masks. Inside, F000 is tried before 2000 and 1000, so
            // 0xFFFF3001 lands in the 0x2000 branch because bit 0x2000 is set.
            if ((dwInfoCode & 0xFFFF0000u) == 0xFFFF0000u)
            {
                type = 2;
                if ((dwInfoCode & 0xFFFFF000u) == 0xFFFFF000u)
                {
                    // The resource key is the code as eight uppercase hex digits, e.g. 0xFFFFF012
                    // looks up "FFFFF012"; GetString returns null for a missing key.
                    resKey = dwInfoCode.ToString("X8");
                    strMessage = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
                }
                else if ((dwInfoCode & 0xFFFF2000u) == 0xFFFF2000u)
                {
                    // With text supplied, the resource string is a format pattern whose {0}
                    // receives strInfo; string.Format throws on a null pattern, i.e. a missing
                    // key.
                    if (!string.IsNullOrEmpty(strInfo))
                    {
                        resKey = dwInfoCode.ToString("X8");
                        string str = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
                        strMessage = string.Format(str, strInfo);
                    }
                    else
                    {
                        resKey = dwInfoCode.ToString("X8");
                        strMessage = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
                    }
                }
                else if ((dwInfoCode & 0xFFFF1000u) == 0xFFFF1000u)
                {
                    resKey = dwInfoCode.ToString("X8");
                    strMessage = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
                }

            }
            else if ((dwInfoCode & 0x9300u) == 0x9300u) // 具体操作(8000-9fff)=>(6000-7fff)
            {
            }
            else if ((dwInfoCode & 0x9000u) == 0x9000u) // 具体操作及变量替换(9000-9fff)=>(7000-8fff)
            {
                // Codes matching the 0x9300 mask never get here; they keep type 0 and an empty
                // message. replaceValue moves the low part into a decimal range: 0x9201 gives
                // 0x201 = 513, plus 7000 = 7513.
                type = 3;
                replaceValue = (int)dwInfoCode - 0x9000 + 7000;
                if (dwInfoCode == 0x9201u)
                {
                    // The argument is already a string, so the d4 specifier has no effect and the
                    // key is "FFFF" plus the decimal value, e.g. "FFFF7513".
                    resKey = string.Format("FFFF{0:d4}", replaceValue.ToString());
                    string str = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
                    // strInfo carries the media size in millimetres as width*height. Each part is
                    // parsed with invariant culture and becomes 0 when unparsable, and the inch
                    // values divide by 25.4, so 210*297 gives about 8.27*11.69. Fewer than two
                    // parts makes the indexing below throw.
                    string[] arr = strInfo.Split('*');
                    float[] size_mm = arr.Select(e =>
                    {
                        float value;
                        float.TryParse(e, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value);
                        return value;
                    }).ToArray();

                    float[] size_in = size_mm.Select(e => e / 25.4f).ToArray();
                    string mStrMediaBox = string.Format("{0:G}*{1:G}[mm] ({2:G}*{3:G}[inch])", size_mm[0], size_mm[1],
                        size_in[0], size_in[1]);
                }
                else if (dwInfoCode == 0x920Cu)
                {
                    type = 1;
                    // For 0x920C, the text "0" selects the IDS_CONTAIN_RGB message.
                    if (string.Compare(strInfo, "0", true) == 0)
                    {
                        strMessage = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_CONTAIN_RGB;
                    }
                    if (string.Compare(strInfo, "2", true) == 0)
                    {
                    }
                }
                else if (dwInfoCode == 0x920Du)
                {
                    type = 1;
                    if (string.Compare(strInfo, "1", true) == 0)
                    {
                    }
                }
                else if (dwInfoCode == 0x920Eu)
                {
                    type = 1;
                }

                else
                {
                    // Other codes in this range use the plain decimal value as key, e.g. 0x9005
                    // gives "7005".
                    resKey = replaceValue.ToString();
                    string str = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
                }
            }
            else if ((dwInfoCode & 0x8000u) == 0x8000u)
            {
                // 变量表达(8000-bfff)=>(6000-7fff)
                type = 1;
                // 0x8001 maps to 6001, and the key shows that number as four lowercase hex digits:
                // "FFFF1771".
                replaceValue = (int)dwInfoCode - 0x8000 + 6000;

                resKey = string.Format("FFFF{0}", replaceValue.ToString("x4"));
                string str = Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.ResourceManager.GetString(resKey, null);
            }

            // Only the 0xFFFF branches and the 0x920C "0" case assign strMessage; every other path
            // returns an empty string.
            return strMessage;
        }

        private NewFmpPolicy CreatePolicy(string path)
        {
            // Gray is registered as a spot mapped to CMYK 0,0,0,1, i.e. black only; mirroring and
            // negation are off.
            var policy = new NewFmpPolicy(path);
            policy.PackFormat = 2;

            policy.Mirror = 0;
            policy.Negate = 0;
            Dictionary<string, float[]> spotItems = new Dictionary<string, float[]>();
            spotItems["Gray"] = new float[4] { 0, 0, 0, 1 };
            policy.SetSpotItemList(spotItems);
            return policy;
        }
 
#region 节墨报告

        public InkSaveinfo InkCalc(string SrcResID,ref bool m_calOk)
        {
            // OpenSubKey returns null when the key is absent. The GetValue call then throws before
            // the try, so the exception reaches Process's handler instead of being reported as a
            // calculation failure.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Beldevo\Elecroc");

            string server = (string)key.GetValue("Server", Environment.MachineName);
            string share = (string)key.GetValue("NetShare", "Elecroc$");

            key.Close();

            InkSaveinfo info = new InkSaveinfo();
            info.filename = srcFileName;
            info.ResName = desFileName;
            info.SrcResID = SrcResID;
            // Only the date is stored, as yyyy-MM-dd.
            info.op_time = DateTime.Now.ToString("yyyy-MM-dd");
            info.ink_C = 0.0f;
            info.ink_M = 0.0f;
            info.ink_Y = 0.0f;
            info.ink_K = 0.0f;
            info.noink_C = 0.0f;
            info.noink_M = 0.0f;
            info.noink_Y = 0.0f;
            info.noink_K = 0.0f;
            
            m_calOk = true;
            try
            {
                // ResID joins the DicMap value of each process color with '|': Cyan→12 and
                // Black→15 give "12|15". A color missing from DicMap throws KeyNotFoundException,
                // caught below as a failed calculation.
                for (int i = 0; i < ColorComit.Length; i++)
                {
                    if (string.IsNullOrEmpty(info.ResID))
                    {
                        info.ResID += DicMap[ColorComit[i]];
                    }
                    else
                    {
                        info.ResID += "|" + DicMap[ColorComit[i]];
                    }
                    string inkTif = desFileName + "_" + ColorComit[i]+".DOW"; 
                    string noinkTif = desFileName + "_" + ColorComit[i]+"_NoInk.ISR";

                    // A color lacking either file is skipped silently and keeps 0 for both values.
                    if (File.Exists(inkTif) && File.Exists(noinkTif))
                    {

                        // CalTiffData signals failure with -1. The first failure stops the loop,
                        // leaving later colors at 0, and clears m_calOk so Process skips the
                        // database write.
                        float ink = -1f, noink = -1f;
                        ink = CalTiffData(inkTif);
                        noink = CalTiffData(noinkTif);
                        if (ink != -1f && noink != -1f)
                        {
                            // Five decimals are kept, e.g. 0.1234567 becomes 0.12346.
                            ink = (float)Math.Round(ink,5);
                            noink = (float)Math.Round(noink, 5);
                            info = SaveInkData(true, info, ink, ColorComit[i]);
                            info = SaveInkData(false, info, noink, ColorComit[i]);

                            string infostr = string.Format("{0} {1}", Path.GetFileNameWithoutExtension(inkTif), Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_InkCalOK);
                            base.ReportMsg(infostr, MessageType.MSG_NORMAL);
                        }
                        else
                        {
                            m_calOk = false;
                            string infostr = string.Format("{0} {1}", Path.GetFileNameWithoutExtension(inkTif), Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_InkCalFail);
                            base.ReportMsg(infostr, MessageType.MSG_ERROR);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                m_calOk = false;
                string infostr = string.Format("{0} {1}", param.Source.SourceFile, Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_InkCalFail);
                base.ReportMsg(infostr, MessageType.MSG_ERROR);
            }

            return info;
        }

        //获取节墨报告信息
        //strinfo为required parameter
        //m_ink为calculateData获取的墨量
        //m_color为get_Color()获取的颜色
        //m_isSaveInk判断有节墨还是无节墨
        public InkSaveinfo SaveInkData(bool m_isSaveInk, InkSaveinfo strinfo, float m_ink, string m_color)
        {
            // Color names must match exactly, including case; any other name leaves the info
            // unchanged. The updated object is returned, and callers use that return value.
            if (m_isSaveInk)
            {
                switch (m_color)
                {
                    case "Cyan":
                        strinfo.ink_C = m_ink;
                        break;
                    case "Magenta":
                        strinfo.ink_M = m_ink;
                        break;
                    case "Yellow":
                        strinfo.ink_Y = m_ink;
                        break;
                    case "Black":
                        strinfo.ink_K = m_ink;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (m_color)
                {
                    case "Cyan":
                        strinfo.noink_C = m_ink;
                        break;
                    case "Magenta":
                        strinfo.noink_M = m_ink;
                        break;
                    case "Yellow":
                        strinfo.noink_Y = m_ink;
                        break;
                    case "Black":
                        strinfo.noink_K = m_ink;
                        break;
                    default:
                        break;
                }
            }

            return strinfo;
        }

        /// <summary>
        /// 修改Ticket文件内容
        /// </summary>
        /// <param name="path">ticket文件路径</param>
        /// <returns>true or false</returns>
        public bool ChangeNoInkSaveTicket(string path,ref bool m_isSaveInk,ref string m_str,string[] m_colors,ref bool m_bMark)
        {
             // The file is opened for read/write but only read; the result goes out through m_str.
             // An exception while reading or rewriting is caught and yields false with m_bMark
             // unchanged.
             using (FileStream fStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
            {
                bool bOk = true;
                StreamReader sReader = null;
                m_isSaveInk = false;

                try
                {
                    sReader = new StreamReader(fStream, System.Text.Encoding.UTF8);
                    m_str = sReader.ReadToEnd();

                    //可能会出现多个InkSave，节墨退出
                    int ink_begin = m_str.IndexOf("/InkSave");
                    // Only the first /InkSave occurrence is considered.
                    if (ink_begin != -1)
                    {
                        m_isSaveInk = true;

                        int ink_end = m_str.IndexOf(">>", ink_begin);

                        // The removed text runs from the character before "/InkSave" through the
                        // end of the first ">>" after "/ICC"; icc_end points at the second '>'.
                        // /ICC must follow /InkSave, otherwise the length is negative, Substring
                        // throws and the method returns false. Replace drops every copy of that
                        // text.
                        int icc_begin = m_str.IndexOf("/ICC");
                        if (icc_begin != -1)
                        {
                            int icc_end = m_str.IndexOf(">>", icc_begin) + 1;
                            string temp2 = m_str.Substring(ink_begin - 1, icc_end - ink_begin + 2);
                            m_str = m_str.Replace(temp2, "");
                        }

                        // Rewrites the value up to the next '/': "/EnableDeviceColorCalibration
                        // false /X" becomes "/EnableDeviceColorCalibration true /X". If no '/'
                        // follows, the length is negative and the method returns false.
                        int calib_begin = m_str.IndexOf("/EnableDeviceColorCalibration");
                        if (calib_begin != -1)
                        {
                            int calib_end = m_str.IndexOf("/", calib_begin + 1);
                            string oldCalib = m_str.Substring(calib_begin, calib_end - calib_begin);
                            string newCalib = "/EnableDeviceColorCalibration true ";

                            StringBuilder sb = new StringBuilder(m_str);
                            sb = sb.Replace(oldCalib, newCalib, calib_begin, oldCalib.Length);
                            m_str = sb.ToString();
                        }
                    }

                    //NoInk.pdf 专色转换为白色！
                    if(m_isSaveInk)
                    {
                        // Spots are the entries that are not exactly Cyan, Magenta, Yellow or
                        // Black.
                        List<String> m_spots = new List<string>();
                        for (int k = 0; k < m_colors.Count();k++ )
                        {
                            if (m_colors[k] != "Cyan" && m_colors[k] != "Magenta" &&
                                m_colors[k] != "Yellow" && m_colors[k] != "Black")
                            {
                                m_spots.Add(m_colors[k]);
                            }
                        }

                        for (int k = 0; k < m_spots.Count(); k++ )
                        {
                            // For each spot, finds "(name)" after /SpotSeparationControlTable and
                            // forces the following flag to 0, so "(Orange) 1" becomes "(Orange)
                            // 0". Only one space followed by 0 or 1 is recognised. The replacement
                            // has the same length as the match, so later indices stay valid.
                            int m_str1 = m_str.IndexOf("/SpotSeparationControlTable");
                            if (m_str1 != -1)
                            {
                                var sArray = string.Format("({0})", m_spots[k]);
                                int spot1 = m_str.IndexOf(sArray, m_str1);
                                if (spot1 != -1)
                                {
                                    string spottemp = m_str.Substring(spot1, sArray.Length + 2);
                                    if (spottemp == sArray + " 0" || spottemp == sArray + " 1")
                                    {
                                        string temp = string.Format("({0}) 0", m_spots[k]);
                                        StringBuilder sb = new StringBuilder(m_str);

                                        sb = sb.Replace(spottemp, temp, spot1, temp.Length);
                                        m_str = sb.ToString();
                                    }
                                }
                            }
                        }

                        //ticket设置Job.pdf
                        int mark_begin = m_str.IndexOf("ripmark1bit.pdf");
                        if (mark_begin != -1)
                        {
                            // The entry replaced starts at the last /FileName before
                            // "ripmark1bit.pdf"; the +16 covers that name's 15 characters plus the
                            // following character.
                            int mark_end = m_str.LastIndexOf("/FileName", mark_begin);
                            if (mark_end >= 0 && mark_begin >= mark_end)
                            {
                                string mark = m_str.Substring(mark_end, mark_begin - mark_end + 16);
                                var newfile = string.Format("{0}_RipMark.pdf", desFileName);
                                if (File.Exists(newfile))
                                {

                                    // Backslashes are doubled as string escapes in the ticket:
                                    // D:\Out\Job1 gives "/FileName (D:\\Out\\Job1_RipMark.pdf)".
                                    var mark1 = string.Format("/FileName ({0})", newfile);
                                    mark1 = mark1.Replace("\\", "\\\\");

                                    StringBuilder sb = new StringBuilder(m_str);
                                    sb = sb.Replace(mark, mark1, mark_end, mark.Length);
                                    m_str = sb.ToString();
                                }
                                else
                                {
                                    // A missing replacement mark file clears both flags, and
                                    // Process reports IDS_NoMarkFile.
                                    bOk = false;
                                    m_bMark = false;
                                }
                            }
                        }

                    }

                    // Closing the reader also closes fStream; the using block disposes it again.
                    sReader.Close();
                }
                catch
                {
                    bOk = false;
                    sReader.Close();
                }

                return bOk;
            }  
        }


        //计算tiff图像数据
        private float loadInkData(string imgurl, string m_Separation)
        {
            // Backslashes become forward slashes before the bitmap is loaded; the using block
            // disposes it.
            using (Bitmap curimg = new Bitmap(imgurl.Replace('\\', '/')))
            {
                try
                {
                    if (curimg == null)
                        return -1f;
                    int rotate = 0;

                    // BBox is read as space-separated numbers and only the first two are used, as
                    // X and Y; unparsable values become 0.
                    string bBox = param.Source.BBox;
                    var tmpArray = bBox.Split(' ');
                    float.TryParse(tmpArray[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float m_X);
                    float.TryParse(tmpArray[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float m_Y);

                    // Physical size from pixels and dpi, then points: 2400 px at 300 dpi is 8 in =
                    // 203.2 mm = 576 pt.
                    double m_Width = (float)(curimg.Width / curimg.HorizontalResolution * 25.4);
                    double m_Height = (float)(curimg.Height / curimg.VerticalResolution * 25.4);

                    float plateWidth = (float)(m_Width * 72 / 25.4);
                    float plateHeight = (float)(m_Height * 72 / 25.4);

                    int inkSlotCount = 1;

                    // m_X goes in as the plate width and plateWidth as the printer width. With m_X
                    // = 0 the scaling divides by zero, Convert.ToInt32 throws on the infinite
                    // value, and the method returns -1.
                    int[] splitPositions = calcTiffPreviewImageSplitPositions(curimg, rotate, m_X, plateWidth, inkSlotCount);
                    return calcInkData(m_Separation, curimg, rotate, splitPositions, m_Y, plateHeight);
                }
                catch (Exception)
                {
                    curimg.Dispose();
                    return -1f;
                }
            }
        }

        private int[] calcTiffPreviewImageSplitPositions(System.Drawing.Image prevImage, int rotate, float plateWidth, float printerWidth, int inkSlotCount)
        {
            // Centres the printer width over the plate: each boundary i*printerWidth/slots -
            // offset is scaled from points to pixels. With a 2400-px image, plateWidth 500 and
            // printerWidth 576, offset is 38 and the one-slot boundaries are round(2400*-38/500) =
            // -182 and round(2400*538/500) = 2582.
            float printerPlateOffset = (printerWidth - plateWidth) / 2;
            int[] splitCore = new int[inkSlotCount + 1];

            int printerImageWidth = 0;
            // At 90 or 270 degrees the image height runs across the printer width.
            switch (rotate)
            {
                case 0:
                case 180:
                    printerImageWidth = prevImage.Width;
                    break;
                default:
                    printerImageWidth = prevImage.Height;
                    break;
            }

            for (int i = 0; i < splitCore.Length; i++)
            {
                float xPos = printerWidth * i / inkSlotCount - printerPlateOffset;
                splitCore[i] = Convert.ToInt32(
                    Math.Round(printerImageWidth * xPos / plateWidth)
                    );
            }

            return splitCore;
        }

        private int GetGrayColor(System.Drawing.Color color)
        {
            int R = color.R;
            int G = color.G;
            int B = color.B;
            // Integer luminance: the weights sum to 65536, so the shift divides by 65536; white
            // (255,255,255) yields 255 and black 0, roughly 0.299R + 0.587G + 0.114B.
            int gray = (R * 19595 + G * 38469 + B * 7472) >> 16;
            return gray;
        }

        /// <summary>
        /// 计算墨量
        /// </summary>
        /// <param name="img">Tiff图像</param>
        /// <param name="splitPositions">x轴分割，=颜色数量+1(计算每个节墨块墨量)</param>
        /// <param name="plateHeigth">节墨动作长度=Tiff图像长度=plateHeight</param>
        /// <param name="printHeigh">节墨模块长度=plateWidth=printerWidth</param>
        /// <returns></returns>
        private float calcInkData(string separationName, Bitmap img, int rotate, int[] splitPositions, float plateHeigth, float printHeigh)
        {
            //图像方向是否与节墨方向相同
            bool neededRotate = rotate == 0 || rotate == 180;
            // neededRotate is true for 0 and 180, where image width runs along the split axis; for
            // 180 and 270 the slot results are stored in reverse order.
            bool inverseOder = (rotate == 180 || rotate == 270);//计算墨量顺序是否颠倒

            int imgWidth;
            int imgHegith;
            if (neededRotate)
            {
                imgWidth = img.Width;
                imgHegith = img.Height;
            }
            else
            {
                imgWidth = img.Height;
                imgHegith = img.Width;
            }

            float[] ret = new float[splitPositions.Length - 1];//存放节墨墨量信息
            float ret1 = 0;
            for (int i = 0; i < ret.Length; i++)//i代表每个颜色的节墨块
            {
                int xStart = splitPositions[i];//xStart起始长度
                int xEnd = splitPositions[i + 1] - 1;//xEnd终止长度
                // A slot entirely left of the image or entirely beyond its width counts 0.
                // Otherwise its ends are clamped into 0..imgWidth-1, so -182..2581 on a 2400-px
                // image becomes 0..2399.
                if (((xStart < 0) && (xEnd < 0)) || ((xStart > imgWidth) && (xEnd > imgWidth)))
                {
                    ret[i] = 0;
                }
                else
                {
                    xStart = Math.Max(0, xStart);
                    xEnd = Math.Max(0, xEnd);

                    xStart = Math.Min(xStart, imgWidth - 1);
                    xEnd = Math.Min(xEnd, imgWidth - 1);
                    long m = 0;//m = 每个节墨块总灰度
                    double m1 = 0;//m1为节墨块总点数 

                    //计算每个节墨块总灰度及节墨块总点数 
                    for (int x = xStart; x <= xEnd; x++)//计算每个节墨块墨量
                    {
                        // Every bitmap row is summed regardless of rotate, one GetPixel call per
                        // pixel.
                        for (int y = 0; y < img.Height; y++)
                        {
                            m1++;
                            System.Drawing.Color pixel = img.GetPixel(x, y);
                            m += GetGrayColor(pixel);//获取灰度值
                        }
                    }

                    int k = 0;
                    if (inverseOder)
                    {
                        k = ret.Length - i - 1;
                    }
                    else
                    {
                        k = i;
                    }

                    //计算每个节墨块墨量
                    float _t = 1 - m / (float)((long)(xEnd - xStart + 1) * img.Height * 255);
                    ret[k] = _t;
                    ret1 = _t;
                }
            }
            // Returns the last slot computed, the only one when loadInkData uses one slot, or 0
            // when every slot lies outside the image.
            return ret1;
        }

        public string getParseString(string spotName)
        {
            // Characters Windows forbids in file names, plus '=', become '_' so a separation name
            // can form part of a path: "Spot:A/B" becomes "Spot_A_B".
            string tmpStr = spotName.Replace("*", "_");
            tmpStr = tmpStr.Replace("?", "_");
            tmpStr = tmpStr.Replace("\\", "_");
            tmpStr = tmpStr.Replace("/", "_");
            tmpStr = tmpStr.Replace(":", "_");
            tmpStr = tmpStr.Replace('"', '_');
            tmpStr = tmpStr.Replace("|", "_");
            tmpStr = tmpStr.Replace("<", "_");
            tmpStr = tmpStr.Replace(">", "_");
            tmpStr = tmpStr.Replace("=", "_");
            return tmpStr;
        }

        /// <summary>
        /// 获取 颜色CMYK信息
        /// </summary>
        /// <param name="colorName">颜色名称</param>
        /// <param name="ColorValueMap">配置文件数据</param>
        /// <returns>CMYK</returns>
        private string GetColorCMYK(string colorName, IDictionary<string, float[]> ColorValueMap)
        {
            // Process colors, matched case-insensitively, get an empty CMYK part.
            if (string.Compare(colorName, "Cyan", true) == 0) return string.Empty;
            if (string.Compare(colorName, "Magenta", true) == 0) return string.Empty;
            if (string.Compare(colorName, "Yellow", true) == 0) return string.Empty;
            if (string.Compare(colorName, "Black", true) == 0) return string.Empty;

            float[] d;
            ColorValueMap.TryGetValue(colorName, out d);

            // Each 0..1 component is scaled to 0..255, rounded half up and joined with ';' plus a
            // trailing ';': {0, 0.5, 1, 0} gives "0;128;255;0;". An unknown spot falls back to
            // "0;0;0;255;".
            if (d != null)
            {
                string ret = string.Join(";", d //四色组成
                    .Select(o => (int)(o * 255 + 0.5))//颜色转255组成
                    .Select(o => o.ToString())
                    .ToArray());
                return ret + ";";
            }
            else
                return @"0;0;0;255;";
        }

        public bool NewCreateBlockThumb(string SrcPath, string DesPath, string[] colors,
            string LookupPath, int dwLeft, int dwTop, int dwWidth, int dwHeight,
            int nThumbRes, IDictionary<string, float[]> ColorValueMap, bool m_isSaveInk)
        {
            // The shared COM host wrapper is disposed when the using block ends; the image-utils
            // object is found in that host or created there.
            using (var comHostWithUnload = ServiceHubExtension.Find<ISharedComHost>(ExtPoint.Services))
            {
                string sepList = string.Empty;

                var utils = comHostWithUnload.Host.FindOrCreate<IImageUtils>(o =>
                    COMActivator.HostCOM<ImageUtilsClass>(o));


                SortOrderColor(colors);

                // Separations are walked in the caller's order, spots included.
                foreach (string spot in colors)
                {
                    string spotName = getParseString(spot);
                    string srcTemp = SrcPath + "_" + spotName;
                    // Per-separation thumbnails and list entries are produced only when nThumbRes
                    // is 0; otherwise sepList is still empty when GenJpeg runs.
                    if (nThumbRes == 0)
                    {
                        // For DesPath C:\out\job.jpg and Cyan this is C:\out\job_Cyan_Thum.jpg.
                        // Each entry appended is "path;name;cmyk|", and process colors leave the
                        // CMYK part empty, e.g. "...;Cyan;|".
                        string desPath = Path.GetDirectoryName(DesPath) + "\\" + Path.GetFileNameWithoutExtension(DesPath) + "_" + spotName + "_Thum.jpg";

                        sepList = sepList + desPath + ";"//单个jpg缩略图路径
                        + spotName + ";"//单个颜色名称
                        + GetColorCMYK(spot, ColorValueMap).Replace(",", ";") + "|";

                        if(m_isSaveInk)
                        {
                            // ChangeExtension with null drops a trailing extension, so SrcPath
                            // C:\in\job and Cyan give C:\in\job_Cyan_Pre.jpg; a spot name
                            // containing '.' loses the part after its last dot. A missing source
                            // is skipped without error.
                            string thumFull = Path.ChangeExtension(srcTemp, null);
                            thumFull = thumFull + "_Pre.jpg";
                            if (File.Exists(thumFull))
                            {
                                File.Copy(thumFull, desPath, true);
                            }
                        }
                        else
                        {
                            // Without ink save, every separation gets a copy of the same
                            // SrcPath.tif.
                            string thumFull = SrcPath + ".tif";
                            if (File.Exists(thumFull))
                            {
                                File.Copy(thumFull, desPath, true);
                            }
                        }                        
                    }
                }
                // The composite goes to C:\out\job_Thumb.jpg for the example above, with
                // LookupPath passed as the color table.
                DesPath = Path.GetDirectoryName(DesPath) + "\\" + Path.GetFileNameWithoutExtension(DesPath) + "_Thumb.jpg";
                bool ret = GenJpeg(utils, DesPath, LookupPath, sepList, 90);
                return ret;
            }
        }

        /// <summary>
        /// Opens the source dot file through the registered handler and writes a ZIP-compressed
        /// TIFF through a gray conversion. nThumbRes 0 uses the fast conversion with a rectangle
        /// from the origin sized dwWidth by dwHeight; otherwise Mono2Gray runs at nThumbRes in both
        /// directions with nbit, the rectangle given as left, top, right, bottom. Any exception
        /// yields false.
        /// </summary>
        private static bool GenTiff(IComHost host, IImageUtils utils, string SrcFilePath, string desFilePath, int dwLeft, int dwTop, int dwWidth, int dwHeight, int nThumbRes, int nbit)
        {
            try
            {
                var pFileHandle = ServiceHubExtension.Find<IDotFileHandler>(ExtPoint.Services);
                var pDotFileOpen = pFileHandle.AssertOpen(SrcFilePath, host);
                object m_destDot = utils.CreateTIF(desFilePath, CompressMode.Compress_ZIP);

                if (nThumbRes == 0)
                {
                    m_destDot = utils.Mono2GrayFast(0, m_destDot);
                    pDotFileOpen.RectOut(m_destDot, new int[] { 0, 0, dwWidth, dwHeight });
                }
                else
                {
                    m_destDot = utils.Mono2Gray(nThumbRes, nThumbRes, 0, nbit, m_destDot);
                    pDotFileOpen.RectOut(m_destDot, new int[] { dwLeft, dwTop,
                        dwLeft + dwWidth, dwTop + dwHeight });
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 生成缩略图
        /// </summary>
        private bool GenJpeg(IImageUtils utils, string desFilePath, string ColorTable, string SepList, int quality)
        {
            try
            {
                // Any failure while creating or saving the JPEG yields false.
                var jpegsave = utils.CreateJPG(SepList, ColorTable, 0, quality);
                jpegsave.save(desFilePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public string[] SortOrderColor(string[] colors)
        {
            // Keeps only the process colors present, matched case-insensitively but returned in
            // canonical casing and C, M, Y, K order: {"black", "Orange", "Cyan"} gives {"Cyan",
            // "Black"}. Spots are dropped, duplicates collapse, and an empty input gives an empty
            // array, which Process treats as no color.
            var orderColors = new[] {"Cyan", "Magenta", "Yellow", "Black"};
            var newColorList = new List<string>();
            foreach (string order in orderColors)
            {
                if (colors.Contains(order, StringComparer.OrdinalIgnoreCase))
                {
                    newColorList.Add(order);
                }
            }

            {
                var count = newColorList.Count;
                var ret = new string[count];
                {
                    for (int k = 0; k < count; k++)
                    {
                        ret[k] = newColorList[k];
                    }
                    return ret;
                }
            }
        }

        //删除无节墨报告过程所中间调用的文件
        public void DelInkSaveReportFile(string path,string[] colors)
        {
            // First pass always deletes the _NoInk.fmp and _NoInk.fmp.tif files of the four
            // process colors, whether or not the job has them.
            string[] m_s = new string[]{"Cyan","Magenta","Yellow","Black"};
            for (int i = 0; i < m_s.Length; i++)
            {
                try
                {
                    string desFile = path + "_" + m_s[i] + "_NoInk.fmp";
                    if (File.Exists(desFile))
                    {
                        File.Delete(desFile);
                    }

                    string desFile1 = path + "_" + m_s[i] + "_NoInk.fmp.tif";
                    if (File.Exists(desFile1))
                    {
                        File.Delete(desFile1);
                    }
                }
                catch (Exception)
                {
                    // A failure on one color doesn't stop the others.
                    continue;
                }
            }
            for (int i = 0; i < colors.Length; i++)
            {
                try
                {
                    string m1 = colors[i];
                    string desFile = path + "_" + m1 + "_NoInk.fmp";
                    // Second pass covers the job's own separations: the .fmp files only for names
                    // outside the process list (exact case), the _NoInk.ISR file for every color.
                    // The .DOW rasters are not deleted here.
                    if (File.Exists(desFile) && !m_s.Contains(m1))
                    {
                        File.Delete(desFile);
                    }
                    string desFile1 = path + "_" + m1 + "_NoInk.fmp.tif";
                    if (File.Exists(desFile1) && !m_s.Contains(m1))
                    {
                        File.Delete(desFile1);
                    }
                    string desFile2 = path + "_" + m1 + "_NoInk.ISR";
                    if (File.Exists(desFile2))
                    {
                        File.Delete(desFile2);
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// 添加无节墨报告到数据库
        /// </summary>
        /// <param name="obj">无节墨报告类</param>
        private void AddInkSaveReport(InkSaveinfo obj)
        {
            // Windows authentication against the Elecroc catalog on the local default server.
            string connStr = "Integrated Security=true;initial catalog=Elecroc;data source=.";
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(connStr);
                conn.Open();

                // The stored ResName gets ".fmp" appended.
                string strName = obj.ResName + ".fmp";

                string strSql = "select * from InkSaveReport where SrcResID=@SrcResID order by ID";

                SqlCommand sqlCmd = new SqlCommand(strSql, conn);
                // A null SrcResID queries for the empty string.
                sqlCmd.Parameters.AddWithValue("@SrcResID", (object)obj.SrcResID ?? string.Empty);
                SqlDataReader reader = sqlCmd.ExecuteReader();

                DataTable dt = new DataTable();
                dt.Load(reader);

                // The rows are loaded and the reader closed before the second command runs on the
                // same connection.
                reader.Close();

                string strQuery = "";
                // Any existing row for this SrcResID means update, and the UPDATE rewrites every
                // row with that SrcResID; otherwise one row is inserted.
                if (dt.Rows.Count > 0)
                {
                    //update
                    strQuery = "UPDATE InkSaveReport SET ResID=@ResID,ResName=@ResName, FileName=@FileName,OPTime=@OPTime,Ink_C=@Ink_C,Ink_M=@Ink_M,Ink_Y=@Ink_Y,Ink_K=@Ink_K,NoInk_C=@NoInk_C,NoInk_M=@NoInk_M,NoInk_Y=@NoInk_Y,NoInk_K=@NoInk_K where SrcResID=@SrcResID";
                }
                else
                {
                    //add
                    strQuery = "INSERT INTO InkSaveReport (ResID,SrcResID,ResName,FileName,OPTime,Ink_C,Ink_M,Ink_Y,Ink_K,NoInk_C,NoInk_M,NoInk_Y,NoInk_K) VALUES (@ResID,@SrcResID,@ResName,@FileName,@OPTime,@Ink_C,@Ink_M,@Ink_Y,@Ink_K,@NoInk_C,@NoInk_M,@NoInk_Y,@NoInk_K)";
                }

                SqlCommand cmd = new SqlCommand(strQuery, conn);
                // ToString().Trim() throws on a null ResID, SrcResID or filename; the catch then
                // reports and rethrows.
                cmd.Parameters.AddWithValue("@ResID", obj.ResID.ToString().Trim());
                cmd.Parameters.AddWithValue("@SrcResID", obj.SrcResID.ToString().Trim());
                cmd.Parameters.AddWithValue("@ResName", strName.ToString().Trim());
                cmd.Parameters.AddWithValue("@FileName", obj.filename.ToString().Trim());
                cmd.Parameters.AddWithValue("@OPTime", (object)obj.op_time ?? string.Empty);
                // Ink values go out as invariant-culture text, e.g. 0.12346, never with a locale
                // decimal comma.
                cmd.Parameters.AddWithValue("@Ink_C", obj.ink_C.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@Ink_M", obj.ink_M.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@Ink_Y", obj.ink_Y.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@Ink_K", obj.ink_K.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@NoInk_C", obj.noink_C.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@NoInk_M", obj.noink_M.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@NoInk_Y", obj.noink_Y.ToString(CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@NoInk_K", obj.noink_K.ToString(CultureInfo.InvariantCulture));
                cmd.ExecuteNonQuery();
                //写日志
                base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_SaveDataOK, MessageType.MSG_NORMAL);
            }
            catch (Exception ex)
            {
                //写出错文件
                base.ReportMsg(Beldevo.Brabetra.JTP.SimpleJTP.InkSaveReport.Resource.IDS_SaveDataFail, MessageType.MSG_ERROR);
                // The rethrow reaches Process's outer handler, which reports it and returns 1.
                throw ex;
            }
            finally
            {
                // The connection is closed on success and failure alike.
                if (conn != null)
                    conn.Close();
            }
        }
    }
	#endregion 
}
