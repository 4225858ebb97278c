/*
 * Declares two GUID-bound COM interfaces. IPepCrypt applies protection to a COM object passed as
 * IUnknown, keyed by a password, a file or a callback, and a failing HRESULT surfaces as an
 * exception. JustDoD2 receives an IPepCryptCB, which maps a file string to a result string.
 */
using System;
using System.Runtime.InteropServices; 

namespace Beldevo.PDF.Cipher
{
	[GuidAttribute("0962EC46-9CD1-4ECB-A27C-55CDBD79AFE1"),ComImport,InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPepCrypt
	{

		#region 不支持页码保护

		//页面解密保护
		void JustDoD([MarshalAs(UnmanagedType.IUnknown)] object pUnk,System.String bstrPwd);

		//页面加密保护
		void JustDoE([MarshalAs(UnmanagedType.IUnknown)] object pUnk,System.String bstrPwd);

		//文件加密保护
		void JustDoE2([MarshalAs(UnmanagedType.IUnknown)] object pUnk,System.String bstrPwd,System.String bstrFile);

		#endregion

		//带回调的页面解密保护
		void JustDoD2([MarshalAs(UnmanagedType.IUnknown)] object pUnk,IPepCryptCB cb);

	}

	/// <summary>
	/// 回调函数的接口	
	/// </summary>
	[GuidAttribute("3ED8117E-1DCE-48dd-8297-5B315E202320"),ComImport,InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IPepCryptCB
	{
		string CryptCB(string bstrFile);
	}
}
