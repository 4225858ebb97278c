/*
 * Numeric storage format codes; the value 2 has no member.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Beldevo.Interop
{
	[Serializable]
	public enum STGFormat : uint
	{
		Storage = 0,
		Native = 1,
		File = 3,
		Any = 4,
		DocFile = 5
	}
}
