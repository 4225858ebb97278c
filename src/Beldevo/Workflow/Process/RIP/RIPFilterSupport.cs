using System;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Workflow.Process.RIP
{
	/// <summary>
	/// Both flags default to false.
	/// </summary>
	[Serializable]
	public struct ChangeTIFParam
	{
		/// <summary>
		/// 是否镜像的参数。
		/// </summary>
		public bool mirror;
		/// <summary>
		/// 是否负片的参数。
		/// </summary>
		public bool negate;
	}

}
