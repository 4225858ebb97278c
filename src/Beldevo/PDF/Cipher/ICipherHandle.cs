/*
 * Declares a GUID-bound COM interface that looks up a cipher string by PDF path or by name,
 * returning the raw HRESULT instead of throwing.
 */
using System.Runtime.InteropServices;
namespace Beldevo.PDF.Cipher
{
	[GuidAttribute("BF39E31D-B7A9-46FF-81A9-7C7B0677B388"),ComImport,InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICipherHandle
	{
		[PreserveSig] int FetchCipher(string bstrPdfPath, out string pbstrCipher);

		[PreserveSig]int FetchCipher2(string bstrPdfName, out string pbstrCipher);

	}
}
