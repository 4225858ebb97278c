using System;
using System.IO;
using Beldevo.Contexting;
using Beldevo.Interop;
using Beldevo.PDFColor;

namespace Beldevo.Workflow.Resource.PDFTools
{
    /// <summary>
    /// PDF 工具的资源: 在 COM 主机中加载的 PDFColor 引擎(fzpc.dll), 如 015 的 ResPDFColor
    /// </summary>
    [Persist]
    [Serializable]
    public class ResPDFTools : PDFToolsComWrapper, IResInstPDFTools, IResourceImp, IResCOMHost, IResInst
    {
        private string _moduleFile;
        private uint _dongleID = 0x19760728;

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
            get { return "PDFTools"; }
        }

        public IPDFColorFace COM_PDFColorFace
        {
            get { return m_PDFColorFace; }
        }

        public IComHost COM_ComHost
        {
            get { return m_host; }
        }

        public uint DongleID
        {
            get { return _dongleID; }
            [Updating]
            set { _dongleID = value; }
        }

        public string ModuleName
        {
            get { return _moduleFile; }
            [Updating]
            set { _moduleFile = value; }
        }

        public IClrHost CLRHost
        {
            get { return COMActivator.CLRHost(COMHost); }
        }

        public IComHost COMHost
        {
            get { return m_host; }
        }

        public override bool Load()
        {
            if (Available)
                return true;
            lock (this)
            {
                InnerResourcePDFTools = this;
                IComHost host = null;
                try
                {
                    host = COMActivator.CreateExeHost(Host);
                    var face = (IPDFColorFace)COMActivator.HostCOM(host, typeof(IPDFColorFace).FullName, typeof(PDFColorFaceClass));
                    face.TempDir = Path.Combine(face.TempDir, Guid.NewGuid().ToString());
                    face.Load2(ModuleName, DongleID, 0x10);
                    m_host = host;
                    m_PDFColorFace = face;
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
                            CatchException(e);
                        }
                    }
                    SetLastError(PDFToolsErrCode.FailLoad);
                    return false;
                }
                SetLastError(PDFToolsErrCode.NoError);
            }
            return true;
        }

        public override void Unload()
        {
            lock (this)
            {
                if (m_PDFColorFace == null)
                    return;
                try
                {
                    m_PDFColorFace.Unload();
                    m_host.Shutdown();
                }
                catch (Exception e)
                {
                    CatchException(e);
                }
                m_host = null;
                m_PDFColorFace = null;
            }
        }

        public override bool Available
        {
            get
            {
                lock (this)
                    return m_PDFColorFace != null && m_PDFColorFace.Broken == 0;
            }
        }
    }
}
