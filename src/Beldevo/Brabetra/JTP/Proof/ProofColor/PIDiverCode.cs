/*
 * PIDivideColorData installs a divide operation ordered at DivRunlist. When the host starts, it
 * supplies JDF2ColorDataFileList as that operation's IDivideOper feature, which turns an
 * operation's JDF into colour data document items through ColorDataFileParser. It also listens for
 * ProofColorProductArgs, re-raises products whose Result is OK as Product121Args, and disconnects
 * on shutdown. PIDivideLayout only registers itself as an act sink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Beldevo.Color;
using Beldevo.Brabetra.JTP.Proof.JDF;
using Beldevo.RIP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Workflow.Process.RDT;
using Beldevo.Workflow.Process.RIP;

namespace Beldevo.Brabetra.JTP.Proof.ProofColor
{
	public class WrapOrder
	{
		//解析JDF
		public const int JDF = -10;
		//切割为颜色文件列表
		public const int DivRunlist = 0;
		//生成打样处理任务
		public const int Process = 20;
	}

	[Serializable]
	public class ProofColorProductArgs : EventArgs
	{
		public IDocItem Product { get; set; }
		public IWorkItem Work { get; set; }
		public ItemStatus Result { get; set; }
	}

	[Serializable]
	public class PIDivideColorData : IPlugin, IPluginInit
	{
		/// <summary>
		/// Kept in a field so Shutdown can disconnect the same delegate. It is NonSerialized
		/// because the lambda captures the host.
		/// </summary>
		[NonSerialized]
		private EventHandler<ProofColorProductArgs> _productCall;

		public void Initiate(IProcessHost host)
		{
			host.Starting += (o, a) =>
			{
				host.Filters().Feature<IDivideOper<IDocItem>>(new JDF2ColorDataFileList());
			};

			this._productCall = (o, a) =>
			{
				// Products with any other status are dropped without a signal.
				if (a.Result == ItemStatus.OK)
				{
					host.Signal.Raise(new Product121Args
					{
						Product = a.Product,
						Work = a.Work
					});
				}
			};
			host.Signal.Connect<ProofColorProductArgs>(this._productCall);
		}

		public void Shutdown(IProcessHost host)
		{
			host.Signal.Disconnect(this._productCall);
		}

		public void Install(IPlugSite site)
		{
			site.RegisterActSink(this);
			site.Install(new DivideOper121<IDocItem>(WrapOrder.DivRunlist));//切割接口
		}

		public void Uninstall(IPlugSite site)
		{

		}

		public class JDF2ColorDataFileList : IDivideOper<IDocItem>
		{
			public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
			{
				return ColorDataFileParser.Parse(oper);
			}
		}
	}

	[Serializable]
	public class PIDivideLayout : IPlugin, IPluginInit
	{
		public void Initiate(IProcessHost host)
		{

		}

		public void Shutdown(IProcessHost host)
		{
			
		}

		public void Install(IPlugSite site)
		{
			site.RegisterActSink(this);
		}

		public void Uninstall(IPlugSite site)
		{

		}

	}
}
