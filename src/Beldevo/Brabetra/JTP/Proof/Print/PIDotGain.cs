/*
 * Registers DefaultDotGain as the IDotGainCurve feature on the host's filters when the host
 * starts. Install only registers the plugin as an action sink, and Shutdown and Uninstall do
 * nothing.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
	using System;
	using Beldevo.Workflow.Document;
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.IJP;

	[Serializable]
	public class PIDotGain : IPlugin, IPluginInit
	{
		#region IPluginInit 成员

		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				PluginHelper.Feature<IDotGainCurve>(PluginHelper.Filters(host)
				, new DefaultDotGain());
			};
		}

		#endregion

		#region IPlugin 成员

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
	}
}
