/*
 * Reads the default kernel version from a kernels.ini file on this machine's share, then compares
 * it with the version embedded in a PDF or writes it into one through PDFEmbedInfo. The version
 * and checkConfig fields are static state shared by all calls; CheckPDFVersion and EmbedPDFVersion
 * load them on first use by calling GetDefaultVersion, while GetEmbededVersion does not need them.
 * Each PDF method constructs PDFEmbedInfo, must get NO_ERROR from Init before reading or
 * processing, and calls Finish in its finally block.
 */
using System;
using System.Text;
using System.IO;

namespace Beldevo.Brabetra.JTP.Norm
{
    class EmbedPDFVersionHelper
    {
        /// <summary>
        /// Set only after a full successful read of the ini file; until then every check or embed
        /// call runs GetDefaultVersion again.
        /// </summary>
        static bool checkConfig=false;

        /// <summary>
        /// Result of PDFEmbedInfo.Init and Process that counts as success.
        /// </summary>
        static readonly int NO_ERROR = 0;

        

        /// <summary>
        /// Stays 0 until a read succeeds, so comparisons and embeds before that use 0.
        /// </summary>
        private static int version;

        private static string time;
        /// <summary>
        /// 获取服务器上的Kernel版本及时间，同时赋值给相关静态变量
        /// </summary>
        public static void GetDefaultVersion()
        {
            // For a machine named SRV01 this gives
            // \\SRV01\Brabetra\Resources\profile\Kernels\kernels.ini.
            string KernelPath = @"\\" + System.Environment.MachineName + "\\Brabetra\\Resources\\profile\\Kernels\\kernels.ini";
            bool bError = false;
            int nRetry = 0;
            // Any exception counts as a failed attempt, including an unreadable share or a value
            // Convert.ToInt32 rejects. The loop makes at most 10 attempts with no pause between
            // them. It then returns without signalling failure and leaves version and checkConfig
            // unchanged.
            do
            {
                try
                {
                    using (StreamReader sr = new StreamReader(KernelPath, Encoding.UTF8))
                    {
                        Beldevo.Utils.INIFileAccessor iniInfo = new Beldevo.Utils.INIFileAccessor(sr);
                        string strKernelDefault = iniInfo.GetValue("kerneldefault", "name", "");
                        bError = false;
                        // A missing name key gives "" here, which Convert.ToInt32 rejects by
                        // throwing, so the attempt is retried.
                        version = Convert.ToInt32(strKernelDefault);
                        time = iniInfo.GetValue("kerneldefault", "time", "").ToString();
                        sr.Close();
                        checkConfig = true;
                    }
                }
                catch(Exception ex)
                {
                    nRetry++;
                    bError = true;
                }
            }
            while (bError && nRetry < 10);
        }
        /// <summary>
        /// 获取PDF中嵌入的Kernel版本
        /// </summary>
        /// <param name="pdlPath"></param>
        /// <param name="pdfPath"></param>
        /// <returns></returns>
        public static int GetEmbededVersion(string pdlPath, string pdfPath)
        {
            Beldevo.DocGenWrapper.PDFEmbedInfo pdfEmbedInfo = null;
            try
            {
                pdfEmbedInfo = new Beldevo.DocGenWrapper.PDFEmbedInfo(pdlPath, pdfPath);
                // Both an Init failure and an exception return 0, the same value as a PDF whose
                // embedded version is 0.
                int nRet = pdfEmbedInfo.Init();
                if (nRet == NO_ERROR)
                    return pdfEmbedInfo.SrcRipVersion;
                else
                    return 0;
            }
            catch(Exception ex)
            {
                return 0;
            }
            finally
            {
                if (pdfEmbedInfo != null)    
                    pdfEmbedInfo.Finish();
            }
        }
        /// <summary>
        /// 检查PDF中嵌入Kernel版本是否为当前版本
        /// </summary>
        /// <param name="pdlPath"></param>
        /// <param name="pdfPath"></param>
        /// <param name="nVersion"></param>
        /// <param name="bCheck"></param>
        /// <returns></returns>
        public static int CheckPDFVersion(string pdlPath, string pdfPath,ref int nVersion,bool bCheck)
        {            
            Beldevo.DocGenWrapper.PDFEmbedInfo pdfEmbedInfo = null;
            try
            {
                // Results: 1 when checking is off, 0 when the versions match, -1 on a mismatch, -2
                // when Init fails and -3 on an exception. nVersion is written only on a mismatch.
                if (bCheck)
                {
                    if (!checkConfig)
                    {
                        GetDefaultVersion();
                    }
                    pdfEmbedInfo = new Beldevo.DocGenWrapper.PDFEmbedInfo(pdlPath, pdfPath);
                    int nRet = pdfEmbedInfo.Init();
                    if (nRet == NO_ERROR)
                    {
                        // If the ini file was never read, version is 0, so a PDF embedding version
                        // 5 reports -1 with nVersion set to 5.
                        if (pdfEmbedInfo.SrcRipVersion != version)
                        {
                            nVersion = pdfEmbedInfo.SrcRipVersion;
                            return -1; //版本不一致
                        }
                        return 0;//检查成功
                    }
                    else
                        return -2; //检查失败
                }
                return 1;//配置为不检查
            }
            catch(Exception ex)
            {
                return -3; //检查失败
            }
            finally
            {
                if (pdfEmbedInfo != null)
                    pdfEmbedInfo.Finish();
            }           
        }

        /// <summary>
        /// 创建PDF后嵌入kernel版本信息
        /// </summary>
        /// <param name="pdlPath"></param>
        /// <param name="nVersion"></param>
        /// <returns></returns>
        public static int EmbedPDFVersion(string pdlPath, ref int nVersion, bool bEmbed)
        {            
            Beldevo.DocGenWrapper.PDFEmbedInfo pdfEmbedInfo = null;
            int nRet= 0;
            try
            {
               
                if (bEmbed)
                {                  
                    if (!checkConfig)
                    {
                        GetDefaultVersion();
                    }
                    if (File.Exists(pdlPath))
                    {
                        // For C:\jobs\a.pdl this gives C:\jobs\a_Embed.pdf.
                        string strNewPDF = Path.GetDirectoryName(pdlPath) + "\\" + Path.GetFileNameWithoutExtension(pdlPath) + "_Embed.pdf";
                        // The last argument is 4 when DongleInfo.isDongleEncrypt is set, otherwise
                        // 0.
                        pdfEmbedInfo = new Beldevo.DocGenWrapper.PDFEmbedInfo(pdlPath, "", strNewPDF, "", "",-1, DongleInfo.isDongleEncrypt? 4:0);
                        nRet = pdfEmbedInfo.Init();
                        if (nRet != NO_ERROR)
                        {
                            return -2;
                        }
                        pdfEmbedInfo.RipVersion = version;
                        // Local time, e.g. 2020-01-31 14:05:09.
                        pdfEmbedInfo.RipEmbedTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        nRet = pdfEmbedInfo.Process();
                        if (nRet == NO_ERROR)
                        {
                            // Assigned as soon as Process succeeds, before the output file is
                            // checked.
                            nVersion = version;
                            if (File.Exists(strNewPDF))
                            {
                                // The source is deleted first because File.Move throws when its
                                // destination exists. The embedded copy then takes the original
                                // path.
                                File.Delete(pdlPath);
                                File.Move(strNewPDF, pdlPath);
                                return 0;//嵌入成功
                            }
                        }
                        else
                        {
                            return -3;//嵌入失败                     
                        }
                    }
                    else
                    {
                        return -1; //指定路径文件不存在
                    }
                }
                // Returned when bEmbed is false. It is also returned after a successful Process
                // that left no output file.
                return 1;
            }
            catch(Exception ex)
            {
                // Exceptions from any step, including the delete and move, return -2, the same
                // code as an Init failure.
                return -2; //嵌入失败
            }
            finally
            {
                if (pdfEmbedInfo != null)              
                    pdfEmbedInfo.Finish();
            }
        }     
    }
}
