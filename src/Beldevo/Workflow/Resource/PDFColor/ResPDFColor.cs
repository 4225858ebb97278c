/*
 * Resource wrapper that starts the PDF color engine as a hosted COM object on a given machine and
 * tracks whether it is still usable. Load creates the host, gives the engine its own temp
 * subdirectory and loads the module under a lock. Unload and the Available check share that lock
 * and the two COM references. Available also tears the instance down when the COM object has gone
 * away, so a later Load can start it again.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Beldevo.Collections;
using Beldevo.Contexting;
using Beldevo.Interop;
using Beldevo.PDFColor;

namespace Beldevo.Workflow.Resource.PDFColor
{
	[Persist]
	[Serializable]
	public class ResPDFColor : PDFColorComWrapper, IResInstPDFColor, PDFInk.IResInstPDFInk, IResourceImp, IResCOMHost, IResInst
	{
		private string _moduleFile;

		/// <summary>
		/// The COM references are not serialized and are null after deserialization, so Available
		/// reports false until Load runs.
		/// </summary>
		[NonSerialized]
		private IPDFColorFace m_PDFColorFace;

		[NonSerialized]
		private IComHost m_host;

		protected override IResource CreateImp()
		{
			return new ResHoldImp(this);
		}
		public override string ResType
		{
			get { return "PDFColor"; }
		}

        public IPDFColorFace COM_PDFColorFace { get { return m_PDFColorFace; } }

		public IComHost COM_ComHost { get { return m_host; } }

        /// <summary>
        /// Used as the default unless a caller assigns DongleID; it is passed to Load2 along with
        /// CmmModuleType.
        /// </summary>
        private uint _dongleID = 0x19760728;
		public uint DongleID { get { return _dongleID; } [Updating]set { _dongleID = value; } }

		private uint _CmmModuleType = 0x10;
		public uint CmmModuleType { get { return _CmmModuleType; } [Updating]set { _CmmModuleType = value; } }

		public string ModuleName { get { return _moduleFile; } [Updating]set { _moduleFile = value; } }
		
		public IClrHost CLRHost
		{
			get
			{
				return COMActivator.CLRHost(COMHost);
			}
		}

		public IComHost COMHost { get { return this.COM_ComHost; } }

		/// <summary>
		/// Returns at once when the engine is already usable. Otherwise the fields are set only
		/// after every step succeeds. Any exception shuts down and releases the partly created
		/// host, records FailLoad and returns false.
		/// </summary>
		public override bool Load()
		{
			if (Available)
				return true;

			lock (this)
			{
				InnerResourcePDFColor = this;

				IComHost host = null;
				IPDFColorFace face;

				try
				{
					host = COMActivator.CreateExeHost(Host);

					face = (IPDFColorFace)COMActivator.HostCOM(
						host,
						typeof(IPDFColorFace).FullName,
						typeof(PDFColorFaceClass));

                    //IOC上测试能正常运行，但到CLASSIC上，就出问题了，具体体现：
                    //连续运行5个PDF任务时，从任务2开始即反复尝试打开以下两个文件: "fTempLicDeskING"和"fTempUnFcaTmpIng"
                    //（以未通过授权认证(PDF-Color)为理由）禁止其抽网点功能。
                    //以上两个文件只出现于服务器主机，不在各提供机主机上，怀疑flexlm有BUG(其对外部调用进程某个假设)
                    //目前的解决方法是每个节点/实例在作业内部都有自己的"Temp"目录，从而不会在互斥的目录内创建相同名称的文件。
                    SetTempDir(face);

					// Runs after SetTempDir, so the engine already uses its private temp directory
					// while it loads.
					face.Load2(
						ModuleName,
						DongleID,
						CmmModuleType
					);
				}
				catch (Exception)
				{
					if (host != null)
					{
						try
						{
							host.Shutdown();
						}
						catch (Exception e)
						{
							this.CatchException(e);
						}
						finally
						{
							Marshal.ReleaseComObject(host);
						}
					}
					this.SetLastError(PDFColorErrCode.FailLoad);
					return false;
				}

				this.m_host = host;
				this.m_PDFColorFace = face;				

				SetLastError(PDFColorErrCode.NoError);
			}

			return true;
		}

        /// <summary>
        ///功能：解决与flexlm的一个bug。
        ///问题：flexlm未处理多个进程/实例共用“临时目录”的问题。（从而导致进程之间相互不可见的真实文件被错误打开，错误发生在"禁止抽网点"的检查上。）
        ///解决方案：为每个实例在"临时目录"内搞一个子目录，从而与其它实例不可见。
        /// 
        /// 详细说明：
        ///flexlm有全局对象：“A”，进程可将“临时目录”设置进“A”，并在临时目录中创建文件。
        ///问题在于：进程1如果将临时目录设置为“x”，然后它创建文件：“file1”，
        ///然后，进程2，因为与进程1在同一台机器上，所以它得到的还是“A”，
        ///然后，它将临时目录设置为了"x" ， 然后如果它创建相同名称 :"file1" 的文档，就会失败。
        ///
        ///如果两个进程在同一台机器上，我们认为他们共用一个“A”，会导致上述问题。
        ///
        ///因为一台设备上同一时间实际上还存在多个flexlm内核（每个PDF任务开始时，都从接到的文件的路径中获取服务器的地址，从而导致不同任务之间的服务器不一样，可出现在同一时间运行不同服务器上的内核），因此不能用“静态标记”来较为容易的解决这个问题，
        ///
        ///对于以上的问题，这个函数的做法是将“临时目录”设置为x的子目录。这样不同进程共享的还是“A"，但只是一个进程内部的"flexlm1"，因此问题解除。
        ///
        ///</summary>
        /// <param name="face"></param>
        private void SetTempDir(IPDFColorFace face)
        {
            //用GUID是为了在本机多个实例（因为是进程0）存在的情况下，互相不可见。 
            Guid g = Guid.NewGuid();
            // Each call nests a new GUID-named folder under the engine's current temp path, giving
            // each loaded instance a distinct directory.
            face.TempDir=Path.Combine(face.TempDir, g.ToString());
        }


		/// <summary>
		/// Does nothing when no engine is loaded. Otherwise the fields are cleared before the
		/// engine calls, so Available reports false even if Unload or Shutdown throws. Those errors
		/// go to CatchException, and the host is released in any case.
		/// </summary>
		public override void Unload()
		{
			lock (this)
			{
				IComHost host = this.COM_ComHost;

				IPDFColorFace face = this.COM_PDFColorFace;
				if (face == null)
					return;

				try
				{
					this.m_host = null;
					this.m_PDFColorFace = null;

					face.Unload();
					host.Shutdown();
				}
				catch(Exception e)
				{
					this.CatchException(e);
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
				//如果实例失效（内核关闭，可通过"lo.exe"关闭），则"IComHost.Broken"（感知COM是否重启），并未发生改变，
				//但这种情况下，接着调用pface.Enable，因为接口已被释放，则会发生exception，
				//捕获此异常，让其得知该实例已经失效。
				try
				{
					lock (this)
					{
						if (COM_PDFColorFace == null)
							return false;

						// A Broken value of zero means the engine is usable; any other value makes
						// the resource unavailable.
						return 0 == COM_PDFColorFace.Broken;
					}
				}
				catch (COMException)
				{
					//引发这个异常（接口被释放，obj disonneted from ...）之后的三个属性状态：
					//这个异常可能在这三个属性的getter方法中引发：
					//1, State = 1 Open
					//2, Available = false;
					//3, Broken = false
					this.Unload();
					// A COMException means the COM object is gone, so the instance is unloaded
					// first. The next Load then finds it unavailable and starts a fresh host.
					return false;
				}
			}
		}
	}
}
