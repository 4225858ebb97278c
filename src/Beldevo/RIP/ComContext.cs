using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Beldevo.RIP
{
	#region 接口定义

	#region IPageDotEvents

	/// <summary>
	/// 用于向客户通知页面更新的事件.
	/// </summary>
	[ComVisible(true)]
	[Guid("7ED75985-F75A-49f5-A1D4-52933227D939")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPageDotEvents
	{
		/// <summary>
		/// 通知主程序初始化页面. 相对应的页面释放事件是<see cref="UninitPage"/>.
		/// </summary>
		/// <remarks>
		/// C++COM约定: 若返回值为<c>0</c>, 则调用<see cref="Local.IRipPageBmp.InitPage"/>, 否则放弃打点.
		/// </remarks>
		int InitPage(
			[In] ref PageBmpInfo2 info,
			[In, MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
			string[] colors,
			[MarshalAs(UnmanagedType.Struct)]
			 object data);

		/// <summary>
		/// 通知主程序初始化颜色治具
		/// </summary>
		int PaneStart(
			string name,
			[MarshalAs(UnmanagedType.Struct)]
			 object data);

		/// <summary>
		/// 通知主程序颜色治具已经完成
		/// </summary>
		int PaneReady(
			string name,
			[MarshalAs(UnmanagedType.Struct)]
			 object data);

		/// <summary>
		/// 通知主程序页面释放
		/// </summary>
		int UninitPage(
			int pageNo,
			[MarshalAs(UnmanagedType.Struct)]
			 object data);

		/// <summary>
		/// 提供页已经释放通知.
		/// </summary>
		void DotCompleted(
			[MarshalAs(UnmanagedType.Struct)]
			 object data);
	}
	#endregion

	namespace Local
	{
		#region IRipPageBmp

		/// <summary>
		/// 页面注册和打点
		/// </summary>
		/// <remarks>
		/// 对于每一个需要生成打点信息的页面, 必须通过此接口按照特定的时序调用.
		/// 实现将直接提供干爽打点. 写入必须以SALL/EALL结对的方式使用.
		/// </remarks>
		[Guid("C4CB3731-FE66-44de-990E-01EC3C0CBE32")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[ComImport]
		public interface IRipPageBmp
		{
			/// <summary>
			/// PreserveSig hands the native HRESULT back as the int result instead of turning a
			/// failure into an exception. Callers in this code treat any nonzero value as failure
			/// and stop forwarding.
			/// </summary>
			[PreserveSig]
			int InitPage(
				ref PageBmpInfo info);
			/// <summary>
			/// The name crosses as a null-terminated ANSI string (LPStr), so characters outside the
			/// ANSI code page may be replaced on the way.
			/// </summary>
			[PreserveSig]
			int InitPane(
				[MarshalAs(UnmanagedType.LPStr)]
				string name);
			[PreserveSig]
			int UninitPane(
				[MarshalAs(UnmanagedType.LPStr)]
				string name);
			[PreserveSig]
			int UninitPage(
				int pageNo);
			/// <summary>
			/// The block is marshalled by reference. Color is laid out as a fixed 64-character
			/// buffer that keeps a terminator, so at most 63 characters get through.
			/// </summary>
			[PreserveSig]
			unsafe int Write(ref PageBmpBlock block);
			/// <summary>
			/// Method order fixes the vtable slots after IUnknown. Reordering or inserting members
			/// here breaks calls into the native object.
			/// </summary>
			[PreserveSig]
			void Dispose();
		}
		#endregion

		#region IRipPageEx

		/// <summary>
		/// 提供页面元数据与治具打点访问的扩展页面接口.
		/// </summary>
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IRipPageEx : IRipPageBmp
		{
			/// <summary>
			/// 页面元数据
			/// </summary>
			PageBmpInfo PageInfo { get; }

			/// <summary/>
			uint Width { get; }

			/// <summary/>
			uint Height { get; }

			/// <summary/>
			uint BitPC { get; }

			/// <summary/>
			bool isPresep { get; }

			/// <summary/>
			int LogicPage { get; }

			/// <summary/>
			int ShowPage { get; }

			/// <summary/>
			float ResX { get; set; }

			/// <summary/>
			float ResY { get; set; }

			/// <summary>
			/// 按治具名访问打点接收者.
			/// </summary>
			IRipDotSave this[string color] { get; set; }
		}
		#endregion

		#region IRipPageVM

		/// <summary>
		/// 用于HEADER3打点设置的RIP端接口.
		/// </summary>
		[ComImport]
		[Guid("9737487E-BEFB-47c0-BF04-58FA570EFDD9")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IRipPageVM
		{
			/// <inheritdoc cref="IRipPageBmp"/>
			[PreserveSig]
			int InitPage(
				ref PageBmpInfo info);
			/// <inheritdoc cref="IRipPageBmp"/>
			[PreserveSig]
			int InitPane([MarshalAs(UnmanagedType.LPStr)] string name);
			/// <inheritdoc cref="IRipPageBmp"/>
			[PreserveSig]
			int UninitPane([MarshalAs(UnmanagedType.LPStr)] string name);
			/// <inheritdoc cref="IRipPageBmp"/>
			[PreserveSig]
			int UninitPage(int pageNo);
			/// <inheritdoc cref="IRipPageBmp"/>
			[PreserveSig]
			unsafe int Write(ref PageBmpBlock block);
			/// <inheritdoc cref="IRipPageBmp"/>
			[PreserveSig]
			void Dispose();

			/// <summary>
			/// 从RIP管理的内存中分配一段内存, 且该内存会作为参数提供给<see cref="Write"/>.
			/// </summary>
			[PreserveSig]
			unsafe byte* Alloc(int size);
		}
		#endregion

		#region IRipStreamIn

		/// <summary>
		/// RIP在确定可以获取覆盖图数据后, 组合替换 "P命令块" 和 "覆盖图" 分两次调用要求获取元数据, 
		/// 第一次调用len为0, 要求获取缓冲区大小, 第二次调用则提供数据.
		/// </summary>
		[ComImport]
		[Guid("AFDD8E9A-4F4F-48f8-871B-EF132417A5CF")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IRipStreamIn
		{
			/// <param name="len">输入读取的字节数, 返回实际读取的字节数</param>
			[PreserveSig]
			unsafe int Read(byte* buf, ref int len);
		}
		#endregion

		#region IRipFinishing
		/// <summary>
		/// Only Dispose is declared. Its single slot follows the IUnknown methods, and adding a
		/// member ahead of it would shift that slot.
		/// </summary>
		[ComImport]
		[Guid("2D551ABC-CB65-4522-A033-78F131D66D98")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IRipFinishing
		{
			[PreserveSig]
			void Dispose();
		}
		#endregion
	}

	/// <summary>
	/// Field order must match the first eleven fields of PageBmpInfo, because ToInfo2 copies that
	/// struct's memory into this one unchanged.
	/// </summary>
	[ComVisible(true)]
	public struct PageBmpInfo2
	{
		/// <summary/>
		public uint StructSize;

		/// <summary/>
		public uint isPresep;

		/// <summary/>
		public uint LogicPage;

		/// <summary/>
		public uint ShowPage;

		/// <summary/>
		public uint BitPC;

		/// <summary/>
		public uint ActualWidth;

		/// <summary/>
		public uint ActualHeight;

		/// <summary/>
		public uint Width;

		/// <summary/>
		public uint Height;

		/// <summary/>
		public uint SegmentCount;

		/// <summary/>
		public uint PaneCount;

		/// <summary>
		/// This pads the struct to twelve uints (48 bytes), no larger than PageBmpInfo at either
		/// pointer size, so the ToInfo2 copy never reads past its source. It receives whatever
		/// PageBmpInfo holds at offset 44: alignment padding on 64-bit, the paneName pointer on
		/// 32-bit.
		/// </summary>
		private uint pad1;
	}

	#endregion
}
