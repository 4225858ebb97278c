using System.Runtime.InteropServices;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 给实现IPageDot接口的类型配置分发操作
	/// </summary>
	/// <remarks>
	/// 此策略实现类会受到初始化、治具初始化、页关闭的虚通知.
	/// </remarks>
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPageDotPolicy
	{
		/// <summary>
		/// 页初始化时得到的页面元数据信息
		/// </summary>
		void InitPage(ref PageBmpInfo info);

		/// <summary>
		/// 页关闭事件
		/// </summary>
		void UninitPage(int pageNo);

		/// <summary>
		/// 请求IPageDot实现类初始化单个治具打点的info填充请求
		/// </summary>
		IRipDotSave CreatePane(string name);
	}
}
