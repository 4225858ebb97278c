using System;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 基于当前命名空间下<see cref="RipPage"/>的托管接口实现类.
	/// </summary>
	/// <remarks>
	/// <para>
	/// 这不是<see cref="RipPage"/>的一个直接包装, 而是使用策略模式包装. 
	/// </para>
	/// </remarks>
	public class RipPagePolicy : PageWrap<RipPage>
	{
		[NonSerialized]
		IPageDotPolicy _policy;

		/// <summary/>
		public RipPagePolicy(IPageDotPolicy policy, float resX, float resY)
			: base(new RipPage(resX, resY))
		{
			_policy = policy;
		}

		/// <inheritdoc cref="IRipPageBmp.InitPage"/>
		public override int InitPage(ref PageBmpInfo info)
		{
			// 初始化页面
			_policy.InitPage(ref info);

			// 实例化真实示例
			return base.InitPage(ref info);
		}

		/// <inheritdoc cref="IRipPageBmp.InitPane"/>
		public override int InitPane(string name)
		{
			// If the policy returns null, nothing is registered and InitPane returns -1.
			IRipDotSave save = _policy.CreatePane(name);
			if (null != save)
			{
				// Registration must come before base.InitPane, which looks the pane up by this
				// name in order to call Init.
				Inner[name] = save;
				return base.InitPane(name);
			}
			return -1;
		}

		/// <inheritdoc cref="IRipPageBmp.UninitPage"/>
		public override int UninitPage(int pageNo)
		{
			// The policy is told before the page closes its remaining panes.
			_policy.UninitPage(pageNo);
			return base.UninitPage(pageNo);
		}
	}
}
