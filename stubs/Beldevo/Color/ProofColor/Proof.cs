// Stand-in for the ProofColor engine (ProofClass / ITIFFProc), which converts a colour data file into
// the proof printer's 8-bit CMYK plates (<destination>_C.tif, _M, _Y, _K). The colour data formats
// are the native engine's: here the plates are blank, an inch square at the resolution asked; a
// source that is not there answers 2.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Beldevo.RIP.Local;

namespace Beldevo.Color.ProofColor
{
    /// <summary>A colour data file to convert: source, destination and how.</summary>
    public struct ProcessedFileInfo
    {
        public string SrcPath;
        public string DstImg;
        public float fResX;
        public float fResY;
        public int iRotateAngle;
        public int iSmoothMode;
    }

    public interface ITIFFProc
    {
        string TempPath { get; }
        void Load(string module, string tempDir);
        void Unload();
        void IsValid();
        int Process8(ref ProcessedFileInfo item);
    }

    [ComVisible(true)]
    [Guid("A3B4C5D6-7E8F-4091-A2B3-C4D5E6F70819")]
    public class ProofClass : ITIFFProc
    {
        private string _temp = Path.Combine(Path.GetTempPath(), "BeldevoProof");
        private bool _loaded;

        public string TempPath
        {
            get
            {
                Directory.CreateDirectory(_temp);
                return _temp;
            }
        }

        public void Load(string module, string tempDir)
        {
            Directory.CreateDirectory(tempDir);
            _temp = tempDir;
            _loaded = true;
        }

        public void Unload()
        {
            _loaded = false;
        }

        public void IsValid()
        {
            if (!_loaded)
                throw new COMException("ProofColor not loaded", unchecked((int)0x8000FFFF));
        }

        public unsafe int Process8(ref ProcessedFileInfo item)
        {
            if (!File.Exists(item.SrcPath))
                return 2;
            float resX = item.fResX > 0 ? item.fResX : 72, resY = item.fResY > 0 ? item.fResY : resX;
            var info = new DotInfo
            {
                Width = (uint)(((int)resX + 3) & ~3), Height = (uint)resY, ActualWidth = (uint)resX, ActualHeight = (uint)resY,
                ResX = resX, ResY = resY, BitPC = 8,
            };
            string stem = Path.Combine(Path.GetDirectoryName(item.DstImg), Path.GetFileNameWithoutExtension(item.DstImg));
            var row = new byte[info.Width];
            foreach (string plate in new[] { "_C", "_M", "_Y", "_K" })
            {
                var tiff = new TiffSaveClass { PathName = stem + plate + ".tif" };
                if (tiff.Init(ref info) != 0)
                    return 3;
                fixed (byte* p = row)
                {
                    for (int y = 0; y < info.Height; y++)
                        tiff.Write(p, 1);
                }
                tiff.Close();
            }
            return 0;
        }
    }
}
