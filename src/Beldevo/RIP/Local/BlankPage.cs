namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 用于一个页面不输出的包装类.
	/// </summary>
	public class BlankPage : PageWrap<IRipPageBmp>
	{
		/// <summary/>
		public BlankPage(IRipPageBmp next)
			: base(next)
		{ }

		/// <summary>
		/// 忽略 - <c>0</c>
		/// </summary>
		public override int InitPane(string name)
		{
			// Panes and writes are swallowed with success. InitPage, UninitPage and Dispose still
			// reach the wrapped page.
			return 0;
		}

		/// <summary>
		/// 忽略 - <c>0</c>
		/// </summary>
		unsafe public override int Write(ref PageBmpBlock block)
		{
			return 0;
		}

		/// <summary>
		/// 忽略 - <c>0</c>
		/// </summary>
		public override int UninitPane(string name)
		{
			return 0;
		}
	}
}
