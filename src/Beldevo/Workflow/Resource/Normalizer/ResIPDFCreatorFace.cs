/*
 * Loads, checks and unloads a normalization resource that keeps its COM objects in a separately
 * hosted process. Load reuses a live instance when Alive says it is healthy; otherwise it unloads
 * and calls InternalLoad. InternalLoad creates the host, the creator face and the embedded-font
 * object, and stores them in fields only after every step succeeds. Unload clears those fields
 * before shutting the objects down. Load, Unload and the Available getter are Synchronized on the
 * instance, so they do not interleave.
 */
using System;
using System.Runtime.InteropServices;
using Beldevo.Workflow.Resource;
using Beldevo.Contexting;
using Beldevo.PDF.Creator;
using Beldevo.PDF;
using Beldevo.Interop;
using System.IO;

namespace Beldevo.Workflow.Resource.Normalizer
{
	/// <summary>
	/// Resource定义你的标准转换服务资源
	/// 通过COM接口IPDFCreatorFace提供标准转换服务
	/// 这个接口本身是资源的实例对象引用
	/// Load是资源实例装搭的过程
	/// Unload是资源实例卸载的过程
	/// </summary>
	[Serializable()]
	[PersistAttribute]
	public class ResNorm : NormComWrapper,IResInstNorm
	{
		string	_ResType;

		/// <summary>
		/// The COM references are NonSerialized, so a deserialized instance starts with them null.
		/// Alive then returns false and the next Load rebuilds them.
		/// </summary>
		[NonSerialized]
		IPDFCreatorFace	m_NormFace;
		[NonSerialized]
		Interop.IComHost	m_host;
		[NonSerialized]
		IEmbedFont	m_EmbedFont;

		#region 标准的资源存储代码，不容许更改
		protected override IResource CreateImp()
		{
			return new ResHoldImp( this );
		}
		
		public override string ResType
		{
			get{ return _ResType;}
		}

		[Beldevo.UpdatingAttribute]
		public void SetResType( string type )
		{
			_ResType = type;
		}
		#endregion
		
		#region 实现IResInst
		/// <summary>
		/// 启动并初始化资源实例
		/// 在开始使用资源实例(COM)你必须执行此过程
		/// 针对自动化，一系列烦琐的DLL加载工作我们需要执行
		/// 涉及到COM加载就无法回避安全配置问题
		/// 涉及到的安全明细，需要参考Windows DCOM
		/// 或参考Interop.dll的帮助
		/// 我们不再定义由Load而引发的各种异常
		/// 必要时开发人员应确定资源是否加载成功来避免错误访问
		/// 一出现访问异常，就可能需要重新加载资源实例
		/// </summary>
		/// <returns>启动成功返回true否则返回false</returns>
		protected bool InternalLoad()
		{
			// Points the NormComWrapper forwarding at this instance, so its Process and Cancel
			// reach the m_NormFace created below.
			InnerResourceNorm = this;
			Beldevo.Interop.IComHost			host = null;
			Beldevo.PDF.Creator.IPDFCreatorFace	nrm = null;
			Beldevo.PDF.IEmbedFont emf = null;
			try
			{
				// The host is created from the base's Host. The face and the font object are both
				// created inside that host.
				host = Interop.COMActivator.CreateExeHost( Host );
				nrm = (Beldevo.PDF.Creator.IPDFCreatorFace)Interop.COMActivator.HostCOM( 
					host,
					typeof(Beldevo.PDF.Creator.IPDFCreatorFace).FullName,
					typeof(Beldevo.PDF.Creator.PDFCreatorFaceClass)
					);
				emf = (Beldevo.PDF.IEmbedFont)Interop.COMActivator.HostCOM( 
					host,
					typeof(Beldevo.PDF.IEmbedFont).FullName,
					typeof(Beldevo.PDF.EmbedFontClass)
					);
				//尝试加载
				uint ret = nrm.Load();
				// A nonzero Load result counts as failure; everything created so far is released
				// and the fields stay unchanged.
				if( ret != 0 )
				{
					ReleaseLoaded( host, nrm, emf );
					return false;
				}
				//加载字库
				emf.LoadFontDll(0);
			}
			catch( Exception  )
			{
				// Any exception during creation or font loading releases whatever objects were
				// created and returns false without rethrowing.
				ReleaseLoaded( host, nrm, emf );
				return false;
			}
			// The fields are assigned only after all steps succeed, so a failed load never leaves
			// a partly loaded instance visible.
			m_host = host;
			m_NormFace = nrm;
			m_EmbedFont = emf;

            
			//初始化字体路径
			this._fontPath = Path.Combine( nrm.InstallPath, @"..\Font" );
			return true;
		}

		/// <summary>
		/// A host that fails to shut down is ignored so that the COM releases still run. Each
		/// object is released only when it is non-null and a COM object.
		/// </summary>
		private static void ReleaseLoaded( Beldevo.Interop.IComHost host, Beldevo.PDF.Creator.IPDFCreatorFace nrm, Beldevo.PDF.IEmbedFont emf )
		{
			try
			{
				if( host != null )
					host.Shutdown();
			}
			catch( Exception )
			{
			}
			if( nrm != null && Marshal.IsComObject(nrm) ) Marshal.ReleaseComObject(nrm);
			if( emf != null && Marshal.IsComObject(emf) ) Marshal.ReleaseComObject(emf);
		}


        [Beldevo.Updating()]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override bool Load()
        {
            // A healthy instance is kept as is. Otherwise any stale objects are unloaded first, so
            // a reload starts from null fields.
            if (Alive() )
                return true;
            Unload();
            return InternalLoad();
        }

		/// <summary>
		/// 卸载资源实例
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public override void Unload()
		{
			Beldevo.Interop.IComHost			host = COM_ComHost;
            PDF.IEmbedFont emf = COM_EmbedFont;
			Beldevo.PDF.Creator.IPDFCreatorFace	nrm = COM_NormFace;
			//释放的时候才进行COM服务器的释放
			if( nrm == null )
				return;
			// The fields are cleared before the shutdown calls, so concurrent readers of
			// COM_NormFace see null rather than objects being torn down.
			m_host = null;
			m_NormFace = null;
			m_EmbedFont = null;
			// The shutdown is bracketed between COMHost.TimedKill and COMHost.TimedNow on the same
			// host; TimedNow sits in finally, so it runs even if the shutdown block fails.
			Beldevo.Interop.COMHost.TimedKill( host, 7013 );
			try
			{
				try
				{
					// The calls run in order inside one swallowed try, so an exception from
					// nrm.Unload skips UnloadFontDll and Shutdown.
					nrm.Unload();
					emf.UnloadFontDll();
					host.Shutdown();
				}
				catch( Exception )
				{
				}
			}
			finally
			{
				Beldevo.Interop.COMHost.TimedNow( host );
                if (Marshal.IsComObject(nrm)) Marshal.ReleaseComObject(nrm);
                if (Marshal.IsComObject(emf)) Marshal.ReleaseComObject(emf);
			}
		}

		protected bool Alive()
		{
			if( COM_NormFace == null )
				return false;
			try
			{
				// A Broken value of 0 means alive. A COMException while reading it unloads the
				// instance and reports not alive.
				return COM_NormFace.Broken == 0u;
			}
			catch( System.Runtime.InteropServices.COMException )
			{
				Unload();
				return false;
			}
		}

        public override bool Available
		{
            // The getter shares the instance lock with Load and Unload, so a health check never
            // overlaps a reload.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			get
			{
				return Alive();
			}
		}

        string _fontPath = String.Empty;

         /// <summary>
        /// 字体主目录
        /// </summary>
        public string FontPath
        {
            get
            {
                return _fontPath;
            }
        }

         /// <summary>
        /// 本地字体主目录
        /// </summary>
        public string TrueTypePath
        {
            get
            {
                // Always returns an empty string, whatever has been loaded.
                return String.Empty;
            }
        }

		#endregion

		#region 实现IResInstNorm

		public IPDFCreatorFace COM_NormFace
		{
			get{ return this.m_NormFace; } 
		}

		public Interop.IComHost COM_ComHost {
			get{ return this.m_host;}
		}

		public IPDFCreatorFont COM_NormFont
		{
			// Casts the same face object to IPDFCreatorFont. Before loading, or after unloading,
			// this yields null.
			get{ return (IPDFCreatorFont)this.m_NormFace; }
		}
		
		public IEmbedFont COM_EmbedFont
		{
			get{ return this.m_EmbedFont; }
		}

		#endregion
	}
}
