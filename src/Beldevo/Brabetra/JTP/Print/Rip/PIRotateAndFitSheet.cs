/*
 * Sets the device scale and the sheet rotation before a RIP runs, through a filter chained on host
 * start with ordinal -30. The filter copies the input device scale into the parameter dictionary
 * and rotates the sheet through PIRotateSheet. It then either fits the marked work area into the
 * media minus a margin, or takes the user scale from ScaleParam. The updated RipDotParam goes back
 * into the context before the base Init runs.
 */
namespace Beldevo.Brabetra.JTP.Print.Rip
{
	using System;
	using System.Collections;
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.RIP;
	using Beldevo.Workflow.Process.RIP.Ticket;
    using Beldevo.Brabetra.JTP.Screen.Plugin;

	[Serializable]
	public class PIRotateAndFitSheet : IPlugin, IPluginInit
	{
		#region IPlugin 成员

		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				FilterChain.Chain(PluginHelper.Filters(host), new Filter());
			};
		}

		public void Shutdown(IProcessHost host)
		{
		}

		#endregion

		#region IPlugin 成员

		public void Install(IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site)
		{
		}

		#endregion

		private class Filter : RipFilter
		{
			public override int Ordinal
			{
				get
				{
					return -30;
				}
			}
			public override IRipParticipant Init(
				RipHold rip, IWorkItem item, ContextDict context)
			{
				var dict = context.RipDict();
				var inputDict = dict[RipDictKey.InputDict] as IDictionary;
				var paramDict = dict[RipDictKey.ParamDict] as IDictionary;
				var inputDevice = dict[RipDictKey.Device] as IDictionary;
				var deviceParam = item.StepDict().Find<RipDotParam>();
				var dotParam = item.StepDict().Find<ScaleParam>();
				
				// deviceScale below is the same array that is now stored in paramDict. Writing its
				// elements changes the scale held in the dictionary.
				paramDict[RipDictKey.InputDeviceScale] = inputDict[RipDictKey.InputDeviceScale];
				var srcMedia = (float[])inputDevice[RipDictKey.InputDeviceMedia];
				var deviceScale = (float[])paramDict[RipDictKey.InputDeviceScale];

				if (dotParam.IsFit)
				{
					deviceScale[0] = deviceScale[1] = 1;
					deviceParam.Rotate = PIRotateSheet.Filter.RotateSheet(dict, paramDict, deviceParam.Rotate);

					// The measure box is read after rotation and turned from points into
					// millimetres, so it can be compared with the media size less the 4 mm margin.
					var markDot = (float[])paramDict[RipDictKey.InputMeasureMedia];
					var vWork = (markDot[2] - markDot[0]) / 72f * 25.4f;
					var hWork = (markDot[3] - markDot[1]) / 72f * 25.4f;
					var margin = 4; //过网纸4mm
					var mediaToWorkX = (srcMedia[0] - margin) / vWork;
					var mediaToWorkY = (srcMedia[1] - margin) / hWork;

					// The smaller ratio is used so both axes fit. For media 300x200 mm and work
					// 400x200 mm, the ratios are 296/400 = 0.74 and 196/200 = 0.98, so the scale
					// is 0.74. It is then capped at 1, so fitting never enlarges the work.
					if(mediaToWorkX > mediaToWorkY)
						mediaToWorkX = mediaToWorkY;
					// 适合且尺寸缩小时，不超过1
					if (mediaToWorkX > 1)
						mediaToWorkX = 1;
					deviceScale[0] = deviceScale[1] = mediaToWorkX;

				}
				else
				{
					deviceParam.Rotate = PIRotateSheet.Filter.RotateSheet(dict, paramDict, deviceParam.Rotate);
					deviceScale[0] = dotParam.Scale[0];
					deviceScale[1] = dotParam.Scale[1];
				}
				context[typeof(RipDotParam)] = deviceParam;

				return base.Init(rip, item, context);
			}
		}
	}
}
