using Beldevo.Workflow.Module.Resource;
using System;

namespace Beldevo.Workflow.Process.IJP
{
    public interface IFeedingProvider
    {
        void DotProp(out Beldevo.Workflow.Document.ImageProperty prop);
        string[] Colors();
        object WrapFeed(string color, object next, IFeedDotUtils dot);
    }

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
