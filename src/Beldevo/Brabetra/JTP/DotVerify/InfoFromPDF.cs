/*
 * Rebuilds an InfoStore from the verification tags written into a PDF's pages. GenInfo first calls
 * IsInfoPDF, which records the file path and page count and checks whether any page has a
 * RIPDICT_0 tag. Only then does GetInfoFromPDF read each page's RIPDICT_0, RIPDICT_1 and later
 * tags in turn. It decodes each hex string into a VerifyInfo and adds it under its 1-based page
 * number. The path and page count are instance state set by IsInfoPDF, so GetInfoFromPDF depends
 * on that call having run first.
 */
using Beldevo.Workflow.Process;
using Beldevo.Interop;
using System;
using System.Runtime.InteropServices;
using Beldevo.Workflow.Process.RIP;
using Beldevo.PDF;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// 从pdf中恢复InfoStore
    /// </summary>
    public class InfoFromPDF
    {
        /// <summary>
        /// Set by IsInfoPDF and read again by GetInfoFromPDF.
        /// </summary>
        public String _FilePath
        {
            get;
            private set;
        }

        private InfoStore _info;
        private int _PageCount;
        /// <summary>
        /// 从pdf页面Dotverify标签中还原InfoStore数据
        /// </summary>
        private void GetInfoFromPDF()
        {
            _info = new InfoStore();

            using (MD52PDF doc = new MD52PDF(this._FilePath))
            {
                for (int i = 0; i < _PageCount; i++)
                {
                    int j = i + 1;
                    int num = 0;
                    // Reads consecutive tags until the first missing one. A page with RIPDICT_0
                    // and RIPDICT_1 but no RIPDICT_2 adds two entries, and any tag after a gap is
                    // not read.
                    while(true)
                    {
                        string bstrDotInfo = "RIPDICT_" + num;
                        string bstrCheckSum = null;
                        doc.GetPageDotVerifyInfo(j, bstrDotInfo, out bstrCheckSum,true);
                        if(bstrCheckSum == null)
                            break;
                        VerifyInfo Info = InfoHexConvert.ConvertHexStr2Info(bstrCheckSum);
                        _info.AddInfo(j, Info);
                        num++;
                    }
             
                }
            }
        }
        /// <summary>
        /// 利用pdf生成infoStore，如果pdf没有Dotverify标签则返回NULL
        /// </summary>
        /// <param name="FilePath">pdf路径</param>
        /// <returns></returns>
        public InfoStore GenInfo(string FilePath)
        {
            // Cleared so that an untagged PDF returns null rather than the store from an earlier
            // call.
            _info = null;
            if (this.IsInfoPDF(FilePath))
            {
                this.GetInfoFromPDF();
            }
            return _info;
        }
        /// <summary>
        /// 检查此PDF是否是Dotverify检查过后的pdf
        /// </summary>
        /// <param name="FilePath">指定pdf文件的路径</param>
        /// <returns></returns>
        public bool IsInfoPDF(string FilePath)
        {
            this._FilePath = FilePath;
            // GetPageCount returns 0 on failure. The loop below then never runs and the method
            // returns false.
            this._PageCount = this.GetPageCount(FilePath);

            using (MD52PDF doc = new MD52PDF(FilePath))
            {
                for (int i = 1; i <= _PageCount; i++)
                {
                    string bstrDotInfo = "RIPDICT_0";
                    string bstrCheckSum = null;
                    doc.GetPageDotVerifyInfo(i, bstrDotInfo, out bstrCheckSum, true);
                    if (bstrCheckSum != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 获取指定pdf的总页数
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public int GetPageCount(string FilePath)
        {
            IComHost pInHost = null;
            pInHost = COMActivator.CreateExeHost();

            IDoPageInfo GetPageInfo =
                        COMActivator.HostCOM<DoPageInfoClass>(pInHost);
            Int32 Pagecount = 0;
            try
            {
                GetPageInfo.Open(FilePath);
                Pagecount = GetPageInfo.GetTotalPages();    
            }
            catch (Exception)
            {
                // On any failure while opening or counting, the host is released and the page
                // count is reported as 0.
                if (Marshal.IsComObject(pInHost)) Marshal.ReleaseComObject(pInHost);
                return 0;
            }
            GetPageInfo.Close();
            if (Marshal.IsComObject(pInHost)) Marshal.ReleaseComObject(pInHost); 
            return Pagecount;
        }
    }
}
