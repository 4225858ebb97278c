using System;
using System.IO;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Interop;
using Beldevo.Collections;
using Beldevo.PDF;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>
    /// 简单过程处理一个 PDF 文件的基类: 参数(param, 各 JTP 的 PDFParam), 所在的 COM 主机,
    /// PDF 引擎(页面信息、加密的判断、页数), 消息报告, 产物的完成
    /// </summary>
    public abstract class SimpleProc
    {
        /// <summary>PDF 文件的加密方式</summary>
        public enum EncrptType
        {
            /// <summary>未加密</summary>
            No,
            /// <summary>标准加密(RC4/AES), 解密器可解</summary>
            RC4_128,
            /// <summary>加密狗(其它安全处理器)加密, 不能处理</summary>
            SecurityDog,
            /// <summary>004 的名称</summary>
            E_NONE = No,
            E_RC4 = RC4_128,
            E_NOT_SUPPORTED = SecurityDog,
            /// <summary>067 的名称</summary>
            None = No,
            Brabetra = RC4_128,
            Unkown = SecurityDog,
        }

        /// <summary>
        /// 各 JTP 加载的引擎: 页面信息总要加载; 合并(MergeDll, PDFTools)加载页面合并器, PDFTools 另加载灰度转换
        /// (其余引擎由各 JTP 的资源加载). 值未见于代码, 按声明次序
        /// </summary>
        public enum LoadDllType
        {
            Decrypter,
            Preflight,
            Rip,
            PDFColor,
            Dependency,
            PDFToolT,
            DllTrap,
            MergeDll,
            PDFTools,
            PDFCutter,
            PDFShell,
            Pdf2EPS,
        }

        public const int NoErrorReturn = 0;
        public const int ErrorReturn = 1;

        private readonly SimpleHost _hold;
        private readonly SimpleProcItem _item;

        /// <summary>执行参数: 各 JTP 的 PDFParam</summary>
        protected IPDFParam param;

        /// <summary>PDF 解密器</summary>
        protected ICrypterObj Crypt;

        /// <summary>解密输出的合并器</summary>
        protected IPDFMerging PDFDecryptMerge;

        protected SimpleProc(SimpleHost hold, ref SimpleProcItem item)
        {
            _hold = hold;
            _item = item;
        }

        public IComHost COMHost
        {
            get { return _hold.COMHost; }
        }

        public IClrHost CLRHost
        {
            get { return _hold.CLRHost; }
        }

        public IResCOMHost ResComHost
        {
            get { return _hold.ResComHost; }
        }

        /// <summary>PDF 页面信息引擎(Load 后可用)</summary>
        public IDoPageInfo PageInfo { get; private set; }

        /// <summary>页面合并器(Load MergeDll/PDFTools 后可用)</summary>
        public IPDFMerging PDFMerge { get; private set; }

        /// <summary>PDF 灰度转换(Load PDFTools 后可用)</summary>
        public IPDF2Gray PDF2Gray { get; private set; }

        public void ReportMsg(string msg, MessageType type)
        {
            if (_item.cb != null)
                _item.cb.ReportMsg(msg, type);
        }

        /// <summary>在 COM 主机中加载 PDF 引擎</summary>
        public void Load(LoadDllType type)
        {
            PageInfo = (IDoPageInfo)Hosted<DoPageInfoClass>("PDFPageInfo");
            if (type == LoadDllType.MergeDll || type == LoadDllType.PDFTools)
                PDFMerge = (IPDFMerging)Hosted<PDFMergingClass>("PDFMerge");
            if (type == LoadDllType.PDFTools)
                PDF2Gray = (IPDF2Gray)Hosted<PDF2GrayClass>("PDF2Gray");
        }

        private object Hosted<T>(string name)
        {
            return COMHost.Exist(name) > 0 ? COMHost.Find(name) : COMHost.HostCOM<T>(name);
        }

        /// <summary>文件不存在时报告并返回 false</summary>
        public bool CheckFileExist(string path)
        {
            if (File.Exists(path))
                return true;
            ReportMsg(string.Format(Resource.File_NoExist, path), MessageType.Error);
            return false;
        }

        /// <summary>多页 PDF(其预览图逐页名为 _pNNNN_Pre.jpg)</summary>
        public bool IsMultiPage(string path)
        {
            return ExtPoint.Services.Find<IResourceService>().IsMultiPagePDF(path);
        }

        /// <summary>合并文件第 index 页的预览图: 单页源文件的预览图</summary>
        public void GenPreFromSinglePagePDF(string src, string dst, int index)
        {
            CopyPreview(Path.ChangeExtension(src, null) + "_Pre.jpg", dst, index);
        }

        /// <summary>合并文件第 index 页的预览图: 多页源文件第 pageNo 页的预览图</summary>
        public void GenPreFromMultiPagePDF(string src, string dst, int pageNo, int index)
        {
            CopyPreview(Path.ChangeExtension(src, null) + string.Format("_p{0:D4}_Pre.jpg", pageNo), dst, index);
        }

        /// <summary>合并文件第 index 页的预览图: 版面的预览图</summary>
        public void GenPreFromSheetFace(string surfacePre, string dst, int index)
        {
            CopyPreview(surfacePre, dst, index);
        }

        /// <summary>版面(资源 resID)的预览图</summary>
        public string GetSurcacePre(int resID)
        {
            return ExtPoint.Services.Find<ISurfaceService>().PreviewImage(resID);
        }

        // a page's preview and thumbnail (beside it as _Tmb.jpg) as those of page index of the merged file dst
        private static void CopyPreview(string pre, string dst, int index)
        {
            string page = Path.ChangeExtension(dst, null) + string.Format("_p{0:D4}", index);
            Copy(pre, page + "_Pre.jpg");
            Copy(pre.Substring(0, pre.Length - "_Pre.jpg".Length) + "_Tmb.jpg", page + "_Tmb.jpg");
        }


        /// <summary>判断文件的加密方式; 不能读取时报告并返回非 0</summary>
        public int EncryptProcess(string path, ref EncrptType type)
        {
            if (!File.Exists(path))
            {
                ReportMsg(string.Format(Resource.File_NoExist, path), MessageType.Error);
                return ErrorReturn;
            }
            try
            {
                PageInfo.Open(path);
                string filter = PageInfo.EncryptType();
                PageInfo.Close();
                if (string.IsNullOrEmpty(filter))
                    type = EncrptType.No;
                else if (filter == "Standard")
                    type = EncrptType.RC4_128;
                else
                    type = EncrptType.SecurityDog;
                return NoErrorReturn;
            }
            catch (Exception)
            {
                ReportMsg(string.Format(Resource.File_NotPDF, path), MessageType.Error);
                return ErrorReturn;
            }
        }

        public int GetTotalPageNumber(string path)
        {
            PageInfo.Open(path);
            try
            {
                return PageInfo.GetTotalPages();
            }
            finally
            {
                PageInfo.Close();
            }
        }

        /// <summary>内容未变的结果沿用源文件的预览图(_Pre.jpg/_Tmb.jpg, 多页文件每页 _pNNNN)</summary>
        public void GenFakePreview(int pages, string src, string dst)
        {
            foreach (string suffix in new[] { "_Pre.jpg", "_Tmb.jpg" })
            {
                Copy(Path.ChangeExtension(src, null) + suffix, Path.ChangeExtension(dst, null) + suffix);
                for (int i = 1; i <= pages; i++)
                {
                    string page = string.Format("_p{0:D4}", i) + suffix;
                    Copy(Path.ChangeExtension(src, null) + page, Path.ChangeExtension(dst, null) + page);
                }
            }
        }

        private static void Copy(string src, string dst)
        {
            if (File.Exists(src))
                File.Copy(src, dst, true);
        }

        /// <summary>合并的结果已生成: 作为本工作项的产物发出; 没有结果文件时报告并返回 false</summary>
        public bool FinishMerge(MergedData data)
        {
            if (!File.Exists(data.DestPathName))
            {
                ReportMsg(string.Format(Resource.File_NoExist, data.DestPathName), MessageType.Error);
                return false;
            }
            _hold.Host.Signal.Raise(new PDFProductArgs { Product = ProductItemAct.Activate(data), Work = _item.item, Result = ItemStatus.Success });
            return true;
        }

        /// <summary>结果文件已生成: 作为本工作项的产物发出; 没有结果文件时报告并返回 false</summary>
        public bool FinishPDFFile(PDFFile dest)
        {
            if (!File.Exists(dest.PathName))
            {
                ReportMsg(string.Format(Resource.File_NoExist, dest.PathName), MessageType.Error);
                return false;
            }
            _hold.Host.Signal.Raise(new PDFProductArgs { Product = dest, Work = _item.item, Result = ItemStatus.Success });
            return true;
        }
    }
}
