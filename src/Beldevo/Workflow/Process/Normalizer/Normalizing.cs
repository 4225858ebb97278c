/*
 * Runs one normalization job on a borrowed resource, using the work item's input as an
 * INormConsumer. Run first lets the consumer take the item entirely. If it does not, Run asks
 * PreNorm for permission and lets FillParam build the creator parameters. It then wraps the
 * callback, runs the conversion and hands the numeric result to PostNorm. An exception goes to
 * Broken and fails the item. Install registers the instance as the IComputing feature.
 */
using System;


using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.Normalizer;
using Beldevo.Workflow.Resource.Normalizer;
using Beldevo.Workflow.Resource;

using Beldevo.PDF.Creator;
using Beldevo.PDF;

namespace Beldevo.Workflow.Process.Normalizer
{
    [Serializable]
    public class Normalizing : IComputing,IPluginInit
    {
        #region IComputing 成员
        public void Start(IResHold res, IWorkItem item)
        {
            // Throws InvalidCastException when item.Input does not implement INormConsumer.
            Run(item, res, (INormConsumer)item.Input);
        }

        public static void Run( IWorkItem item, IResHold res, INormConsumer c )
        {
            NormHold norm = new NormHold(res);
            try
            {
                // When Consume returns true, Run returns before the Release at the end, so on this
                // path Run does not release the hold.
                if (c.Consume(res, norm, item))
                {
                    return;
                }
                if (!c.PreNorm(norm,item))
                {
                    // The hold is released before the item is completed as Error. The early return
                    // keeps the final Release from running a second time.
                    res.Release();
                    item.Complete( ItemStatus.Error );
                    return;
                }
                PDF.Creator.NormItem param;
                c.FillParam(norm,item, out param);
                // The callback is replaced with the platform wrapper before Process, so every
                // progress and page notification from the creator passes through the cloak.
                param.callBack = NormHelper.Platformed(param.callBack);
                // Process returns a uint, which is cast to int before PostNorm receives it.
                int result = (int)norm.Norm.Process(ref param);
                c.PostNorm(norm,item, result);
            }
            catch (Exception e)
            {
                c.Broken(norm, item, e );
                // The catch does not return, so the Release after it still runs once the item is
                // marked Fail.
                item.Complete( ItemStatus.Fail );
            }
            res.Release();
        }
        #endregion

        #region IPluginInit 成员

        public void Install(IPlugSite site)
        {
            site.Plugins.Feature(typeof(IComputing),this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        #endregion

        class AsynNorm:PDF.Creator.IPDFCreatorCallback
        {
            Resource.IResHold _res;
            IWorkItem _item;
            IPDFCreatorCallback _inner;
            /// <summary>
            /// Wraps a forwarding instance through NormHelper.Platformed, so its calls also pass
            /// through the cloak.
            /// </summary>
            public static IPDFCreatorCallback New(Resource.IResHold res, IWorkItem item, PDF.Creator.IPDFCreatorCallback inner)
            {
                return NormHelper.Platformed(new AsynNorm(res,item,inner));
            }
            private AsynNorm(Resource.IResHold res, IWorkItem item, PDF.Creator.IPDFCreatorCallback inner)
            {
                _res = res;
                _item = item;
                _inner = inner;
            }
            #region IPDFCreatorCallback 成员

            public void FinishAPage(int pageNumber, string parameter)
            {
                _inner.FinishAPage(pageNumber, parameter);
            }

            public void ReportJobEnd(int result, int pageCount, string listLackFonts)
            {
                _inner.ReportJobEnd(result, pageCount, listLackFonts);
            }

            public void ReportJobFail(string errorInfo)
            {
                _inner.ReportJobFail(errorInfo);
            }

            public void ReportJobStart()
            {
                _inner.ReportJobStart();
            }

            public void ReportProgress(int progress)
            {
                _inner.ReportProgress(progress);
            }

            public void ReportRunningInfo(string runningInfo, int level)
            {
                _inner.ReportRunningInfo(runningInfo, level);
            }

            #endregion
        }
    }
}
