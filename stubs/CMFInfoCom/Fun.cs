// Stand-in for the native CMF colour-correction information engine (CMFInfoCom.Interop: FunClass /
// IFun), hosted in a COM host process by 012's GetCMFSpot. It reads no colour tables: a CMF file
// names no spot colour here.
using System;
using System.Runtime.InteropServices;

namespace CMFInfoCom.Interop
{
    public interface IFun
    {
        void Init(string tempPath);

        /// <summary>the spot colours the CMF file names, separated by ','</summary>
        object ColorDecode_GetSpotColor_Name(string cmfFile);
    }

    [ComVisible(true)]
    [Guid("6C0D3A52-3B1D-4C5E-9F0E-2A4B8D1E7C04")]
    public class FunClass : IFun
    {
        public void Init(string tempPath)
        {
        }

        public object ColorDecode_GetSpotColor_Name(string cmfFile)
        {
            return string.Empty;
        }
    }
}
