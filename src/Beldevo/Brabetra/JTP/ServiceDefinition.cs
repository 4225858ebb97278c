/*
 * Defines the IClip contract and the request and status types it uses for cropping PDF pages and
 * images.
 */
using System.Collections.Generic;
using Beldevo.Interop;

namespace Beldevo.Brabetra.JTP
{
    public class PageClipInfo
    {
        public int PageNo;
        public float[] ClipMarginBox;//裁剪框比例化(0~1)：左下右上
    }
    public class PDFClipParams
    {
        public string SrcPDFFile;
        public string DesPDFFile;
        public PageClipInfo[] PagesInfo;
    }

    public class JpgClipParams
    {
        public string SrcJpgFile;
        public string DesJpgFile;
        /// <summary>
        /// ClipJpg reads index 1 as top and index 3 as bottom, and floors each value to whole
        /// pixels.
        /// </summary>
        public float[] MarginBox;//裁剪框坐标（顺序：左下右上）
    }
    /// <summary>
    /// ClipPDF returns Clip_Success, No_Permission or Clip_PDF_Failed; ClipJpg returns only
    /// Clip_Success or Clip_Thumbnail_Failed.
    /// </summary>
    public enum ClipStatus : uint
    {
        Clip_Success = 0,
        No_Permission = 3,
        Clip_PDF_Failed = 5,
        Clip_Thumbnail_Failed = 7
    }
    
    public interface IClip
    {
        ClipStatus ClipPDF(IComHost host, PDFClipParams param);

        ClipStatus ClipJpg(IEnumerable<JpgClipParams> param);
    }
}
