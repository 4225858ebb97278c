using System.Runtime.InteropServices;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 托管环境RIP页面元数据
	/// </summary>
	/// <threadsafety instance="false"/>
	public struct DotInfo
	{
		/// <summary>
		/// 页面信息
		/// </summary>
		public uint ActualWidth;
		/// <summary>
		/// 页面信息
		/// </summary>
		public uint ActualHeight;
		/// <summary>
		/// 页面信息
		/// </summary>
		public uint Width;
		/// <summary>
		/// 页面信息
		/// </summary>
		public uint Height;
		/// <summary>
		/// 页面信息
		/// </summary>
		public float ResX;
		/// <summary>
		/// 页面信息
		/// </summary>
		public float ResY;
		/// <summary>
		/// 页面信息
		/// </summary>
		public uint BitPC;
		/// <summary>
		/// 页面信息
		/// </summary>
		[MarshalAs(UnmanagedType.LPStr)]
		public string ColorName;
	}
}
