/*
 * A chain end that accepts every page, pane and write call, discards the data, keeps no state and
 * reports success with 0.
 */
using System;

using Beldevo.RIP;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 什么也不做的页面打点
	/// </summary>
	[Serializable]
	public class BlankTerminal : IRipPageBmp
	{
		#region IRipPageBmp Members

		/// <summary/>
		public int InitPage(ref PageBmpInfo info)
		{
			return 0;
		}

		/// <summary/>
		public int InitPane(string name)
		{
			return 0;
		}

		/// <summary/>
		public int UninitPane(string name)
		{
			return 0;
		}

		/// <summary/>
		public int UninitPage(int pageNo)
		{
			return 0;
		}

		/// <summary/>
		unsafe public int Write(ref PageBmpBlock block)
		{
			return 0;
		}

		/// <summary/>
		public void Dispose()
		{ }
		#endregion
	}
}
