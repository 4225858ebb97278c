/*
 * Opens PDFs through the registered IPDFOpen service and exposes their page data through
 * PageInfoClass. The PDFOpenExtension helpers create a page-info COM object on a host, open the
 * file and run the opener's Cryptor step. On the shared-host path they wrap the result, so
 * releasing the wrapper closes the file and then releases the host. PageInfoClass either drives
 * such a hosted object itself or uses one the caller supplies. OpenPDF, then SetCurPage, must come
 * before the per-page getters, which all read the current page object.
 */
using System;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Interop;
using Beldevo.PDF;
using Beldevo.Workflow;
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra
{
    public static class PDFOpenExtension
    {
        private static IDoPageInfo CreatePageInfo(IComHost host)
        {
            // The page-info object is created on the given host.
            IDoPageInfo info = (IDoPageInfo)host.HostCOM<DoPageInfoClass>();
            return info;
        }

        private static ISharedComHost SharedHost()
        {
            return ExtPoint.Services.Find<ISharedComHost>();
        }

        /// <summary>
        /// Reuses a page info that is already hosted, passing its host and instance straight
        /// through.
        /// </summary>
        public static Action<object> Cryptor(this IPDFOpen obj, IHosted<IDoPageInfo> info)
        {
            return obj.Cryptor(info.Host, info.Instance);
        }

        public static Action<object> Cryptor(this IPDFOpen obj, IComHost host, string strSrcPath)
        {
            // The page info exists only for the Cryptor call: it is closed in finally, whether
            // Cryptor returns or throws, before the action is returned.
            var info = CreatePageInfo(host);
            info.Open(strSrcPath);
            try
            {
                return obj.Cryptor(host, info);
            }
            finally { info.Close(); }
        }

        public static IDoPageInfo Open(this IPDFOpen obj, IComHost host, string strSrcPath)
        {
            IDoPageInfo info = CreatePageInfo(host);
            info.Open(strSrcPath);
            try
            {
                // Cryptor runs for its effect on the opened info, and the action it returns is not
                // kept. On failure the info is closed and the exception rethrown; on success the
                // caller owns the open info and must close it.
                obj.Cryptor(host, info);
            }
            catch { info.Close(); throw; }
            return info;
        }

        public static IHosted<IDoPageInfo> Open(this IPDFOpen obj, string strSrcPath)
        {
            // If opening fails, the shared host is released. On success the host passes to the
            // Hosted2 wrapper, whose release first closes the info and then releases the host.
            var host = SharedHost();
            try
            {
                var info = Open(obj, host.Host, strSrcPath);
                return new Hosted2<IDoPageInfo>() { Instance = info, Resource = host, DisposeCall = o => o.Close() };
            }
            catch { host.Release(); throw; }
        }
    }

    public class PageInfoClass : IPageInfo, IPageEncryptInfo
    {
        /// <summary>
        /// The page-info object the getters read from; it is either opened here or supplied by the
        /// caller.
        /// </summary>
        private IDoPageInfo _info;
        /// <summary>
        /// The current page, set by SetCurPage; every per-page getter dereferences it.
        /// </summary>
        private IPageInfoObj _cur;
        /// <summary>
        /// Owns the hosted info when this class opened it; releasing it closes the file and frees
        /// the shared host.
        /// </summary>
        private IHosted<IDoPageInfo> _hold;
        /// <summary>
        /// True when the info came from the constructor; then OpenPDF and ClosePDF call Open and
        /// Close on it directly instead of going through IPDFOpen.
        /// </summary>
        private bool _bUseOuterPageinfo;


        public PageInfoClass()
        {
            _bUseOuterPageinfo = false;
        }
        public PageInfoClass(IDoPageInfo pageInfo)
        {
            _bUseOuterPageinfo = true;
            _info = pageInfo;
        }

        #region IPageInfo Members

        public void OpenPDF(string lpszPDFPath)
        {
            if (!_bUseOuterPageinfo)
            {
                // IPDFOpen is looked up on every open, so whatever is registered at that moment is
                // used.
                _hold = ExtPoint.Services.Find<IPDFOpen>().Open(lpszPDFPath);
                _info = _hold.Instance;
            }
            else
            {
                _info.Open(lpszPDFPath);
            }
        }

        public void ClosePDF()
        {
            if (!_bUseOuterPageinfo)
            {
                // References are dropped before the release, so later getters do not reach the
                // released object through this instance.
                _cur = null;
                _info = null;
                _hold.Release();
            }
            else
            {
                _info.Close();
            }
        }

        public int GetPageSizeInBytes()
        {
            int ret;
            _cur.GetFileSize(out ret);
            return ret;
        }

        public int GetPageCount()
        {
            return _info.GetTotalPages();
        }

        public void SetCurPage(int nPageNo)
        {
            // Must be called before any per-page getter; the page number is passed unchanged to
            // GetPageInfo.
            _cur = _info.GetPageInfo(nPageNo);
        }

        public void GetPageCropBBox(out float x0, out float y0, out float x1, out float y1)
        {
            _t_rect_pdf val = new _t_rect_pdf();
            ((IPageInfoObj2)_cur).GetCropBox(ref val);
            // The crop box is moved to the origin, so llx = 10, lly = 20, urx = 610, ury = 820
            // gives (0, 0, 600, 800).
            x0 = 0;
            y0 = 0;
            x1 = val.urx - val.llx;
            y1 = val.ury - val.lly;
        }

        public void GetPageMediaSize(out float fMediaWidth, out float fMediaHeight)
        {
            int w, h;
            _cur.GetMediaBox(out w, out h);
            // Media box values arrive as integers and are divided by 1000, so 595000 becomes 595.
            fMediaWidth = w / 1000f;
            fMediaHeight = h / 1000f;
        }

        public bool GetPageIsPreSep()
        {
            int count;
            _cur.GetSeparationCount(out count);
            // A page counts as pre-separated when it reports at least one separation.
            return count > 0;
        }

        public string GetPageColorantOrder()
        {
            string[] sepnames;
            int count;
            _cur.GetSeparationCount(out count);
            sepnames = new string[count];
            for (int i = 0; i < count; ++i)
            {
                string sepname = "";
                _cur.GetSeparationOrder(i, ref sepname);
                sepnames[i] = sepname;
            }
            // Names are joined with '|', so Cyan and Magenta give "Cyan|Magenta", and a page with
            // no separations gives an empty string.
            string ret = string.Join("|", sepnames);
            return ret;
        }

        public int GetPageSpotCount()
        {
            int count;
            _cur.GetSpotsCount(out count);
            return count;
        }

        public void GetPageSpotInfo(int nIndex, out string bstrSpotName, out float fC, out float fM, out float fY, out float fK)
        {
            byte[] val = new byte[4];
            _cur.GetSpotValue(nIndex, val);
            // Each byte from 0 to 255 is scaled to the range 0 to 1, so 255 gives 1.0 and 128
            // gives about 0.502.
            fC = val[0] / 255f;
            fM = val[1] / 255f;
            fY = val[2] / 255f;
            fK = val[3] / 255f;
            _cur.GetSpotNameTable(nIndex, out bstrSpotName);
        }
        #endregion
            #region IPageInfo拓展
        /// <summary>
        /// This is a lazy iterator: the separation count is read when enumeration starts, not when
        /// the method is called, so _cur must still be set then.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> SepColors()
        {
            int count;
            _cur.GetSeparationCount(out count);
            for (int i = 0; i < count; ++i)
            {
                string sepname = "";
                _cur.GetSeparationOrder(i, ref sepname);
                yield return sepname;
            }
        }
        public System.Collections.Generic.Dictionary<string, byte[]> SpotColors()
        {
            int count;
            _cur.GetSpotsCount(out count);
            var res = new System.Collections.Generic.Dictionary<string, byte[]>();
            for (int i = 0; i < count; ++i)
            {
                string spotname = "";
                byte[] cmyk = new byte[4];
                _cur.GetSpotNameTable(i, out spotname);
                _cur.GetSpotValue(i, cmyk);

                // Entries are set through the indexer, so a repeated spot name keeps only the
                // values from its later index.
                res[spotname] = cmyk;
            }
            return res;
        }
        #endregion
            #region IPageEncryptInfo Members

        /// <summary>
        /// These members report fixed values: -1 for permission, and 0 for the encryption,
        /// Elecroc-encryption and password checks.
        /// </summary>
        public void CheckPermission(out int bPermission)
        {
            bPermission = -1;
        }

        public void encrypt_ELECROC(out int bEncryptElecroc)
        {
            bEncryptElecroc = 0;
        }

        public void IsEncrypt(out int bIsEncrypt)
        {
            bIsEncrypt = 0;
        }

        public void NeedPassword(out int bNeedPassword)
        {
            bNeedPassword = 0;
        }

        public void RegElecroc_RC4()
        {

        }

        public void RegStdDecrypter(string OwnerPwd, string UserPwd)
        {

        }

        #endregion
    }

    public static class Extension
    {
        /// <summary>
        /// Looks up the IResProvider&lt;T&gt; registration for the requested T in the given
        /// container.
        /// </summary>
        public static IResProvider<T> ResProvider<T>(this Collections.IKeyedFactory<Type, object> hub)
        {
            return hub.Find<IResProvider<T>>();
        }
    }
}
