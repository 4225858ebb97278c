/*
 * Base for the trap resource that forwards calls to the COM face of the inner resource set through
 * InnerResourceTrap, which must be assigned before any member is used. Process and the status
 * properties catch exceptions, record DCOMBroken for COM exceptions and return a fallback value;
 * LastError reads the last recorded code under a lock.
 */
using System;
using Beldevo.Trap;
using System.Runtime.InteropServices;

namespace Beldevo.Workflow.Resource.Trap
{
	[Serializable]
	public abstract class TrapComWrapper : BaseResInst2
	{
		// 存放当前异常代码
		[NonSerialized]
		private uint _error;

		//内部资源对象
		private IResInstTrap m_restrap;

		#region 公有方法
		public TrapComWrapper()
		{
		}

		public IPTAbortAsync DefAsyncAbort()
		{
		    // Unlike the other forwarding members, exceptions here propagate to the caller.
		    return m_restrap.COM_TrapFace.DefaultAsyncAbort();
		}

		public uint Process(ref TrapItem item)
		{
			try
			{
			    return m_restrap.COM_TrapFace.Process(ref item);
			}
			catch (Exception e)
			{
				CatchException(e);
			    // Failures give 0 here, uint.MaxValue for BuildNo and SerialNo, null for PTName
			    // and the default for VersionInfo.
			    return 0;
			}            
		}

		#endregion

		#region 状态信息属性
		//获取当前接口对象的破坏状态
		public uint Broken
		{
			get
			{
				try
				{
				        return m_restrap.COM_TrapFace.Broken;
				}
                catch (Exception e)
				{
			        CatchException(e);
			        // Returning 1 makes a failed query count as broken, so ResTrap.Available
			        // reports false.
			        return 1;
				}
			}
		}


		public uint BuildNo
		{
			get
			{
				try
				{
					return m_restrap.COM_TrapFace.BuildNo;
				}
				catch (Exception e)
				{
					CatchException(e);
					return uint.MaxValue;
				}
			}
		}

		public string PTName
		{
			get
			{
				try
				{
					return m_restrap.COM_TrapFace.PTName;
				}
				catch (Exception e)
				{
					CatchException(e);
					return null;
				}
			}
		}

		public uint SerialNo
		{
			get
			{
				try
				{
					return m_restrap.COM_TrapFace.SerialNo;
				}
				catch (Exception e)
				{
					CatchException(e);
					return uint.MaxValue;
				}
			}
		}

		public PTVersion VersionInfo
		{
			get
			{
				try
				{
					return m_restrap.COM_TrapFace.VersionInfo;
				}
				catch (Exception e)
				{
					CatchException(e);
					return default(PTVersion);
				}
			}
		}

		#endregion

		#region 错误信息处理
		// 异常控制，将DCom异常改为链路内部统一格式
		protected void CatchException(Exception e)
		{
			if (e is COMException)
			{
				// Other exception types leave the stored code unchanged.
				SetLastError(TrapErrCode.DCOMBroken);
			}
		}
		// 设置最近发生的异常代码
		protected void SetLastError(TrapErrCode code)
		{
			lock (this)
			{
				_error = (uint)code;
			}
		}
		// 获取最近发生的异常
		public object LastError
		{
			get
			{
				object last;
				lock (this)
				{
					// The uint is boxed, so callers receive an object holding the numeric code.
					last = _error;
				}
				return last;
			}
		}

		#endregion

		#region 内部接口
		//内部资源对象,接口
		public IResInstTrap InnerResourceTrap
		{
			set
			{
				m_restrap = value;
			}
		}
		#endregion
	}
}
