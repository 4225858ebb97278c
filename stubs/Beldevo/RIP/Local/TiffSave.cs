// Stand-in for the RIP's dot-file image utilities (Beldevo.RIP.Local COM interop): TiffSaveClass
// (TiffSave, ITiffSave) writes the rows of a pane as a TIFF with BitMiracle.LibTiff.NET; ImageUtilsClass
// chains row filters before a pane sink (mirror, negative, 1-bit to gray, scaling, 32-bit to 8-bit)
// and creates TIFF sinks; FMPUtilsClass (PackParam) writes a pane as a dot file at the path before
// '|' and reads it back (LoadFile, EMPHandler's IFMPUtils); ImageAccessClass reads a TIFF back
// (IImageAccess, IImageAccess2). Panes are ink: 0 none.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace Beldevo.RIP.Local
{
    /// <summary>TIFF compression (the TIFF compression tag's values).</summary>
    public enum CompressMode
    {
        None = 1,
        /// <summary>the 1-bit mode of 007 (value not shown: no compression, as None)</summary>
        CompressMode_1 = 1,
        CompressMode_CCITT_G3 = 3,
        LZW = 5,
        /// <summary>009's name of LZW</summary>
        CompressLZW = 5,
        /// <summary>027's name of None</summary>
        UnCompressed = 1,
        /// <summary>033's names of the Deflate (zlib) compression</summary>
        Compress_ZLIB = 8,
        Compress_ZIP = 8,
    }

    public interface ITiffSave
    {
        int BigEndian { get; set; }
        CompressMode Compress { get; set; }
        string PathName { get; set; }
    }

    public interface TiffSave : ITiffSave
    {
    }

    [ComVisible(true)]
    [Guid("B4C1A2D3-6E5F-4A7B-8C9D-0E1F2A3B4C51")]
    public class TiffSaveClass : TiffSave, IRipDotSave
    {
        private Tiff _tiff;
        private DotInfo _info;
        private int _row;

        public int BigEndian { get; set; }

        public CompressMode Compress { get; set; } = CompressMode.None;

        public string PathName { get; set; }

        public int Init(ref DotInfo info)
        {
            _info = info;
            _row = 0;
            _tiff = Tiff.Open(PathName, BigEndian != 0 ? "wb" : "wl");
            if (_tiff == null)
                return -1;
            _tiff.SetField(TiffTag.IMAGEWIDTH, (int)info.Width);
            _tiff.SetField(TiffTag.IMAGELENGTH, (int)info.Height);
            _tiff.SetField(TiffTag.BITSPERSAMPLE, (int)info.BitPC);
            _tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
            _tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
            _tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            _tiff.SetField(TiffTag.ROWSPERSTRIP, (int)info.Height);
            _tiff.SetField(TiffTag.XRESOLUTION, info.ResX);
            _tiff.SetField(TiffTag.YRESOLUTION, info.ResY);
            _tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            if (info.ColorName != null)
                _tiff.SetField(TiffTag.PAGENAME, info.ColorName);
            // CCITT codings are for 1-bit panes only; other panes stay uncompressed
            var mode = (Compression)(int)Compress;
            if (info.BitPC != 1 && mode == Compression.CCITTFAX3)
                mode = Compression.NONE;
            _tiff.SetField(TiffTag.COMPRESSION, mode);
            return 0;
        }

        public unsafe int Write(byte* buf, uint cLine)
        {
            int pitch = (int)(_info.Width * _info.BitPC / 8);
            var row = new byte[pitch];
            for (uint i = 0; i < cLine; i++, _row++)
            {
                Marshal.Copy((IntPtr)(buf + i * pitch), row, 0, pitch);
                if (!_tiff.WriteScanline(row, _row))
                    return -1;
            }
            return 0;
        }

        public int Close()
        {
            if (_tiff != null)
                _tiff.Dispose();
            _tiff = null;
            return 0;
        }
    }

    /// <summary>The dot-file packing of a pane: path (a key after '|'), mirror, negative, format, spot.</summary>
    public struct PackParam
    {
        public string pathName;
        public byte bMirror;
        public byte bNegate;
        public byte reserve;
        public byte bSpot;
        public float[] spotVal;
    }

    public interface IFMPUtils
    {
        object SaveFile(ref PackParam param);
    }

    /// <summary>The FMP/EMP dot-file packer: here the pane is written as an LZW TIFF at the path, and read back.</summary>
    [ComVisible(true)]
    [Guid("BE0A5F47-5411-46E4-872A-10FEFAF0790A")]
    public class FMPUtilsClass : IFMPUtils, Beldevo.Brabetra.Services.DotHandler.EMPHandler.IFMPUtils
    {
        /// <summary>The image access (IImageAccess2) of a dot file SaveFile wrote.</summary>
        public object LoadFile(string pathName)
        {
            var image = new ImageAccessClass();
            image.LoadTiff(pathName);
            return image;
        }

        public object SaveFile(ref PackParam param)
        {
            string path = param.pathName.Split('|')[0];
            object save = new TiffSaveClass { PathName = path, Compress = CompressMode.LZW };
            var utils = new ImageUtilsClass();
            if (param.bMirror != 0)
                save = utils.ImageMirror(save);
            if (param.bNegate != 0)
                save = utils.ImageNagative(save);
            return save;
        }
    }
}
