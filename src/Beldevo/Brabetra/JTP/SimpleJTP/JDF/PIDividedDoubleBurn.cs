/*
 * Plugin that, when the host raises Starting, hands a new JDF2DoubleBurnList to
 * PluginHelper.Feature together with the host's filter features. It also relays each successful
 * PDFProductArgs signal as a Product121Args signal carrying the same product and work. Initiate
 * connects that relay and Shutdown disconnects it, so Initiate has to run first.
 */
using System;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    [Serializable]
    public class PIDividedDoubleBurn : IPlugin, IPluginInit
    {
        /// <summary>
        /// Kept so Shutdown can disconnect the exact delegate Initiate connected; it is not
        /// serialized, so it is null after deserialization until Initiate runs again.
        /// </summary>
        [NonSerialized]
        EventHandler<PDFProductArgs> _productCall;

        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += delegate(Object o, EventArgs a)//创建扩展过滤连
            {
                IFeatures filter = PluginHelper.Filters(host);
                IDivideOper<IDocItem> oper = new JDF2DoubleBurnList();
                PluginHelper.Feature(filter, oper);
            };

            _productCall = delegate(object o, PDFProductArgs a)
            {
                // Only a Success result is forwarded; any other status is dropped without a
                // signal.
                if (a.Result == ItemStatus.Success)
                {
                    Product121Args nextArgs = new Product121Args
                    {
                        Product = a.Product,
                        Work = a.Work
                    };

                    host.Signal.Raise<Product121Args>(nextArgs);
                }
            };

            //注册产物接受的事件，从中间件传入当前的product
            host.Signal.Connect<PDFProductArgs>(_productCall);
        }

        public void Shutdown(IProcessHost host)
        {
            host.Signal.Disconnect<PDFProductArgs>(_productCall);
        }

        #endregion

        #region IPlugin 成员

        /// <summary>
        /// Registers this plugin as act sink and installs a DivideOper121 for document items,
        /// constructed with 0.
        /// </summary>
        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Install(new DivideOper121<IDocItem>(0));
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
    }
}
