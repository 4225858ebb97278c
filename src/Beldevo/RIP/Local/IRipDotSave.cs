using System;
using System.Runtime.InteropServices;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 处理某个治具打点本身的接口
	/// </summary>
	/// <remarks>
	/// <para>
	/// 此接口及其实现类需要处理打点缓冲区.
	/// </para><br/>
	/// <para>
	/// 打点是通过调用方传递的平面直角坐标系保存的, 平面直角坐标系是:
	/// 以像素为单位, 向右为+X, 向下为+Y, 以页面左上角为原点, 第一个像素中心为原点, 
	/// 以1为坐标单位的坐标系.
	/// </para><br/>
	/// <para>
	/// <u>未来RIP兼容性声明: </u>本构造和方法确保未来RIP初始化页面任务的语义兼容性.
	/// 随着C++包装的更改, RIP可能不再对重写的方法产生作用.
	/// </para>
	/// </remarks>
	[ComImport]
	[Guid("064455A8-B84A-4e6d-84B1-5C29A56895E4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IRipDotSave
	{
		/// <summary>
		/// 初始化单个治具的打点.
		/// </summary>
		[PreserveSig]
		int Init(ref DotInfo info);

		/// <summary>
		/// 关闭单个治具的打点
		/// </summary>
		[PreserveSig]
		int Close();

		/// <summary>
		/// 将页面写入RIP数据上.
		/// </summary>
		[PreserveSig]
		unsafe int Write(byte* buf, uint cLine);
	}
}
