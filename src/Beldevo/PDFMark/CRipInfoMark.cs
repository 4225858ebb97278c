/*
 * Draws a line of RIP settings text: a resolution prefix from the first entry, then, for each
 * separation, its fields 3 and 4 joined by a colon and drawn in that separation's ink. On a gray
 * device every entry is treated as a spot ink. On a CMYK device the first four entries use the
 * process colours from GlobalData.CMYKValue and the rest are spots.
 */
using System.Linq;
using System.Drawing.Drawing2D;

using System.Drawing;

namespace Beldevo.PDFMark
{
    public class CRipInfoMark : CBaseMark
    {
        string SepRipinfo;
        public CRipInfoMark(CParseMarkInfo markinfo)
            : base(markinfo.FontSize, markinfo.DeviceColorMode)
        {
            SepRipinfo = markinfo.RipInfo;
        }
        public override void Draw(float[] bbox)
        {
            string[] arrayInfo = GlobalFunction.UnFormatMarkComponent(SepRipinfo);
            // Fields 0 to 2 of the first entry are joined by spaces; that entry needs at least
            // three fields or Join throws.
            string dpi = string.Join(" ", GlobalFunction.SplitOneComponent(arrayInfo[0]), 0, 3);
            m_pDrawer.SetBrushColor(1);
            RectangleF rec = new RectangleF(m_fXPos, m_fYPos, dpi.Length * m_nFontSize, m_nFontSize);
            m_pDrawer.DrawTxt(rec, m_nFontSize, dpi);
            // The text advance assumes each character is half the font size wide; for example, a
            // 10-character prefix at size 8 moves x to 40.
            float x = 0.5f * dpi.Length * m_nFontSize;
            if (m_DeviceMode == GlobalData.DEVICECOLORMODE.DeviceColorMode_Gray)
            {
                foreach (string info in arrayInfo)
                {
                    string[] splitinfo = GlobalFunction.SplitOneComponent(info);
                    m_pDrawer.SetBrushSpot(splitinfo[3]);
                    // Field 3 is both the ink name and the first part of the label, so every entry
                    // needs at least five fields.
                    string subInfo = string.Join(":", splitinfo, 3, 2);

                    rec = new RectangleF(m_fXPos + x, m_fYPos, subInfo.Length * m_nFontSize*2, m_nFontSize);
                    m_pDrawer.DrawTxt(rec, m_nFontSize, subInfo);
                    x += 0.5f * subInfo.Length * m_nFontSize;
                }
            }
            else if (m_DeviceMode == GlobalData.DEVICECOLORMODE.DeviceColorMode_CMYK)
            {
                // Assumes at least four entries; with fewer, arrayInfo[i] throws.
                for (int i = 0; i < 4; i++)
                {
                    m_pDrawer.SetBrushCMYK(GlobalData.CMYKValue[i, 0], GlobalData.CMYKValue[i, 1], GlobalData.CMYKValue[i, 2], GlobalData.CMYKValue[i, 3]);
                    string subInfo = string.Join(":", GlobalFunction.SplitOneComponent(arrayInfo[i]),3,2);
                    rec = new RectangleF(m_fXPos + x, m_fYPos, subInfo.Length * m_nFontSize*2, m_nFontSize);
                    m_pDrawer.DrawTxt(rec, m_nFontSize, subInfo);
                    x += 0.5f * subInfo.Length * m_nFontSize;
                }
                for (int i = 4; i < arrayInfo.Length; i++)
                {
                    string[] splitinfo = GlobalFunction.SplitOneComponent(arrayInfo[i]);
                    m_pDrawer.SetBrushSpot(splitinfo[3]);
                    string subInfo = string.Join(":", splitinfo, 3, 2);
                    rec = new RectangleF(m_fXPos + x, m_fYPos, subInfo.Length * m_nFontSize*2, m_nFontSize);
                    m_pDrawer.DrawTxt(rec, m_nFontSize, subInfo);
                    x += 0.5f * subInfo.Length * m_nFontSize;
                }
            }
            m_pDrawer.RestoreTransForm();

        }
    }
}
