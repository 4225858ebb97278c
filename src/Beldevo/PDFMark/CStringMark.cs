/*
 * Holds one text string and draws it at the mark position in brush colour 1, in a box the font
 * size times the character count wide. SetString must be called before Draw, which reads the
 * string's length.
 */
using System.Drawing.Drawing2D;

using System.Drawing;

namespace Beldevo.PDFMark
{
    public class CStringMark : CBaseMark
    {
        string m_strTotal;
        public CStringMark(int fontsize):base(fontsize) 
        {
            
        }
        public void SetString(string str)
        {
            m_strTotal = str;
        }
        public override void Draw(float[] bbox)
        {
            m_pDrawer.SetBrushColor(1);
            RectangleF recStr = new RectangleF( m_fXPos, m_fYPos, m_nFontSize * m_strTotal.Length, m_nFontSize);
            m_pDrawer.DrawTxt(recStr, m_nFontSize, m_strTotal);
            m_pDrawer.RestoreTransForm();
        }
    }
}
