/*
 * Compares strings in natural order by delegating to StrCmpLogicalW; Value is a shared instance
 * for callers that need an IComparer<string>.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Beldevo.Text
{
	public sealed class NaturalStringComparer : IComparer<string>
	{
		#region IComparer<string> 成员
		
		public int Compare(string a, string b)
		{
			return Shlwapi.StrCmpLogical.StrCmpLogicalW(a, b);
		}

		/// <summary>
		/// 默认实现的实例
		/// </summary>
		public static readonly IComparer<string> Value = new NaturalStringComparer();

		#endregion

		static class SafeNativeMethods
		{
			/// <summary>
			/// Binds the Windows shlwapi function, which compares digit runs by numeric value, so
			/// "a2" sorts before "a10".
			/// </summary>
			[DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
			public static extern int StrCmpLogicalW(string psz1, string psz2);
		}
	}
}
