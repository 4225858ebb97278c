/*
 * Wraps a PDF colour COM object reached through an injected IResInstPDFTools, passing each call on
 * to its COM_PDFColorFace. All members except DefAsyncAbort catch exceptions and return a fixed
 * fallback. A COMException also records DCOMBroken in a locked error field, which LastError reads.
 * InnerResourcePDFTools must be set before any member is used.
 */
using System;

namespace Beldevo.Workflow.Resource.PDFTools
{
	[Serializable]
	public abstract class PDFToolsComWrapper : BaseResInst2
	{
        /// <summary>
        /// Not serialized, so after deserialization it reads 0 until a new error is recorded.
        /// </summary>
        [NonSerialized]
        private uint _error;
        
        private IResInstPDFTools m_resPDFTools;

        public PDFToolsComWrapper()
		{
			
		}

        public Beldevo.PDFColor.IPCAbortAsync DefAsyncAbort()
        {
            return m_resPDFTools.COM_PDFColorFace.DefaultAsyncAbort();
        }
        /// <summary>
        /// Returns 0 whenever the call throws.
        /// </summary>
        public UInt32 Process(ref Beldevo.PDFColor.PDFColorItem item)
        {
            try
            {
                return m_resPDFTools.COM_PDFColorFace.Process(ref item);
            }
            catch (Exception ex)
            {
                CatchException(ex);
                return 0;
            }
        }

        /// <summary>
        /// Falls back to 1 if reading the value throws.
        /// </summary>
        public UInt32 Broken
        {
            get
            {
                try
                {
                    return m_resPDFTools.COM_PDFColorFace.Broken;
                }
                catch (Exception ex)
                {
                    CatchException(ex);
                    return 1;
                }
            }
        }

        /// <summary>
        /// UInt32.MaxValue marks a failed read, here and in SerialNo.
        /// </summary>
        public UInt32 BuildNo
        {
            get
            {
                try
                {
                    return m_resPDFTools.COM_PDFColorFace.BuildNo;
                }
                catch (Exception ex)
                {
                    CatchException(ex);
                    return UInt32.MaxValue;
                }
            }
        }

        public string PCName
        {
            get
            {
                try
                {
                    return m_resPDFTools.COM_PDFColorFace.PCName;
                }
                catch (Exception ex)
                {
                    CatchException(ex);
                    return null;
                }
            }
        }

        public UInt32 SerialNo
        {
            get
            {
                try
                {
                    return m_resPDFTools.COM_PDFColorFace.SerialNo;
                }
                catch (Exception ex)
                {
                    CatchException(ex);
                    return UInt32.MaxValue;
                }
            }
        }

        public Beldevo.PDFColor.PCVersion VersionInfo
        {
            get
            {
                try
                {
                    return m_resPDFTools.COM_PDFColorFace.VersionInfo;
                }
                catch (Exception ex)
                {
                    CatchException(ex);
                    return default(Beldevo.PDFColor.PCVersion);
                }
            }
        }

        protected void CatchException(Exception e)
        {
            // Only a COMException changes the stored code; any other exception is swallowed and
            // leaves the previous code in place.
            if (e is System.Runtime.InteropServices.COMException)
                SetLastError(PDFToolsErrCode.DCOMBroken);
        }

        protected void SetLastError(PDFToolsErrCode code)
        {
            // Uses the same lock as LastError, so a reader sees either the old code or the new
            // one.
            lock (this)
            {
                _error = (uint)code;
            }
        }

        /// <summary>
        /// Returns the stored code as a boxed uint.
        /// </summary>
        public object LastError
        {
            get
            {
                lock (this)
                {
                    return _error;
                }
            }
        }

        public IResInstPDFTools InnerResourcePDFTools
        {
            set
            { m_resPDFTools = value; }
        }
    }
}
