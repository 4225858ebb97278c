namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 分支结构页面打点节点.
	/// </summary>
	/// <remarks>
	/// 主要用于"自动生色领骨时观察打点结果", 仅在内部使用.
	/// </remarks>
	public class DotBranch : IRipDotSave
	{
		/// <summary>
		/// 分支1
		/// </summary>
		public IRipDotSave Branch1;

		/// <summary>
		/// 分支2
		/// </summary>
		public IRipDotSave Branch2;

		/// <summary/>
		public DotBranch(IRipDotSave p1, IRipDotSave p2)
		{
			Branch1 = p1;
			Branch2 = p2;
		}

		#region IRipDotSave Members

		/// <summary>
		/// 转发调用给分支1和分支2.
		/// </summary>
		public int Init(ref DotInfo info)
		{
			// Branch2 is initialised only when Branch1 succeeds. Otherwise Branch1's code is
			// returned as is.
			int ret = Branch1.Init(ref info);
			return 0 != ret ? ret : Branch2.Init(ref info);
		}

		/// <summary>
		/// 按照先进后出的原则关闭分支1和分支2.
		/// </summary>
		public int Close()
		{
			// Closing runs in reverse of Init order. Both branches are always closed, and their
			// results are dropped.
			Branch2.Close();
			Branch1.Close();
			return 0;
		}

		/// <summary>
		/// 转发调用给分支1和分支2.
		/// </summary>
		unsafe public int Write(byte* buf, uint cLine)
		{
			// If Branch1 rejects the lines, Branch2 never sees them.
			int ret = Branch1.Write(buf, cLine);
			return 0 != ret ? ret : Branch2.Write(buf, cLine);
		}
		#endregion
	}
}
