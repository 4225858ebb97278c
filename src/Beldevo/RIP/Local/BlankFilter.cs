/*
 * Holds back each pane until a block with non-zero dots arrives, and until then only counts the
 * lines of its blank blocks. On the first stained block it opens the pane downstream, replays the
 * counted lines as zero-filled blocks, then forwards the real block. Downstream UninitPane calls
 * are released in the order the panes became stained, so a pane that finishes early waits for the
 * panes opened before it. A pane that never stains is dropped with no downstream call at all.
 * InitPage must run before any pane call because it creates the tables they use.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 推迟空白治具的输出, 直到出现非空白打点时再补写空白行.
	/// </summary>
	public class BlankFilter : PageWrap<IRipPageBmp>
	{
		/// <summary/>
		public const uint MEM_COMMIT = 0x1000;
		/// <summary/>
		public const uint MEM_RESERVE = 0x2000;
		/// <summary/>
		public const uint MEM_DECOMMIT = 0x4000;
		/// <summary/>
		public const uint MEM_RELEASE = 0x8000;
		/// <summary/>
		public const uint MEM_RESET = 0x80000;
		/// <summary/>
		public const uint PAGE_READWRITE = 4;
		/// <summary/>
		public const uint PAGE_READONLY = 2;

		/// <summary>
		/// A pane already opened downstream; Finished is set once its UninitPane arrives, but the
		/// call is only forwarded when every pane opened earlier has also finished.
		/// </summary>
		class PaneInfo
		{
			public string PaneName;
			/// <summary>
			/// 是否已关闭.
			/// </summary>
			public bool Finished;
		}

		/// <summary/>
		public BlankFilter(IRipPageBmp next)
			: base(next)
		{ }


		/// <summary>
		/// Panes not yet opened downstream, each mapped to the number of blank lines swallowed so
		/// far.
		/// </summary>
		Dictionary<string, uint> _blank;
		/// <summary>
		/// Panes opened downstream, kept in opening order.
		/// </summary>
		List<PaneInfo> _info;
		uint _pitch;

		/// <summary>
		/// 为特定页面重置构造
		/// </summary>
		public override int InitPage(ref PageBmpInfo info)
		{
			// Bytes per line, e.g. Width 1000 at BitPC 2 gives 250; any remainder bits are
			// truncated.
			_pitch = info.Width * info.BitPC / 8;
			_blank = new Dictionary<string, uint>(4);
			_info = new List<PaneInfo>(4);
			return base.InitPage(ref info);
		}

		/// <summary>
		/// 初始化特定治具
		/// </summary>
		public override int InitPane(string name)
		{
			_blank[name] = 0;
			return 0;
		}

		/// <summary>
		/// 关闭特定治具, 并结算打点通知. 
		/// </summary>
		public override int UninitPane(string name)
		{
			// A pane that stayed blank was never opened downstream, so there is nothing to close.
			if (_blank.Remove(name))
				return 0;

			foreach (PaneInfo pi in _info)
			{
				if (pi.PaneName == name)
				{
					pi.Finished = true;
					break;
				}
			}

			int i;
			// Forwards only the leading run of finished panes and stops at the first unfinished
			// one.
			for (i = 0; i < _info.Count; ++i)
			{
				if (_info[i].Finished)
				{
					int ret = base.UninitPane(_info[i].PaneName);
					if (0 != ret) return ret;
				}
				else break;
			}
			if (i > 0) _info.RemoveRange(0, i);
			return 0;
		}

		/// <summary>
		/// 关闭页面并重置构造
		/// </summary>
		public override int UninitPage(int pageNo)
		{
			_blank = null;
			_info = null;
			return base.UninitPage(pageNo);
		}

		/// <summary>
		/// 写入打点
		/// </summary>
		unsafe public override int Write(ref PageBmpBlock block)
		{
			string name = block.Color;
			// Names not in _blank were already opened downstream and pass straight through.
			if (_blank.ContainsKey(name))
			{
				// 没输出的治具
				if (Stained(ref block))
				{
					uint cline = _blank[name];
					_blank.Remove(name);
					_info.Add(new PaneInfo { PaneName = name });

					return WriteBlank(ref block, cline);
				}
				else
					_blank[name] += block.Lines;

				return 0;
			}
			return base.Write(ref block);
		}

		/// <summary>
		/// The RIP's isBlank flag is read only when StructSize shows the block is large enough to
		/// hold it. Otherwise the buffer is scanned as ints, e.g. 250 bytes times 8 lines is 2000
		/// bytes, or 500 ints.
		/// </summary>
		unsafe bool Stained(ref PageBmpBlock block)
		{
			if (block.StructSize >= PageBmpBlock.SizeCOM)
			{
				if (block.isBlank != 0)
					return false;
			}
			int* pData = (int*)block.Buffer;
			uint offset = _pitch * block.Lines / 4;
			for (uint i = 0; i < offset; ++i)
			{
				if (0 != pData[i])
					return true;
			}
			return false;
		}

		int WriteBlank(ref PageBmpBlock block, uint cline)
		{
			int ret = base.InitPane(block.Color);
			if (0 != ret) return ret;

			PageBmpBlock b = block;

			// Example: 10 counted lines with 4-line blocks gives m = 2. That replays a 2-line
			// block at index 0, then 4-line blocks at indexes 1 and 2, and then the triggering
			// block is sent unchanged.
			uint m = cline % block.Lines;
			b.SegmentInx = 0;
			if (0 != m)
			{
				b.Lines = m;
				cline -= m;
				ret = WriteBlock(ref b);
				if (0 != ret) return ret;

				++b.SegmentInx;
				b.Lines = block.Lines;
			}

			while (cline >= b.Lines)
			{
				ret = WriteBlock(ref b);
				if (0 != ret) return ret;

				++b.SegmentInx;
				cline -= b.Lines;
			}

			return base.Write(ref block);
		}

		unsafe int WriteBlock(ref PageBmpBlock block)
		{
			// MEM_COMMIT memory from VirtualAlloc is zero-filled, so each replayed block carries
			// only blank dots. It is released in finally even if the downstream write throws.
			block.Buffer = (byte*)VirtualAlloc(
				IntPtr.Zero, block.Lines * _pitch, MEM_COMMIT, PAGE_READWRITE);

			try
			{
				return base.Write(ref block);
			}
			finally
			{
				VirtualFree((IntPtr)block.Buffer, 0, MEM_RELEASE);
			}
		}

		/// <summary/>
		[DllImport("kernel32.dll")]
		unsafe public static extern
			IntPtr VirtualAlloc(IntPtr addr, uint size, uint allocType, uint protect);

		/// <summary/>
		[DllImport("kernel32.dll")]
		unsafe public static extern
			IntPtr VirtualFree(IntPtr addr, uint size, uint freeType);

	}
}
