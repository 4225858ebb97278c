using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Beldevo.RIP;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 页面上下文 - (Managed)
	/// </summary>
	/// <remarks>本构造必须再由<see cref="IRipPageBmp.InitPage"/>函数接收.</remarks>
	public struct PageBmpInfo
	{
		/// <summary>
		/// <para>
		/// 版本兼容性声明. 该字段描述整个对象的字节长度. 
		/// 在较老版本的RIP上, 该字段会被填充旧结构的sizeof值. 
		/// </para>
		/// <para/>
		/// <para>
		/// 兼容版本上该字段指向<see cref="PageBmpInfo2"/>结构, 并表示该结构的sizeof值. 
		/// 不要做此设想: 
		/// <code lang="C#">if (info.StructSize &lt; PageBmpInfo2.SizeCOM) 
		///		PageBmpInfo2 info2 = (PageBmpInfo2)info;</code>
		/// </para>
		/// </summary>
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
		/// This holds PaneCount native null-terminated strings. Color copies them into managed
		/// strings.
		/// </summary>
		unsafe private sbyte** paneName;

		/// <summary>
		/// 获取此页面的所有治具名.
		/// </summary>
		unsafe public string[] Color
		{
			get
			{
				// Each read allocates a new array. With PaneCount 0, the result is empty and
				// paneName is never dereferenced.
				string[] colors = new string[PaneCount];
				for (int i = 0; i < PaneCount; ++i)
					colors[i] = new string(paneName[i]);
				return colors;
			}
		}

		/// <summary>
		/// <para>
		/// 用于版本兼容性. 此处的安全操作是
		/// </para>
		/// <para>
		/// if (info.StructSize &lt; 72)
		///		PageBmpInfo2 info2 = info.ToInfo2();
		/// </para>
		/// </summary>
		unsafe public void ToInfo2(out PageBmpInfo2 r)
		{
			// A struct may live inside a movable object, so this is pinned before its address is
			// taken.
			fixed (PageBmpInfo* pi = &this)
			{
				// This reinterprets the first 48 bytes as PageBmpInfo2. StructSize is copied
				// unchanged, so it still describes the native struct, not PageBmpInfo2.
				r = *(PageBmpInfo2*)pi;
			}
		}

		/// <summary>
		/// <inheritdoc cref="ToInfo2"/>
		/// </summary>
		public PageBmpInfo2 ToInfo2()
		{
			PageBmpInfo2 info2;
			ToInfo2(out info2);
			return info2;
		}
	}

	/// <summary>
	/// 结构页块构造(Native).
	/// </summary>
	public struct BmpBlock_Native
	{
		/// <summary>
		/// <para>
		/// 版本兼容性声明. 该字段描述整个对象的字节长度. 
		/// 在较老版本的RIP上, 该字段会被填充旧结构的sizeof值. 
		/// </para>
		/// <para/>
		/// <para>
		/// 兼容版本上该字段指向<see cref="PageBmpBlock"/>结构, 并表示该结构的sizeof值. 
		/// 不要做此设想: 
		/// <code lang="C#">if (info.StructSize &lt; PageBmpBlock.SizeCOM) 
		///		PageBmpBlock info2 = (PageBmpBlock)info;</code>
		/// </para>
		/// </summary>
		public uint StructSize;

		/// <summary/>
		public uint SegmentInx;

		/// <summary/>
		unsafe public fixed sbyte Color[64];


		/// <summary/>
		public uint Lines;

		/// <summary/>
		unsafe public byte* Buffer;

		/// <summary/>
		public int isBlank;

		/// <summary/>
		unsafe public string ColorName
		{
			// new string(sbyte*) stops at the first zero byte, so Color must contain one within
			// its 64 bytes.
			get { fixed (sbyte* s = Color) return new string(s); }
		}

		/// <summary>
		/// 提供sizeof该构造的功能.
		/// </summary>
		unsafe static public int SizeCOM
		{
			// The size depends on the width of the Buffer pointer: 88 bytes in a 32-bit process
			// and 96 in a 64-bit one, where Buffer is aligned to offset 80.
			get { return sizeof(BmpBlock_Native); }
		}
	}

	/// <summary>
	/// 结构页块构造(Managed).
	/// </summary>
	public struct PageBmpBlock
	{
		/// <summary>
		/// <para>
		/// 版本兼容性声明. 该字段描述整个对象的字节长度. 
		/// 在较老版本的RIP上, 该字段会被填充旧结构的sizeof值. 
		/// </para>
		/// <para/>
		/// <para>
		/// 兼容版本上该字段指向<see cref="PageBmpBlock"/>结构, 并表示该结构的sizeof值. 
		/// 不要做此设想: 
		/// <code lang="C#">if (info.StructSize &lt; PageBmpBlock.SizeCOM) 
		///		PageBmpBlock info2 = (PageBmpBlock)info;</code>
		/// </para>
		/// </summary>
		public uint StructSize;

		/// <summary/>
		public uint SegmentInx;

		/// <summary/>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public string Color;

		/// <summary/>
		public uint Lines;

		/// <summary/>
		unsafe public byte* Buffer;

		/// <summary/>
		public int isBlank;

		/// <summary>
		/// 提供sizeof该构造的功能. 因其依赖非托管类型<see cref="Color"/>, 因而不能使用不安全代码获取.
		/// </summary>
		public static int SizeCOM { get { return BmpBlock_Native.SizeCOM; } }
	}
}
