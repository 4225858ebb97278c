/*
 * Draws the source-file information string through CStringMark, but only when that mark is enabled
 * in CParseMarkInfo.
 */
using System.Drawing.Drawing2D;


namespace Beldevo.PDFMark
{
    public class CSrcFileInfoMark : CStringMark
    {
        bool m_bIncludeSrcFileInfo;
        string m_strSrcFileInfo;
        public CSrcFileInfoMark(CParseMarkInfo markinfo)
            : base(markinfo.FontSize)
        {
            m_bIncludeSrcFileInfo = markinfo.EnableSrcFileInfo;
            m_strSrcFileInfo = markinfo.SrcFileInfo;
        }
        public override void Draw(float[] bbox)
        {
            if (m_bIncludeSrcFileInfo)
            {
                // The text is set before base.Draw, which reads it.
                SetString(m_strSrcFileInfo);
                base.Draw(bbox);
            }
        }
    }
}
