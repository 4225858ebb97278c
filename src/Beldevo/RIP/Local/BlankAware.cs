namespace Beldevo.RIP.Local
{
	/// <summary>
	/// <b>实质是空白页</b>的页面专用打点接收者.
	/// </summary>
	public class BlankAware: IRipDotSave
	{
		bool _dirty;
		uint _pitch;

		IRipDotSave _next;

		/// <summary>
		/// 在所有对该对象进行<see cref="Write"/>操作之后, 如果返回值为 <b>true</b>,
		/// 非零数据被发现, 否则返回值为<b>false</b>.
		/// </summary>
		public bool Stained { get { return _dirty; } }

		#region IRipDotSave Members

		/// <summary>
		/// 初始化 <see cref="BlankAware"/>.
		/// </summary>
		public int Init(ref DotInfo info)
		{
			// Bytes per line. For example, Width 1001 at BitPC 1 gives 1001 / 8 = 125; integer
			// division drops the partial last byte.
			_pitch = info.Width * info.BitPC / 8;

			return _next.Init(ref info);
		}

		/// <summary>
		/// 关闭 <see cref="BlankAware"/>.
		/// </summary>
		public int Close()
		{
			return _next.Close();
		}

		/// <summary>
		/// 向<see cref="BlankAware"/>提供一组页面
		/// </summary>
		public unsafe int Write(byte* buf, uint cLine)
		{
			// Once a nonzero word has been seen, later buffers pass through without being scanned.
			if (!Stained)
			{
				// Find black dot
				int* pData = (int*)buf;
				// The scan counts 4-byte words. For example, 125 * 3 = 375 bytes gives 93 words,
				// so the last 3 bytes are not checked.
				uint offset = _pitch * cLine / 4;
				for (uint idx = 0; idx < offset;
					++idx, ++pData)
				{
					if (0 != *pData)
					{
						_dirty = true;
						break;
					}
				}
			}
			return _next.Write(buf, cLine);
		}
		#endregion


		/// <summary/>
		public BlankAware(IRipDotSave inner)
		{
			_next = inner;
		}
	}
}
