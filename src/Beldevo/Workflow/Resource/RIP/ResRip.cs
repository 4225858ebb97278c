/*
 * A persisted RIP resource that runs the RIP core in an executable COM host and tracks whether it
 * is still usable. Load creates the host and the IRipFace, points the face's temp dir at a
 * per-instance subfolder, and loads the module with the dongle ID and CMS. It stores host and face
 * in the fields only after all of that succeeds. Unload and Kill clear the fields first, then stop
 * the host.
 */
using System;
using Beldevo.Contexting;
using Beldevo.RIP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.RIP;
using System.Runtime.InteropServices;
using Beldevo.Interop;
using Beldevo.Workflow.Process.RIP;

namespace Beldevo.Workflow.Resource.RIP
{
	/// <summary>
	/// 描述RIP所引用的资源的实体文件状况
	/// </summary>
	/// <remarks>
	/// <see cref="ResourceBase"/>
	/// </remarks>
	[Persist, Serializable]
	public class ResRip : RipComWrapper, IResInstRip
	{
		#region fields and properties
		
		protected override IResource CreateImp()
		{
			return new ResHoldImp(this);
		}
		
		public override string ResType
		{
			get { return "Rip"; }
		}
		
		/// <summary>
		/// A new GUID for each instance names its temp subfolder, so instances do not share one.
		/// </summary>
		Guid _instID = Guid.NewGuid();
		
		public IRipFace COM_RipFace
		{
			get { return m_RipFace; }
		}
		
		public IComHost COM_ComHost
		{
			get { return m_host; }
		}
		
		public IRipFont COM_RipFont
		{
			get { return (IRipFont)COM_RipFace; }
		}
		
		uint _dongleID;
		public uint DongleID
		{
			get
			{
				return _dongleID;
			}
			[Updating]
			set
			{
				_dongleID = value;
			}
		}
		
		string _moduleFile;
		public string ModuleName
		{
			get
			{
				return _moduleFile;
			}
			[Updating]
			set
			{
				_moduleFile = value;
			}
		}
		
		CMSModule _cms;
		public CMSModule ActiveCMS
		{
			get
			{
				return _cms;
			}
			[Updating]
			set
			{
				_cms = value;
			}
		}
		
		[NonSerialized] IRipFace m_RipFace;
		[NonSerialized] IComHost m_host;
		
		
		#endregion
		
		public void Kill()
		{
			lock (this)
			{
				IComHost host = COM_ComHost;
				IRipFace ripface = COM_RipFace;
				if (ripface == null)
					return;
				
				// The fields are cleared before the host is stopped, so Available turns false even
				// if ForceExit throws.
				m_host = null;
				m_RipFace = null;
				
				try
				{
					((IComHostRun)host).ForceExit(0);
					Marshal.ReleaseComObject(ripface);
					Marshal.ReleaseComObject(host);
				}
				catch 
				{
				}
			}
		}
		
		static void LoadCMS(IRipFace ripface, CMSModule cms)
		{
			if (cms == CMSModule.None) return;
			if (((IRipFace2)ripface).LoadCMS((int)cms) != 0)
				throw new System.Exception("Fail loading CMS module !");
		}
		
		static void SetTempDir(IRipFace ripface, Guid id)
		{
			IRipFace2 ripface2 = (IRipFace2)ripface;
			// 设置代理DLL的临时工作目录
			ripface2.TempDir = System.IO.Path.Combine(ripface2.TempDir, id.ToString());
		}

		#region Implimentation

		public override bool Load()
		{
			if (Available)
				return true;

			lock (this)
			{
				// Checked again under the lock so that two threads cannot both load.
				if (Available)
					return true;
				
				// 实例的Com对象赋值给RIP资源的Com对象
				InnerResourceRip = this;
				
				// 根据RIP的信息进行加载工作
				IComHost host = null;
				IRipFace ripface;
				try
				{
					host = COMActivator.CreateExeHost(Host);
					ripface = (IRipFace)COMActivator.HostCOM
						(host, typeof(IRipFace).FullName, typeof(RipFaceClass));//创建Rip内核的COM组件
					SetTempDir(ripface, _instID);
					ripface.Load(ModuleName, DongleID);//初始化RIP内核
					LoadCMS(ripface, ActiveCMS);
				}
				catch (Exception)
				{
					// On failure the host is released and no field is set, so Available stays
					// false.
					if (host != null) Marshal.ReleaseComObject(host);
					return false;
				}
				m_host = host;
				m_RipFace = ripface;
			}
			return true;
		}
		
		public override void Unload()
		{
			lock (this)
			{
				IComHost host = COM_ComHost;
				IRipFace ripface = COM_RipFace;
				if (ripface == null)
					return;
				
				m_host = null;
				m_RipFace = null;
				
				// TimedKill runs before the unload attempt, and TimedNow runs in the finally.
				// Errors from Unload or Shutdown are swallowed.
				COMHost.TimedKill(host, 5613);
				try
				{
					try
					{
						ripface.Unload();
						host.Shutdown();
					}
					catch (Exception)
					{
					}
				}
				finally
				{
					COMHost.TimedNow(host);
					Marshal.ReleaseComObject(ripface);
				}
			}
		}
		#endregion

		#region Load Status
		bool Alive()
		{
			if (COM_RipFace == null)
				return false;
			try
			{
				return COMRetCode.SUCCESS == COM_RipFace.Broken;
			}
			catch (COMException)
			{
				// A COM error while reading Broken is taken to mean the host is dead, and the
				// resource is unloaded.
				Unload();
				return false;
			}
		}
		
		public override bool Available
		{
			get
			{
				lock (this)
					return Alive();
			}
		}
		#endregion
	}
}
