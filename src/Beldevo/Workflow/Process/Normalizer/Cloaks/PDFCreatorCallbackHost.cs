/*
 * Wraps a PDF creator callback so that each of the six callback calls is forwarded to the wrapped
 * instance given to the constructor. Each call first asks the base EntryCloak's Skip(). When
 * Skip() is true, the call is forwarded directly. Otherwise the call is bracketed by Enter() and
 * Leave(), and the array Enter() returns is handed back to Leave().
 * PDFCreatorCallbackGenAct.Wrapping constructs this class and returns it to callers in place of
 * the original callback.
 */
using Beldevo.PDF.Creator;
using System.Diagnostics;
using Beldevo.PDF;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process.Normalizer.Cloaks
{
    [DebuggerNonUserCode]
    public class PDFCreatorCallbackGen_platform : EntryCloak<IPDFCreatorCallback>, IPDFCreatorCallback
    {
        /// <summary>
        /// Stores next as the target of every forwarded call. Sets the base's Routine to
        /// Platform.Host.Entry before any callback can arrive.
        /// </summary>
        public PDFCreatorCallbackGen_platform(IPDFCreatorCallback next)
        {
            _inner = next;
            Routine = Platform.Host.Entry;
        }
        #region IPDFCreatorCallback 成员

        public void FinishAPage(int pageNumber, string parameter)
        {
            // When Skip() is true, the call reaches the inner callback with no Enter/Leave bracket
            // at all. The same test opens every method below.
            if (Skip())
            {
                _inner.FinishAPage(pageNumber, parameter);
            }
            else
            {
                // The array from Enter() is kept so that the matching Leave() call receives
                // exactly what this Enter produced.
                object[] ___args = Enter();
                try
                {
                    _inner.FinishAPage(pageNumber, parameter);
                }
                finally
                {
                    // Leave runs in finally, so every Enter on this path is followed by a Leave
                    // even when the inner callback throws; the exception still propagates
                    // afterwards.
                    Leave(___args);
                }
            } 
        }

        public void ReportJobEnd(int result, int pageCount, string listLackFonts)
        {
            if (Skip())
            {
                _inner.ReportJobEnd(result, pageCount, listLackFonts);
            }
            else
            {
                object[] ___args = Enter();
                try
                {
                    _inner.ReportJobEnd(result, pageCount, listLackFonts);
                }
                finally
                {
                    Leave(___args);
                }
            } 
        }

        public void ReportJobFail(string errorInfo)
        {
            if (Skip())
            {
                _inner.ReportJobFail(errorInfo);
            }
            else
            {
                object[] ___args = Enter();
                try
                {
                    _inner.ReportJobFail(errorInfo);
                }
                finally
                {
                    Leave(___args);
                }
            } 
        }

        public void ReportJobStart()
        {
            if (Skip())
            {
                _inner.ReportJobStart();
            }
            else
            {
                object[] ___args = Enter();
                try
                {
                    _inner.ReportJobStart();
                }
                finally
                {
                    Leave(___args);
                }
            } 
        }

        public void ReportProgress(int progress)
        {
            if (Skip())
            {
                _inner.ReportProgress(progress);
            }
            else
            {
                object[] ___args = Enter();
                try
                {
                    _inner.ReportProgress(progress);
                }
                finally
                {
                    Leave(___args);
                }
            } 
        }

        public void ReportRunningInfo(string runningInfo, int level)
        {
            if (Skip())
            {
                _inner.ReportRunningInfo(runningInfo, level);
            }
            else
            {
                object[] ___args = Enter();
                try
                {
                    _inner.ReportRunningInfo(runningInfo, level);
                }
                finally
                {
                    Leave(___args);
                }
            } 
        }

        #endregion
    }
}
