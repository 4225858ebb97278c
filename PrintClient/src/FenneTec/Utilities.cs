using System;
using System.Windows.Forms;

using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Security.Principal;

using FenneTec.Entities;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;

namespace FenneTec
{
    public class FOUNOER
    {
        /// <summary>
        /// 初始化ACDLL
        /// </summary>
        /// <param name="init"></param>
        /// <returns></returns>
        [DllImport("fzac.dll")]
        public static extern int ACDll_Initialize(ref AC_INIT_STRUCT init);

        [DllImport("fzac.dll")]
        public static extern int ACDll_GetACBuildNumber();

        /// <summary>
        /// 反初始化ACDLL
        /// </summary>
        /// <returns></returns>
        [DllImport("fzac.dll")]
        public static extern int ACDll_UnInitialize();

        /// <summary>
        /// 设置反复印参数
        /// </summary>
        /// <param name="ac_printer_id"></param>
        /// <param name="ac_pattern_id"></param>
        /// <param name="ac_resv"></param>
        /// <returns></returns>
        
        [DllImport("fzac.dll")]
        public static extern int ACDll_SetACParameters(int ac_printer_id, int ac_pattern_id, int ac_resv);

        /// <summary>
        /// 对PDF文件的指定页面进行反复印处理
        /// </summary>
        /// <param name="ac_input"></param>
        /// <param name="ac_output"></param>
        /// <param name="ac_pages"></param>
        /// <param name="ac_num"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        
        [DllImport("fzac.dll")]
        public static extern int ACDll_AntiCopyPDFFile(string ac_input, string ac_output, int ac_pages, int ac_num, float[] location);

        /// <summary>
        /// 按XML的方式反复印处理PDF方式
        /// </summary>
        /// <param name="ac_input"></param>
        /// <param name="ac_output"></param>
        /// <param name="ac_xml"></param>
        /// <returns></returns>
        [DllImport("fzac.dll")]
        public static extern int ACDll_AntiCopyPDFFileXML(object ac_input, object ac_output, object ac_xml);


        #region 合并凡方 
        public static int FZ_MergePDFs(string xml_stream, int xml_len, string key) { return Fzpm.FZ_MergePDFs(xml_stream, xml_len, key); }

        #endregion

        #region 解析出错xml
        /// <summary>
        /// 解析出错xml
        /// </summary>
        /// <param name="errCode"></param>
        /// <returns></returns>
        public static string FunderErrorInfo(int errCode) { 
            string resultMsg = "";
            string errCodeText = "0x" + Convert.ToString(errCode, 16);
            switch (errCodeText)
            {
                case "0x10000001": resultMsg = "分析xml失败"; break;
                case "0x10000002": resultMsg = "缺少目标文件名"; break;
                case "0x10000003": resultMsg = "缺少目标文件页码"; break;
                case "0x10000004": resultMsg = "目标文件页码不符合约定"; break;
                case "0x10000005": resultMsg = "缺少需合并的源文件页码"; break;
                case "0x10000006": resultMsg = "缺少源文件在目标文件中的层叠顺序"; break;
                case "0x10000007": resultMsg = "XML中指定的源文件的页码错误，不是该文件有效页码"; break;

                case "0x20000001": resultMsg = "创建Info实例失败"; break;
                case "0x20000002": resultMsg = "创建Merge实例失败"; break;
                case "0x20000003": resultMsg = "创建Merge失败"; break;
                case "0x20000004": resultMsg = "创建Doc Info失败"; break;
                case "0x20000005": resultMsg = "获取文件大小失败"; break;
                case "0x20000006": resultMsg = "创建Sheet失败"; break;
                case "0x20000007": resultMsg = "放置页面失败"; break;
                case "0x20000008": resultMsg = "关闭Sheet失败"; break;
                case "0x20000009": resultMsg = "关闭Merge失败"; break;
                case "0x2000000a": resultMsg = "关闭Doc Info失败"; break;
                case "0xf0000001": resultMsg = "缺少内存资源"; break;
                default: resultMsg = "未知错误"; break;
            
            }
            if (resultMsg != "") resultMsg = resultMsg + "(" + errCodeText + ")";
            return resultMsg;
        }
        #endregion
    }
}
