/*
 * Abstract resource base that forwards calls to the PDFColor component reached through an injected
 * IResInstPDFColor, turning failures into fallback return values. InnerResourcePDFColor must be
 * set before any other member is used. Caught exceptions go through CatchException, which records
 * DCOMBroken as the last error only for a COMException; other exceptions are swallowed and leave
 * the error unchanged.
 */
using System;

using Beldevo.PDFColor;

namespace Beldevo.Workflow.Resource.PDFColor
{
	[Serializable]
	public abstract class PDFColorComWrapper : BaseResInst2
	{
		[NonSerialized]
		private UInt32 _error; //Accessor: LastError
		private IResInstPDFColor m_respdfcolor;

		public PDFColorComWrapper() 
		{
		}

		/// <summary>
		/// Unlike the other members, this call catches no exceptions.
		/// </summary>
		public IPCAbortAsync DefAsyncAbort()
		{
			return m_respdfcolor.COM_PDFColorFace.DefaultAsyncAbort();
		}

		public UInt32 Process(ref PDFColorItem item)
		{
			try {
				return m_respdfcolor.COM_PDFColorFace.Process(ref item);
			} catch (Exception e) {
				CatchException(e);
				return 0;
			}
		}

		public UInt32 Broken
		{
			get 
			{
				try {
					return m_respdfcolor.COM_PDFColorFace.Broken;
				} catch (Exception e) {
					CatchException(e);
					// Failure returns 1 here, while Process returns 0 and BuildNo and SerialNo
					// return UInt32.MaxValue.
					return 1;
				}
			}
		}

		public UInt32 BuildNo
		{
			get 
			{
				try {
					return m_respdfcolor.COM_PDFColorFace.BuildNo;
				} catch (Exception e) {
					CatchException(e);
					return UInt32.MaxValue;
				}
			}
		}

		public string PCName
		{
			get 
			{
				try {
					return m_respdfcolor.COM_PDFColorFace.PCName;
				} catch (Exception e) {
					CatchException(e);
					return null;
				}
			}
		}

		public UInt32 SerialNo
		{
			get 
			{
				try {
					return m_respdfcolor.COM_PDFColorFace.SerialNo;
				} catch (Exception e) {
					CatchException(e);
					return UInt32.MaxValue;
				}
			}
		}

		public PCVersion VersionInfo
		{
			get 
			{
				try {
					return m_respdfcolor.COM_PDFColorFace.VersionInfo;
				} catch (Exception e) {
					CatchException(e);
					return default(PCVersion);
				}
			}
		}

		protected void CatchException(Exception e)
		{
			if (e is System.Runtime.InteropServices.COMException) {
				SetLastError(PDFColorErrCode.DCOMBroken);
			}
		}

		protected void SetLastError(PDFColorErrCode code)
		{
			// Writes and reads of _error both lock this instance, so LastError returns the latest
			// code as a boxed UInt32.
			lock (this) {
				_error = (UInt32)code;
			}
		}

		public object LastError
		{
			get {
				lock (this) {
					return _error;
				}
			}
		}

		public IResInstPDFColor InnerResourcePDFColor
		{
			set { m_respdfcolor = value; }
		}
	}
}
