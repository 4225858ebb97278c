/*
 * RipHandle owns the COM host and IRipFace of one RIP instance and is killed when idle. RipInstIA
 * holds the settings (module, dongle ID, CMS and temp root) and creates its RipHandle with a
 * two-minute idle time. DoLoad reuses a preset COMHost if there is one, or else starts a new host.
 * It then loads the face with the settings read from RipInst, which is the outer object. IsLoaded
 * is true while a face exists and reports a zero Broken code.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using Beldevo.Interop;
using Beldevo.RIP;

namespace Beldevo.Workflow.Resource.RIP
{
	public class RipHandle: ResHandleIdleAware, IRipHandle
	{
		Guid _instID = Guid.NewGuid();

		static void SetTempDir(IRipFace ripface, string path)
		{
			IRipFace2 ripface2 = (IRipFace2)ripface;
			// A rooted path is used as it is. A relative one, such as the bare instance GUID when
			// TempDirRoot is empty, goes under the face's current temp dir.
			if (Path.IsPathRooted(path))
			{
				ripface2.TempDir = path;
				return;
			}
			path = Path.Combine(ripface2.TempDir, path);
			ripface2.TempDir = path;
		}
		
		static void LoadCMS(IRipFace ripface, CMSModule cms)
		{
			if (cms == CMSModule.None) return;
			if (((IRipFace2)ripface).LoadCMS((int)cms) != 0)
				throw new Exception("Fail loading CMS module !");
		}
		
		string RipInstTempDir
		{
			get
			{
				var root = RipInst.TempDirRoot;
				var self = _instID.ToString();
				return string.IsNullOrEmpty(root) ? self : Path.Combine(root, self);
			}
		}
		
		public override bool IsLoaded
		{
			get { return ! IsBroken(); }
		}
		
		protected override void UnloadOnIdle()
		{
			Kill();
		}
		
		public override bool DoLoad()
		{
			if (IsLoaded)
				return true;

			lock (this)
			{
				if (IsLoaded)
					return true;
				
				IComHost host = COMHost;
				IRipFace ripface;
				try
				{
					if (host == null)
						host = COMActivator.CreateExeHost(Host);
					else
						COMHost = null;
					ripface = (IRipFace)COMActivator.HostCOM(host, typeof(IRipFace).FullName, typeof(RipFaceClass));
					SetTempDir(ripface, RipInstTempDir);
					IRipInst inst = RipInst;
					ripface.Load(inst.ModuleName, inst.DongleID);
					LoadCMS(ripface, inst.ActiveCMS);
				}
				catch (Exception)
				{
					if (host != null)
						Marshal.ReleaseComObject(host);
					return false;
				}
				COMHost = host;
				RipFace = ripface;
			}
			return true;
		}
		
		public override void DoUnload()
		{
			lock (this)
			{
				IComHost host = COMHost;
				IRipFace ripface = RipFace;
				if (ripface == null)
					return;
				
				COMHost = null;
				RipFace = null;
				
				// 未卸载的DLL将无法挂起COM宿主
				COMActivator.TimedKill(host, 5613);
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
					COMActivator.TimedNow(host);
					// Only a real COM object is released, since ReleaseComObject throws for a
					// managed one.
					if (Marshal.IsComObject(ripface))
						Marshal.ReleaseComObject(ripface);
				}
			}
		}
		
		public override string ResType
		{
			get
			{
				return typeof(IRipHandle).FullName;
			}
		}
		
		public IRipInst RipInst
		{
			get
			{
				return (IRipInst)Outer;
			}
		}
		
		#region Com interface
		
		public IRipFace RipFace { get; set; }
		public IComHost COMHost { get; set; }
		
		public bool IsBroken()
		{
			IRipFace ripface = RipFace;
			try
			{
				// A null face, or any error while reading Broken, counts as broken.
				return ripface == null || (ripface.Broken != 0);
			}
			catch
			{
				return true;
			}
		}
		
		public void Kill()
		{
			lock (this)
			{
				IComHost host = COMHost;
				IRipFace ripface = RipFace;
				if (ripface == null)
					return;
				
				COMHost = null;
				RipFace = null;
				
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
		
		#endregion
		
		#region RipInst.TempDir
		
		public string TempDir
		{
			get
			{
				try
				{
					IRipFace2 ripface2 = (IRipFace2) RipFace;
					if (ripface2 != null)
						return ripface2.TempDir;
				}
				catch
				{
				}
				return null;
			}
		}
		#endregion
	}
	
	public class RipInstIA: ResInstMean<RipHandle>, IRipInst, IResInstIA
	{
		public RipInstIA()
		{
			Resource = new ResHoldSync(new RipHandle { Outer = this, IdleTime = TimeSpan.FromMinutes(2) });
		}
		
		public bool Load(IComHost host)
		{
			// A host may only be supplied while the handle is not loaded. It is stored in COMHost,
			// where DoLoad reuses it instead of starting a new one.
			if (Inner.IsLoaded)
				throw new InvalidOperationException();
			Inner.COMHost = host;
			return Inner.Load();
		}
		
		public uint DongleID { get; set; }
		
		public string ModuleName { get; set; }
		
		public string TempDirRoot { get; set; }
		
		public CMSModule ActiveCMS { get; set; }
		
		public TimeSpan IdleTime
		{
			get { return Inner.IdleTime; }
			set { Inner.IdleTime = value; }
		}
	}
}
