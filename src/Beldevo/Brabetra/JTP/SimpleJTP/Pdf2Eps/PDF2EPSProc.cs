using System.IO;
using Pdf2EpsCom.Interop;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps
{
    /// <summary>
    /// PDF 转 EPS 的简单过程基类: 执行参数 param 是本 JTP 的 PDFParam
    /// </summary>
    public abstract class SimpleProc : global::Beldevo.Brabetra.JTP.SimpleJTP.SimpleProc
    {
        protected new PDFParam param;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
        }
    }

    /// <summary>
    /// PDF 转 EPS 的处理(另一半): 转换器与 EPS 写出器, 解密的中间文件, 预分色的判断, 结果复制到各输出目录
    /// </summary>
    public partial class PDF2EPSProc
    {
        private IPdf2EpsWrapper pdf2eps;
        private IOutEps outeps;
        /// <summary>源文件已解密到 strDecryptFile</summary>
        private bool bCrypt;
        private string strDecryptFile;

        public PDF2EPSProc(SimpleHost hold, ref SimpleProcItem item)
            : base(hold, ref item)
        {
            param = (PDFParam)item.param;
            param.ParseParam();
        }

        /// <summary>第一页是预分色的</summary>
        private bool IsSepPDF(string path)
        {
            int sep = 0;
            PageInfo.Open(path);
            try
            {
                PageInfo.IsSepPDF(1, ref sep);
            }
            finally
            {
                PageInfo.Close();
            }
            return sep == 1;
        }

        /// <summary>file 复制为各目录下的 name(不覆盖时同名的另取 name_0001 ...)</summary>
        private void CopyFile2MultiPath(string[] paths, string file, string name, bool bOverride)
        {
            foreach (string path in paths)
                CLRHost.HostSvc("CopyFile", path, file, Path.GetFileName(name), bOverride);
        }
    }
}
