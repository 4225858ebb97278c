/*
 * Wraps a COM DotVerify object, hosted in a shared COM host found through the services extension
 * point, to read and write verification tags on PDF pages. BeginJob opens a job: it applies the
 * PDF-open cryptor to the object, then begins the job on a source path and an optional destination
 * path. EndJob(true) finishes the job and writes the result, and Dispose does the same if a job is
 * still open. The read and add methods choose between the object's plain and hex entry points
 * through an IsHex flag. The constructors that take paths open the job at once.
 */
using System;
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// 仅供内部使用。
    /// </summary>
    public class MD52PDF : IDisposable
    {
        private ISharedComHost _share;
        private Beldevo.PDF.IDotVerifyObj _dotverifyObj;
        /// <summary>
        /// True between BeginJob and EndJob. It keeps EndJob from calling the object twice and lets
        /// BeginJob close an earlier job first.
        /// </summary>
        private bool _isbeginjob;
        private IComHost _host
        {
            // Read from the shared host on each access rather than cached.
            get { return this._share.Host; }
        }
        public MD52PDF()
        {
            _share = ExtPoint.Services.Find<ISharedComHost>();
            _dotverifyObj = (Beldevo.PDF.IDotVerifyObj)
                (COMActivator.HostCOM<Beldevo.PDF.DotVerifyObjClass>(_host));
            _isbeginjob = false;
        }
        public MD52PDF(string bstrSrcPDFPath)
        {
            _share = ExtPoint.Services.Find<ISharedComHost>();
            _dotverifyObj = (Beldevo.PDF.IDotVerifyObj)
                (COMActivator.HostCOM<Beldevo.PDF.DotVerifyObjClass>(_host));
            _isbeginjob = false;
            this.BeginJob(bstrSrcPDFPath);
        }
        public MD52PDF(string bstrSrcPDFPath, string bstrDestPDFPath)
        {
            _share = ExtPoint.Services.Find<ISharedComHost>();
            _dotverifyObj = (Beldevo.PDF.IDotVerifyObj)
                (COMActivator.HostCOM<Beldevo.PDF.DotVerifyObjClass>(_host));
            _isbeginjob = false;
            this.BeginJob(bstrSrcPDFPath, bstrDestPDFPath);
        }
        /// <summary>
        /// 描述：向当前页中添加加密标签，如果bit图给出且fTable非空，还要向bit图中添加加密标签
        /// </summary>
        /// <param name="nPageNo">页码，从1开始</param>
        /// <param name="bstrDotInfo">点信息的XML字符串</param>
        /// <param name="bstrCheckSum">基于点信息XML字符串计算的MD5值</param>
        /// <param name="bstr8BitTiffPath">包含路径和文件名的TIFF位图名</param>
        public void AddDotVerifyInfo2Page(Int32 nPageNo, string bstrDotInfo, string bstrCheckSum, string bstr8BitTiffPath, bool IsHex, Int32 bClear)
        {
            // IsHex selects the object's second entry point, as in the read methods; bClear is
            // passed through unchanged.
            if (IsHex)
                _dotverifyObj.AddDotVerifyInfo2Page2(bstrDotInfo, bstrCheckSum, bstr8BitTiffPath, bClear);
            else
                _dotverifyObj.AddDotVerifyInfo2Page(bstrDotInfo, bstrCheckSum, bstr8BitTiffPath, bClear);
            
        }
        /// <summary>
        /// 描述：调用Beldevo.PDF.IDotVerifyObj对象校验页面是否已经插入过加密标签，如果插入过，返回相应值
        /// 如果8bit图给出且fTable非空，并且对兼顾点信息4字节lScreenID标定位置的fTable误差为0的情景下，可以利用8bit图和点信息XML字符串校验MD5
        /// （因为字符串可能忽略，所以不能用字符串进行校验）
        /// 如果8bit图或相关字符串信息未给出（NULL或空串），只返回图片页的校验信息
        /// 备注：不支持跨页校验
        /// </summary>
        /// <param name="nPageNo">页码，从1开始</param>
        /// <param name="bstrDotInfo">仅包含屏点信息，校验8bit图的字符串</param>
        /// <param name="bstrCheckSum">基于8bit图和点信息XML字符串计算的MD5值</param>
        /// <param name="bstr8BitTiffPath">包含路径和文件名的TIFF位图名</param>
        public void GetPageDotVerifyInfo(Int32 nPageNo, string bstrDotInfo, out string bstrCheckSum, string bstr8BitTiffPath, bool IsHex)
        {
            if (IsHex)
                _dotverifyObj.GetPageDotVerifyInfo2(nPageNo, bstrDotInfo, out bstrCheckSum, bstr8BitTiffPath);
            else
                _dotverifyObj.GetPageDotVerifyInfo(nPageNo, bstrDotInfo, out bstrCheckSum, bstr8BitTiffPath);
        }
        /// <summary>
        /// Same lookup without a TIFF path. InfoFromPDF calls this overload with IsHex true and
        /// treats a null checksum as no tag.
        /// </summary>
        public void GetPageDotVerifyInfo(Int32 nPageNo, string bstrDotInfo, out string bstrCheckSum, bool IsHex)
        {
            if (IsHex)
                _dotverifyObj.GetPageDotVerifyInfo2(nPageNo, bstrDotInfo, out bstrCheckSum, null);
            else
                _dotverifyObj.GetPageDotVerifyInfo(nPageNo, bstrDotInfo, out bstrCheckSum, null);
        }
        public void BeginJob(string bstrSrcPDFPath, string bstrDestPDFPath)
        {
            // An open job is ended and written before a new one starts, so one instance can move
            // on to another file.
            if (_isbeginjob)
            {
                this.EndJob(true);
            }

            // The source file's cryptor is applied to the object before the object's BeginJob
            // opens that file.
            System.Action<object> cryptor = ExtPoint.Services.Find<IPDFOpen>().Cryptor(_host, bstrSrcPDFPath);
            cryptor(_dotverifyObj);

            _dotverifyObj.BeginJob(bstrSrcPDFPath, bstrDestPDFPath);
            _isbeginjob = true;
        }
        public void BeginJob(string bstrSrcPDFPath)
        {
            this.BeginJob(bstrSrcPDFPath, null);
        }
        public void EndJob(bool IsWrite)
        {
            // EndJob(false) only clears the flag without calling the object, so nothing is
            // written.
            if (_isbeginjob)
            {
                if (IsWrite)  //写结果PDF
                {
                    _dotverifyObj.EndJob();
                }

            }
            _isbeginjob = false;
        }

        public void BeginAPage(Int32 nPageNo)
        {
            _dotverifyObj.BeginAPage(nPageNo);
        }
        public void EndAPage()
        {
            _dotverifyObj.EndAPage();
        }

        #region IDisposable 成员

        public void Dispose()
        {
            // An open job is written out before the shared host wrapper is disposed.
            if (_isbeginjob)
            {
                this.EndJob(true);
            }
            ((IDisposable)_share).Dispose();
        }

        #endregion
    }
}
