/*
 * Adapts IFeedControl to a delegate: Feed passes both arrays unchanged to whatever Call holds, so
 * Call must be set before Feed runs.
 */
using System;

namespace Beldevo.Workflow.Process.IJP
{
    #region 出力补兑 + Feeding

    public class FeedControl : IFeedControl
    {
        public Action<object[], string[]> Call { get; set; }
        #region IFeedControl 成员

        public void Feed(object[] feed, string[] color)
        {
            Call(feed, color);
        }

        #endregion
    }
    #endregion
}
