/*
 * Two contracts. One gives read-only paper feed adjustment figures: a block count per screen plus
 * a minimum and maximum adjustment. The other describes a color data file by name and settable
 * path and reports whether it holds several colors.
 */
using Beldevo.Color.ProofColor;

namespace Beldevo.Workflow.Process.ProofColor
{
    /// <summary>
    /// 输出数据属性提供者
    /// </summary>
    public interface IFeedPaperAdjustInfo
    {
        /// <summary>
        /// 每网打块的份数
        /// </summary>
        int FeedPrintBlockNumber
        {
            get;
        }

        int FeedAdjMinimum
        {
            get;
        }
        int FeedAdjMaximum
        {
            get;
        }

    }

    public interface IColorDataFileInfo
    {
        string Name
        {
            get;
        }

        string PathName
        {
            get;
            set;
        }

        bool IsMultiColorFile();
    }


}
