/*
 * Serializable set of Epson print settings, which WrapAdvParamForEpson fills from the job ticket.
 * Beyond its public fields, it explicitly implements IFeedPaperAdjustInfo, so the block count and
 * the feed adjustment limits are also reachable through that interface.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    [Serializable]
    public struct AdvancedParamForEpson:IFeedPaperAdjustInfo
    {
        public int PaperPath;
        public bool BiDirection;
        public bool AutoCut;
        public int InkType;
        public int BKInkType;
        public int MediaType;
        public string MediaString;
        public int FeedAdj;
        public int Vacuum;
        public bool NozzleCheck;
        public int PrintQuality;
        public int FeedPrintBlockNum;
        public int FeedAdjMin;
        public int FeedAdjMax;

        #region IFeedPaperAdjustInfo
        /// <summary>
        /// These explicit members return FeedPrintBlockNum, FeedAdjMax and FeedAdjMin unchanged, so
        /// the interface view reports the same numbers as the fields.
        /// </summary>
        int IFeedPaperAdjustInfo.FeedPrintBlockNumber
        {
            get { return FeedPrintBlockNum; }
        }
        int IFeedPaperAdjustInfo.FeedAdjMaximum
        {
            get { return FeedAdjMax; }
        }
        int IFeedPaperAdjustInfo.FeedAdjMinimum
        {
            get { return FeedAdjMin; }
        }
        #endregion
    }
}
