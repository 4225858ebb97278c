/*
 * Adapts an IRipHandle to IResInstRip and defines the holder and filter contracts a RIP job passes
 * through. ResInstRipWrapper forwards each member to the handle's RipFace, COMHost or RipInst, or
 * to the handle seen as IResourceImp. RipHold uses that wrapper when the resource instance is an
 * IRipHandle; otherwise it asks the resource for an IResInstRip directly. The interfaces name the
 * stages a consumer or filter chain goes through: building context, filling the RipItem,
 * post-processing and failure. FilterOrder holds the ordering constants for the filters.
 */
using System;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;

namespace Beldevo.Workflow.Process.RIP
{
	/// <summary>
	/// Every member reads through Handle, which must be set before any member is used.
	/// </summary>
	public class ResInstRipWrapper: IResInstRip
	{
		public IRipHandle Handle { get; set; }
		
		#region IRipSource Members
		
		/// <summary>
		/// Get the com Object of IRipFace
		/// </summary>
		public IRipFace COM_RipFace
		{
			get { return Handle.RipFace; }
		}
		
		/// <summary>
		/// Get the com Object of IRipFont
		/// </summary>
		public IRipFont COM_RipFont
		{
			// The font interface is the same COM object as RipFace, reached by casting it to
			// IRipFont.
			get { return (IRipFont)Handle.RipFace; }
		}
		
		/// <summary>
		/// Get the com Object of IComHost
		/// </summary>
		public IComHost COM_ComHost
		{
			get { return Handle.COMHost; }
		}

		/// <summary>
		/// GET the rip version info
		/// </summary>
		public RipVersion VersionInfo
		{
			get { return Handle.RipFace.VersionInfo; }
		}
		
		/// <summary>
		/// 设置或者获取硬件锁编码
		/// </summary>
		public uint DongleID
		{
			get
			{
				return Handle.RipInst.DongleID;
			}
			// The dongle ID can be read through this wrapper but not changed; setting it throws
			// NotSupportedException.
			set { throw new NotSupportedException(); }
		}
		
		/// <summary>
		/// 设置或者获取RIP模块文件名
		/// </summary>
		public string ModuleName
		{
			get
			{
				return Handle.RipInst.ModuleName;
			}
			set
			{
				Handle.RipInst.ModuleName = value;
			}
		}
		
		/// <summary>
		/// 设置或者获取具有格式转换的色彩模块
		/// </summary>
		public CMSModule ActiveCMS
		{
			get
			{
				return Handle.RipInst.ActiveCMS;
			}
			set
			{
				Handle.RipInst.ActiveCMS = value;
			}
		}
		/// <summary>
		/// 获取RIP内核损坏状态。
		/// </summary>
		public uint Broken
		{
			get
			{
				return Handle.RipFace.Broken;
			}
		}
		
		public void Kill()
		{
			Handle.Kill();
		}
		
		public uint Process(ref RipItem item)
		{
			return Handle.RipFace.Process(ref item);
		}
		#endregion
		
		#region IResInstRip Members
		
		public IResource Resource
		{
			get { return Handle.RipInst.Resource; }
		}
		
		public String Name
		{
			get
			{
				return Handle.RipInst.Name;
			}
			set { Handle.RipInst.Name = value; }
		}
		
		public String Host
		{
			get
			{
				return Handle.RipInst.Host;
			}
			set { Handle.RipInst.Host = value; }
		}
		
		public String ResType
		{
			get { return Handle.RipInst.ResType; }
		}
		
		public String Description
		{
			get
			{
				return Handle.RipInst.Description;
			}
			set { Handle.RipInst.Description = value; }
		}
		
		public bool Load()
		{
			return Handle.RipInst.Load();
		}
		
		public void Unload()
		{
			Handle.RipInst.Unload();
		}
		
		public bool Available
		{
			get
			{
				// Available, Suspend and Unusable come from the handle viewed as IResourceImp, not
				// from RipInst, so they report the handle's own state.
				return ((IResourceImp)Handle).Available;
			}
		}
		
		public bool Suspend
		{
			get
			{
				return ((IResourceImp)Handle).Suspend;
			}
			
			set
			{
				((IResourceImp)Handle).Suspend = value;
			}
			
		}
		
		public bool Unusable
		{
			get
			{
				return ((IResourceImp)Handle).Unusable;
			}
		}
		#endregion
	}
	
	#region -------------- RipHold --------------
	/// <summary>
	/// A resource holder for RIP
	/// </summary>
	public sealed class RipHold
	{
		#region Public Property
		/// <summary>
		/// 资源插槽
		/// </summary>
		public readonly IResInstRip Rip;
		/// <summary>
		/// 处理器主体
		/// </summary>
		public readonly IProcessHost Host;
		#endregion
		
		#region Com object
		
		IResHold _hold;
		/// <summary>
		/// 获取资源实体文件
		/// </summary>
		public IRipHandle Handle
		{
			get; private set;
		}
		
		public IComHost COMHost
		{
			get
			{
				return Rip.COM_ComHost;
			}
		}
		
		Interop.IClrHost _clr;
		public IClrHost CLRHost
		{
			// Created on first use from COMHost with the name "ClrHOST" and then cached in _clr.
			// COMHost is read from Rip, not Handle, so this works after either constructor.
			get { return _clr ?? (_clr = COMActivator.CLRHost(COMHost, "ClrHOST")); }
		}
		
		#endregion
		
		#region Construct
		
		public RipHold(IResHold res)
		{
			// When the instance is an IRipHandle, it is kept and wrapped. Otherwise Handle stays
			// null and the instance is taken as IResInstRip. The resource must also be an
			// IComputingHold, because Host is read through that cast.
			Handle = res.Instance as IRipHandle;
			if (Handle != null)
			{
				Rip = new ResInstRipWrapper { Handle = Handle };
			}
			else
			{
				Rip = res.InstAs<IResInstRip>();
			}
			Host = ((IComputingHold)res).Host;
		}
		
		/// <summary>
		/// Built from an existing instance and host; Handle is left null.
		/// </summary>
		public RipHold(IResInstRip rip, IProcessHost host)
		{
			Rip = rip; Host = host;
		}
		
		#endregion
	}
	
	#endregion
	
	#region ------- RIP workflow -------
	
	public interface IRipConsumer
	{
		bool Consume(Resource.IResHold res, RipHold rip, IWorkItem item);
		bool Asynchronous { get; }
		bool PreRip(RipHold rip, IWorkItem item);
		void FillParam(RipHold rip, IWorkItem item, out RipItem param);
		void PostRip(RipHold rip, IWorkItem item, int result);
		void Broken(RipHold rip, IWorkItem item, Exception e);
	}
	
	public interface IGenericRIPSink
	{
		/// <summary>
		/// 生成RIP参数加入到本次RIP的全局参数集中
		/// </summary>
		/// <param name="rip"></param>
		/// <param name="item"></param>
		void RipParam(RipHold rip, IWorkItem item, out RipItem param);
		/// <param name="rip">RIP主体</param>
		/// <param name="item">作业项</param>
		void Broken(RipHold rip, IWorkItem item, Exception e);
		
		void PostRip(RipHold rip, IWorkItem item, int result);
	}
	
	/// <summary>
	/// GenTicket and PageDot share the value 16.
	/// </summary>
	public static class FilterOrder
	{
		// -128至-64，前过滤区
		public const int Initial = -128;
		public const int Free = 0;
		public const int RipParam = -32;
		public const int GenTicket = 16;
		public const int PageDot = 16;
		public const int GenPageBmp = 32;
		public const int WrapPageBmp = 35;
	}
	
	
	public interface IRipFilter: IChainedFilter<IRipFilter>
	{
		IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context);
	}
	
	public interface IRipParticipant: IChainedFilter<IRipParticipant>
	{
		void BuildContext(ContextDict context);
		void RipParam(ContextDict context, ref RipItem item);
		void Broken(ContextDict context, Exception e);
		void PostRip(ContextDict context, int result);
	}

	/// <summary>
	/// This pair mirrors IRipFilter and IRipParticipant. It takes RipHold2 and an IKeyedPackager
	/// keyed by Type in place of ContextDict, and Init here returns nothing.
	/// </summary>
	public interface IRipFilter2
	{
		void Init(RipHold2 rip, IWorkItem item, Beldevo.Collections.IKeyedPackager<Type, Object> ctx);
	}
	
	public interface IRipParticipant2
	{
		void BuildContext(Beldevo.Collections.IKeyedPackager<Type, Object> ctx);
		void RipParam(Beldevo.Collections.IKeyedPackager<Type, Object> ctx, ref RipItem item);
		void Broken(Beldevo.Collections.IKeyedPackager<Type, Object> ctx, Exception e);
		void PostRip(Beldevo.Collections.IKeyedPackager<Type, Object> ctx, int result);
	}

	#endregion
}
