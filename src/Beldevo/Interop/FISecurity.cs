/*
 * Value structs laid out for native COM calls: Multi_QI pairs a requested interface ID with the
 * returned object and its HRESULT, and NTAuthInfo bundles an identity with the authentication and
 * impersonation levels.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using PSID = System.IntPtr;

namespace Beldevo.Interop
{
	public struct Multi_QI
	{
		/// <summary>
		/// The Guid pointer makes the struct usable only in unsafe code, and the Guid must stay
		/// fixed in memory while the native call runs.
		/// </summary>
		public unsafe Guid* iid;
		[MarshalAs( UnmanagedType.IUnknown )]
		public Object ret;
		/// <summary>[out] 如果成功，则接口的结果；如果不支持该接口，则为 E_NOINTERFACE；如果任何参数为 nullptr，则为 E_INVALIDARG；或者任何 COR_E_SECURITY 错误代码（请参见《.NET 安全性异常 HRESULT》）。</summary>
		public Int32 hr;
	}

	public struct NTAuthInfo
	{
		/// <summary>[in] 强制转换 AUTHIDENTITY 结构，以获得用于身份验证的域名和用户名。</summary>
		public AuthId Identity;
		public RPC_AuthnLevel AuthnLevel;
		/// <summary>标识用户俺模拟的客户端的程度。</summary>
		public RPC_ImpLevel Impersonation;
	}
}
