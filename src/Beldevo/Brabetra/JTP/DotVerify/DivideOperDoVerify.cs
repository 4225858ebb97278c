/*
 * Routes each divided piece's product back to its parent. A ProductDoVerifyArgs signal carries the
 * divided work item and its product, and the handler stores that product in the ancestor's
 * document adapter at the item's divide index. Initiate connects the handler and Shutdown
 * disconnects it, each before calling the base.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public abstract class DivideOperDoVerifyBase<T> : DivideOper121Base<T>,IPlugin, IPluginInit
    {
        #region IPluginInit 成员

        /// <summary>
        /// 切分完一个分拼单元后执行
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void ProductReady(object source, ProductDoVerifyArgs e)
        {
            IDividedWorkItem divided = e.Work as IDividedWorkItem;
            //get the corresponding divided result
            int ordinal = (int)divided.DivideIndex;

            IExecItem parent = (IExecItem)DivideHelper.Ancestor(divided);
            IDocAdapter2 adapter = (IDocAdapter2)ExecHelper.Product(parent);
            adapter.Ready(ordinal, e.Product);


        }
        public void Initiate(IProcessHost host)
        {
            host.Signal.Connect<ProductDoVerifyArgs>(this.ProductReady);

            base.Initiate(host);
        }

        public void Shutdown(IProcessHost host)
        {
            host.Signal.Disconnect<ProductDoVerifyArgs>(this.ProductReady);

            base.Shutdown(host);
        }
        #endregion

    }
    
    [Serializable]
    public class DivideOperDoVerify<T> : DivideOperDoVerifyBase<T>
    {
        public DivideOperDoVerify(int ordinal)
        {
            _ord = ordinal;
        }
        public override int Ordinal
        {
            get { return _ord; }
        }
        protected override IEnumerable<T> DivideOper(IWorkItem item, OperItem oper)
        {
            // The split itself comes from whichever IDivideOper<T> filter is installed on the
            // host; this class only fixes the ordinal.
            IDivideOper<T> divide = PluginHelper.FindFilter<IDivideOper<T>>(this.Host);

            return divide.Divide(item, oper);
        }
        int _ord;
    }
}
