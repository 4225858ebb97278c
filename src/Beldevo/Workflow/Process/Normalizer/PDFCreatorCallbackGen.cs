/*
 * Supplies a class implementing each member of the PDF creator callback interface, carrying the
 * NoActivateAttribute and EntranceAttribute markers from the Beldevo.Ghost namespace. Its six
 * members match, name for name, the ones the platform cloak in the Cloaks namespace forwards.
 */
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process.Normalizer
{
    /// <summary>
    /// PDFCreator的回调接口实现
    /// </summary>
    [NoActivateAttribute]
    [EntranceAttribute]
    class PDFCreatorCallbackGen : Beldevo.PDF.Creator.IPDFCreatorCallback
    {
        //下面是从接口繁衍出来的代码
        #region IPDFCreatorCallback 成员

        public void FinishAPage(int pageNumber, string parameter)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void ReportJobEnd(int result, int pageCount, string listLackFonts)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void ReportJobFail(string errorInfo)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void ReportJobStart()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void ReportProgress(int progress)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void ReportRunningInfo(string runningInfo, int level)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
