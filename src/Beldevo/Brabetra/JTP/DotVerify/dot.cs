/*
 * A chained IWrapInputV filter that first lets the rest of the chain wrap the input, then, for
 * IExecItem inputs, initialises WriteTIF2Dot with the item and its product as an IDocAdapter.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    /// <summary>
    /// 用途:DotVerify包装
    /// </summary>
    [Serializable]
    public class WrapWriteDot : ChainedFilter<IWrapInputV>, IWrapInputV
    {
        #region IWrapInput 成员
        /// <summary>
        /// 顺序
        /// </summary>
        public override int Ordinal
        {
            get { return -11; }
        }

        /// <summary>
        /// 表示当前过滤器是否接受指定类型的输入
        /// </summary>
        /// <param name="inputType"></param>
        /// <returns></returns>
        public bool Acceptable(Type inputType)
        {
            throw new NotSupportedException();
        }

        public bool Wrap(Object input, IEnqueue call)
        {
            // Next runs before the dot setup, and its result is returned unchanged, so this filter
            // does not change success.
            bool bSuccess = Next.Wrap(input, call);

            IExecItem execItem = input as IExecItem;
            // Inputs that are not IExecItem skip the setup but still get the chain's result.
            if (execItem != null)
            {
                // This is a direct cast, so a product that is not an IDocAdapter throws here.
                IDocAdapter docAdaptor = (IDocAdapter)ExecHelper.Product(execItem);
                WriteTIF2Dot.Init(execItem, docAdaptor);
            }

            return bSuccess;
        }
        #endregion
    }
}
