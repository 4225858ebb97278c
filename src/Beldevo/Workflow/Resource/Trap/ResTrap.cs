/*
 * Trap resource that runs the trapping COM object in a separate executable host on a given
 * machine. Load creates the host, obtains the ITrapface, gives it its own temp folder and loads
 * the module with the dongle ID; Unload reverses this. It sets itself as TrapComWrapper's inner
 * resource, so the wrapper's calls reach its own face.
 */
using System;
using Beldevo.Trap;
using Beldevo.Interop;
using System.Runtime.InteropServices;
using System.IO;
using Beldevo.Workflow.Resource.Trap;
using Beldevo.Contexting;

namespace Beldevo.Workflow.Resource.Trap
{
	[Serializable]
	[Persist]
	public class ResTrap : TrapComWrapper, IResInstTrap, IResourceImp, IResCOMHost, IResInst
	{
		//模块文件名
		private string _moduleFile;

        //产品ID
		private uint _dongleID = 427165480u;
		/// <summary>
		/// DongleID
		/// </summary>
		public uint DongleID
		{
			get { return this._dongleID; }
			[Updating]
			set { this._dongleID = value; }
		}
		//桥接资源对象
        [NonSerialized]
		private ITrapface m_Trapface;

		//COM宿主对象
        [NonSerialized]
		private IComHost m_host;

		#region BaseResource 成员

	    protected override IResource CreateImp()
		{
            return new ResHoldImp(this);
		}

	    public override string ResType
	    {
	        get { return "Trap"; }
	    }

	    #endregion
		#region IResTrapface 成员

		public ITrapface COM_TrapFace
		{
			get { return this.m_Trapface; }
		}

		public IComHost COM_ComHost
		{
			get { return this.m_host; }
		}

		#endregion
		#region IResource 成员
		/// <summary>
		/// ModuleName
		/// </summary>
		public string ModuleName
		{
			get { return this._moduleFile; }
			[Updating]
			set { this._moduleFile = value; }
		}

		public IClrHost CLRHost
		{
			get
			{
				return COMActivator.CLRHost(COMHost);
			}
		}

		public IComHost COMHost
		{
			get
			{
				return COM_ComHost;
			}
		}

	    public override bool Load()
		{
			// Fast check outside the lock, repeated inside it so that concurrent callers create
			// only one COM host.
			if (Available)
				return true;

			IComHost comhost = null;
			ITrapface trapface;
			lock (this)
			{
				if (Available)
					return true;

			    InnerResourceTrap = this;

			    try
				{
					comhost = COMActivator.CreateExeHost(Host);
					trapface = (ITrapface)COMActivator.HostCOM(comhost, typeof(ITrapface).FullName, typeof(TrapfaceClass));
					SetTempDir(trapface);
			        trapface.Load(ModuleName,DongleID); 
				}
				catch (Exception)
				{
					// On any failure the host is shut down and released, FailLoad is recorded and
					// the fields stay unset, so Available remains false.
					if (comhost != null)
					{
						try { comhost.Shutdown(); } catch (Exception) { }
						Marshal.ReleaseComObject(comhost);
					}
					SetLastError(TrapErrCode.FailLoad);
					return false;
				}
				m_host = comhost;
				m_Trapface = trapface;

				SetLastError(TrapErrCode.NoError);
			}
			return true;
		}

		private void SetTempDir(ITrapface face)
		{
			Guid g=Guid.NewGuid();
			// Example: a TempDir of X becomes X joined with a new GUID string, giving each loaded
			// instance a distinct folder.
			face.TempDir = Path.Combine(face.TempDir, g.ToString());
		}

		public override void Unload()
		{
			lock (this)
			{
				IComHost host = COM_ComHost;
				ITrapface face = COM_TrapFace;
				if (face == null)
				    return;
				try
				{
					try
					{
						//以下顺序不得调换
						m_host = null;
						m_Trapface = null;

						face.Unload();
						host.Shutdown();

					}
					catch (Exception e)
					{
						CatchException(e);
					}
				}
				finally
				{
					Marshal.ReleaseComObject(host);
				}
			}
		}

	    public override bool Available
	    {
	        get
	        {
	            lock(this)
	            {
	                // The null check comes before Broken, so the inner resource is only read once
	                // Load has set it.
	                if(COM_TrapFace==null)return false;
	                return 0==Broken;
	            }
	        }
	    }
	}
	#endregion

}
