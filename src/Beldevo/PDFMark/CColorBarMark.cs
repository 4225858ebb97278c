/*
 * Draws a horizontal strip of eleven outlined square patches whose gray value steps down from 1.0
 * to 0. Each patch is m_ColorbarBox wide, and the strip starts 14 units left of the stored mark
 * position.
 */
using System.Drawing.Drawing2D;


using System.Drawing;

namespace Beldevo.PDFMark
{
    public class CColorBarMark : CBaseMark
    {
        #region 成员变量
        float m_ColorbarBox;
        bool m_bIncludeColorbar;
        #endregion
        public CColorBarMark(CParseMarkInfo markinfo)
        {
            m_ColorbarBox = markinfo.ColorbarBox;
            m_bIncludeColorbar = markinfo.EnableColorbar;
        }
        public override void Draw(float[] bbox)
        {
            if (!m_bIncludeColorbar)
                return;
            float x = m_fXPos;
            float y = m_fYPos;
            float currentColor = 1.0f;
            for (int i = 0; i < 11; i++)
            {
                PointF lt = new PointF(x - 14, y);
                m_pDrawer.SetBrushColor(currentColor);
                m_pDrawer.SetPenColor(1);
                m_pDrawer.FillRc(lt, m_ColorbarBox, m_ColorbarBox);
                m_pDrawer.DrawRc(lt, m_ColorbarBox, m_ColorbarBox);
                currentColor -= 0.1f;
                // Pinning the last step to exactly 0 keeps the eleventh patch from carrying the
                // rounding error of ten float subtractions of 0.1.
                if (i == 9)
                    currentColor = 0;
                x += m_ColorbarBox;
            }
            m_pDrawer.RestoreTransForm();
        }
    }
}
