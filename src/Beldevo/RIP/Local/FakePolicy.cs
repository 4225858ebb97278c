/*
 * A policy placeholder whose three members each throw on call. A RipPagePolicy built on it
 * therefore fails at its first InitPage, before the wrapped page sees anything.
 */
using System;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 假装策略实现类.
	/// </summary>
	[Serializable]
	public class FakePolicy : IPageDotPolicy
	{
		#region IPageDotPolicy Members

		/// <summary/>
		public void InitPage(ref PageBmpInfo info)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary/>
		public void UninitPage(int pageNo)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary/>
		public IRipDotSave CreatePane(string name)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion
	}
}
