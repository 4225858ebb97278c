/*
 * Input wrapper that hands a document work item to preview monitoring instead of processing it
 * directly; Install adds it to the site's wrap-input list at priority -10. The step's PreviewParam
 * decides the route. A chaos adapter is either registered with MonitorChaos, with Wrap returning
 * false, or completed at once as Unstart. An ordered adapter goes to MonitorOrdered or
 * MonitorNoPreview and completes as Unstart when its Available event fires with null arguments.
 */
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Norm
{
    /// <summary>
    /// 监视PEP生成的PDF页的完成情况
	/// 假设此输入splitter只分割一次
    /// </summary>
    [System.Serializable]
    public class IgnoreOrdered : IWrapInput, IPluginInit
    {
        #region IWrapInput 成员

        public bool Acceptable(System.Type inputType)
        {
            return false;
        }

        public bool Wrap(object input, IEnqueue call)
        {
            IWorkItem item = input as IWorkItem;
            if (item == null)
                return false;

            IDocAdapter doc = item.Origin as IDocAdapter;
            if (doc == null)
                return false;
            // Throws InvalidCastException unless the item is an IExecItem whose step parameter is
            // a PreviewParam.
            IExecItem ei = (IExecItem)item;
            PreviewParam param = (PreviewParam)ei.Step.Parameter;
            if (doc is IChaosAdapter)
            {//chaos
                if (param.GenPreview)
                {//生成预览文件，并触发预览事件
                    param.Monitor.MonitorChaos(item);
                    return false;
                }
                //不生成任何预览并直接报出完成情况！
                item.Complete(ItemStatus.Unstart);
                return true;//结束EXEC
            }

            //1.生成预览文件，并触发预览事件[MonitorOrdered中需要PEP分割的页数=PREVIEW的页数]
            //2.不生成预览文件，触发预览页事件暂时不需要
            if (param.GenPreview)
            {//@20130923 只为产生pdf文件并未合并（多个EXEC生成N//次）
                ei.SetProduct(doc);
                param.Monitor.MonitorOrdered(doc);
            }
            else
            {
                MonitorNoPreview.Monitor(doc, param);
            }
            // Subscribed after the monitors, so a null-argument notification completes this exec
            // item whichever monitor path ran.
            doc.Available += (o, a) =>
                {
                    if (a == null)
                    {
                        item.Complete(ItemStatus.Unstart);
                    }
                };

            return true;//结束EXEC
        }

        #endregion

        #region IPluginInit 成员

        public void Install(IPlugSite site)
        {
            //put it to the secondly position
            var wrapins = WrapInput.Find(site);
            wrapins.Add(this, -10);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion
    }
}
