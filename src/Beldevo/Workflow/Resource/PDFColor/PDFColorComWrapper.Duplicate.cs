/*
 * Wraps the COM colour interface of an inner PDF colour resource so that callers get status codes
 * instead of exceptions. Every COM-backed member goes through m_respdfcolor, which must be set
 * first through InnerResourcePDFColor. Except for DefAsyncAbort, a failing call passes its
 * exception to CatchException and returns a sentinel. That is UInt32.MaxValue for Process, BuildNo
 * and SerialNo, 1 for Broken, null for PCName and an empty PCVersion for VersionInfo.
 */
using System;
using Beldevo.PDFColor;

namespace Beldevo.Workflow.Resource.PDFColor
{
    [Serializable]
    public abstract class PDFColorComWrapper : BaseResInst2 
    {
        /// <summary>
        /// Not serialized, so it reads as 0 on a deserialized copy.
        /// </summary>
        [NonSerialized]
        private uint _error;

        public PDFColorComWrapper()
        {
        }

        public IPCAbortAsync DefAsyncAbort()
        {
            // Unlike the other members, this call is not guarded, so a null inner resource or a
            // COM error reaches the caller.
            return m_respdfcolor.COM_PDFColorFace.DefaultAsyncAbort();
        }

        public uint Process(ref PDFColorItem item)
        {
            try
            {
                // The item is passed by ref so the engine's changes to it reach the caller.
                return m_respdfcolor.COM_PDFColorFace.Process(ref item);
            }
            catch (Exception e)
            {
                CatchException(e);
                // UInt32.MaxValue is nonzero, so callers that treat any nonzero result as failure
                // handle it; cast to int it becomes -1.
                return UInt32.MaxValue;
            }
        }

        //IPdfcmodSwitch-------------------------------
        public uint Broken
        {
            get
            {
                try
                {
                    return m_respdfcolor.COM_PDFColorFace.Broken;
                }
                catch (Exception e)
                {
                    CatchException(e);
                    // On failure the wrapper reports itself as broken with 1.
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
                    return m_respdfcolor.COM_PDFColorFace.BuildNo;
                }
                catch (Exception e)
                {
                    CatchException(e);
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
                    return m_respdfcolor.COM_PDFColorFace.PCName;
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
                    return m_respdfcolor.COM_PDFColorFace.SerialNo;
                }
                catch (Exception e)
                {
                    CatchException(e);
                    return UInt32.MaxValue;
                }
            }
        }
        public PCVersion VersionInfo
        {
            get
            {
                try
                {
                    return m_respdfcolor.COM_PDFColorFace.VersionInfo;
                }
                catch (Exception e)
                {
                    CatchException(e);
                    return new PCVersion();
                }
            }
        }
        //-----------------------------------------------------------------------
        //IPdfcmodSwitch--------------------------------
        protected void CatchException(Exception e)
        {
        }

        public Object LastError
        {
            get
            {
                // Read under a lock on this instance, and the uint is boxed into an object.
                lock (this)
                {
                    return _error;
                }
            }
        }
        public IResInstPDFColor InnerResourcePDFColor
        {
            // Write-only, and it must be set before any other member is used. Otherwise the calls
            // hit a null reference, which is caught as a failure everywhere except DefAsyncAbort.
            set { m_respdfcolor = value; }
        }

        private IResInstPDFColor m_respdfcolor;
    }
}
