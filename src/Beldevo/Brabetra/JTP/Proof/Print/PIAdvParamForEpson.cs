/*
 * Plugin that copies Epson-specific advanced print settings into the print parameters of each work
 * item. Install registers the plugin with the site, and when the process host starts, Initiate
 * chains a filter that reads AdvancedParamForEpson from the item's step dictionary. Items without
 * that entry pass through unchanged.
 */
using System;
using Beldevo.Color.IJP;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
	[Serializable]
    public class PIAdvParamForEpson : IPlugin, IPluginInit
    {
		#region IPluginInit Members
		public void Initiate(IProcessHost host)
		{
			// The filter is chained when the host starts rather than at install time, so
			// host.Filters() is read only once the host is running.
			host.Starting += new EventHandler(
						(o, a) =>
						{
							var filters = host.Filters();
							filters.Chain(new Filter());
						}
					);
		}

		public void Shutdown(IProcessHost host)
		{
		}

		#endregion
        #region IPlugin Members

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }

		class Filter : IJPFilter
		{
			/// <summary>
			/// Ordinal -8 sets this filter's position among the chained IJP filters.
			/// </summary>
			public override int Ordinal
			{
				get { return -8; }
			}
			public override void Init(IWorkItem item, Beldevo.Workflow.Process.ContextDict ctx, ref PrintItem param)
			{
				var dict = item.StepDict();
				// If the step carries no Epson parameters, no parameter slot is touched and the
				// defaults already in param stay in effect.
				if (dict.Exist<AdvancedParamForEpson>())
				{
					var advParam = dict.Find<AdvancedParamForEpson>();
					param.param.SetInt32(ParamIndex.PaperPath, advParam.PaperPath);
					param.param.SetInt32(ParamIndex.InkType, advParam.InkType);
					param.param.SetInt32(ParamIndex.BkInkType, advParam.BKInkType);
					param.param.SetInt32(ParamIndex.MediaType, advParam.MediaType);
					param.param.SetString(ParamIndex.MediaString, advParam.MediaString);
					param.param.SetInt32(ParamIndex.FeedAdjust, advParam.FeedAdj);
					// These values go through Convert.ToInt32 because each slot here is written
					// with SetInt32.
					param.param.SetInt32(ParamIndex.BiDirection, Convert.ToInt32(advParam.BiDirection));
					param.param.SetInt32(ParamIndex.AutoCut, Convert.ToInt32(advParam.AutoCut));
					param.param.SetInt32(ParamIndex.Vaccum, advParam.Vacuum);
					param.param.SetInt32(ParamIndex.NozzleCheck, Convert.ToInt32(advParam.NozzleCheck));
					param.param.SetInt32(ParamIndex.PrintQuality, advParam.PrintQuality);
				}
				// Base Init runs after the slots are written, on both branches, so the rest of the
				// chain always runs.
				base.Init(item, ctx, ref param);
			}
		}
        #endregion
    }
}
