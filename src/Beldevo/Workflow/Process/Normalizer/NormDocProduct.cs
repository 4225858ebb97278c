/*
 * Attaches a multi-slot product to executable work items when a document is divided, and stores
 * each piece's result in its slot. NormDocDivide.Divide creates the container through
 * NormDocProduct.Activate. NormDocProduct.SetProduct later fills the container that
 * ExecHelper.Product returns for an origin's scope.
 */
using System;
using Beldevo.Workflow.Resource.Normalizer;
using Beldevo.Workflow.Process.Divide;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.PDF.Creator;

namespace Beldevo.Workflow.Process.Normalizer
{
    /// <summary>
    /// 为分离的文档创建分离成果
    /// </summary>
	[Serializable]
	class NormDocDivide : DivideDocAdapter, IDivideInput
	{
		#region IDivideInput 成员

		public IDividedInput Divide( IWorkItem item )
		{
			IDividedInput di = base.Divide( item );
			// The product is attached only when the base division returns a result and the item is
			// an IExecItem; otherwise the item is left untouched.
			if( di != null ) 
			{
				IExecItem ei = item as IExecItem;
				if( ei != null )
				{
					ExecHelper.SetProduct( ei, this.Produce( ei ) );
				}
			}
			return di;
		}

		private object Produce( IExecItem e )
		{
			return NormDocProduct.Activate();
		}

		#endregion
	}

    /// <summary>
    /// 为工作项提供PDFCreator的处理功能
    /// </summary>
    class NormDocProduct
    {
        /// <summary>
        /// 将处理结果附加到工作项上下文
        /// </summary>
        public static void SetProduct(IDocOrigin origin)
        {
            IMultiProduct<ExecProduct> mp = (IMultiProduct<ExecProduct>)ExecHelper.Product(origin.Scope);
            IDividedWorkItem dwi = origin.Origin as IDividedWorkItem;
            ExecProduct p;
            p.Product = origin.Adapter;
            p.Log = origin.Log;
            // An origin that is not a divided item writes to slot 0. A divided piece writes to its
            // DivideIndex, so piece 3 fills mp[3].
            if (dwi == null)
            {
                mp[0] = p;
            }
            else
            {
                mp[(int)dwi.DivideIndex] = p;
            }
        }
        /// <summary>
        /// 激活多个处理结果
        /// </summary>
        public static IMultiProduct<ExecProduct> Activate()
        {
            return MultiProductAct<ExecProduct>.Activate();
        }
    }
}
