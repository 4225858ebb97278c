/*
 * Keeps one page's metadata and sends each pane's dot data to a receiver registered by pane name.
 * A receiver must be set through the indexer before InitPane. InitPane builds a DotInfo from the
 * stored metadata and resolutions and passes it to that receiver's Init. Write routes a block to
 * the receiver for its pane. UninitPane closes and unregisters one receiver, while UninitPage and
 * Dispose close whatever is left. InitPage only copies the metadata and the pane names.
 */
using System;
using System.Collections;

using Beldevo.RIP;

namespace Beldevo.RIP.Local
{
	/// <summary>
	/// 基于当前RIP的页面抽象. 
	/// </summary>
	/// <remarks>
	/// <para>
	/// 该类可以通过分析<see cref="IRipPageBmp"/>方法调用提取元数据和每一个治具打点.
	/// </para><br/>
	/// <para>
	/// 通过向原始构造提供<see cref="IPageDotPolicy"/>实例来控制上述信息的去向. 原始打点信息由<see cref="IRipDotSave"/>负责, 参考相关说明.
	/// 而页元数据访问参见<see cref="PageInfo"/>.
	/// </para><br/>
	/// <para>
	/// <u>未来RIP兼容性声明: </u>本构造和方法确保未来RIP初始化页面任务的语义兼容性.
	/// 随着C++包装的更改, RIP可能不再对重写的方法产生作用.
	/// </para>
	/// </remarks>
	/// <threadsafety instance="false" static="false"/>
	public class RipPage: IRipPageEx
	{
		PageBmpInfo _prop;
		/// <summary>
		/// Maps pane name to receiver; the Hashtable indexer yields null for a name that was never
		/// registered.
		/// </summary>
		Hashtable _pane
			= new Hashtable(4);
		float _resX, _resY;
		string[] _color;

		/// <summary/>
		public RipPage(float resX, float resY)
		{
			_resX = resX;
			_resY = resY;
		}

		/// <summary/>
		public RipPage()
			: this(0F, 0F)
		{ }

		/// <summary>
		/// 获取页面元数据, 访问任意成员是安全的.
		/// </summary>
		public PageBmpInfo PageInfo
		{
			get { return _prop; }
		}

		/// <summary/>
		public uint Width { get { return _prop.Width; } }

		/// <summary/>
		public uint Height { get { return _prop.Height; } }

		/// <summary/>
		public uint BitPC { get { return _prop.BitPC; } }
		
		/// <summary/>
		public bool isPresep { get { return _prop.isPresep != 0; } }
		
		/// <summary/>
		public int LogicPage { get { return (int)_prop.LogicPage; } }
		
		/// <summary/>
		public int ShowPage { get { return (int)_prop.ShowPage; } }
		
		/// <summary/>
		public float ResX { get { return _resX; } set { _resX = value; } }
		
		/// <summary/>
		public float ResY { get { return _resY; } set { _resY = value; } }

		/// <summary/>
		public IRipDotSave this[string color]
		{
			get { return (IRipDotSave)_pane[color]; }
			set { _pane[color] = value; }
		}

		/// <summary/>
		public string[] Color
		{
			get { return _color; }
		}

		#region IRipPageBmp Members

		/// <summary/>
		public int InitPage(ref PageBmpInfo info)
		{
			_prop = info;
			// Reads the native pane-name pointers now and copies them into managed strings.
			_color = info.Color;

			return 0;
		}

		/// <summary/>
		public int InitPane(string name)
		{
			DotInfo dotinfo;
			dotinfo.Width = Width;
			dotinfo.Height = Height;
			dotinfo.BitPC = BitPC;
			dotinfo.ResX = ResX;
			dotinfo.ResY = ResY;
			dotinfo.ColorName = name;
			dotinfo.ActualWidth = _prop.ActualWidth;
			dotinfo.ActualHeight = _prop.ActualHeight;
			// The receiver must already be registered under this name, e.g. by
			// RipPagePolicy.InitPane.
			return this[name].Init(ref dotinfo);
		}

		/// <summary/>
		public int UninitPane(string name)
		{
			try
			{
				return this[name].Close();
			}
			finally
			{
				// The entry is removed even if Close throws, so a later Dispose will not close it
				// again.
				_pane.Remove(name);
			}
		}

		/// <summary/>
		public int UninitPage(int pageNo)
		{
			Dispose();
			return 0;
		}

		/// <summary/>
		unsafe public int Write(ref PageBmpBlock block)
		{
			// no pane - no color
			if ((null == _color || 0 == _color.Length)
				|| (0 == _pane.Count))
			{
				// Returns -1 when the page has no pane names or no registered receivers.
				return -1;
			}
			return this[block.Color].Write(block.Buffer, block.Lines);
		}

		/// <summary/>
		public void Dispose()
		{
			// Closes each remaining receiver and ignores their return codes.
			foreach (IRipDotSave ds in _pane.Values)
			{
				ds.Close();
			}
			_pane.Clear();
		}
		#endregion
	}
}
