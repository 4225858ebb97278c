/*
 * Draws a colour-legend text mark: the four process-colour letters, each in its own CMYK ink, then
 * the spot ink names; on a gray device it draws the word GRAY followed by the spot names. The
 * constructor decides from CParseMarkInfo whether the mark is drawn, and builds the spot-name list
 * only in that case. Draw relies on that pairing, because it returns before touching SpotTable
 * whenever the mark is off. A non-empty Seps string forces the CMYK layout whatever the device
 * colour mode.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

using System.Drawing;

namespace Beldevo.PDFMark
{
    public class CCMYKCharMark : CBaseMark
    {
        bool m_bIncludeCMYKChar;
        /// <summary>
        /// Spot ink names in drawing order, separations first and then components; names are not
        /// deduplicated, so one listed in both sources is drawn twice. Null when the mark is
        /// disabled.
        /// </summary>
        List<string> SpotTable;
        bool m_bSep;
        public CCMYKCharMark(CParseMarkInfo markinfo)
            : base(markinfo.FontSize, markinfo.DeviceColorMode)
        {
            // Assignment inside the condition stores the flag and tests it in one step.
            if (m_bIncludeCMYKChar = markinfo.EnableCMYKChar)
                SetSpotTable(markinfo);
            m_bSep = !string.IsNullOrEmpty(markinfo.Seps);
        }
        void SetSpotTable(CParseMarkInfo markinfo)
        {
            SpotTable = new List<string>();
            if (!string.IsNullOrEmpty(markinfo.Seps))
            {
                
                string[] seps = GlobalFunction.UnFormatMarkComponent(markinfo.Seps);
                foreach (string sep in seps)
                {
                    // Process separations are left out because the CMYK branch of Draw already
                    // prints those four letters.
                    if (!GlobalFunction.IsCMYKSep(sep))
                        SpotTable.Add(sep);
                }
            }
            if (!string.IsNullOrEmpty(markinfo.ComSpot))
            {
                string[] comspots = GlobalFunction.UnFormatMarkComponent(markinfo.ComSpot);
                foreach (string item in comspots)
                {
                    string[] result = GlobalFunction.SplitOneComponent(item);
                    // Only the first field of each component entry, its name, is kept.
                    SpotTable.Add(result[0]);
                }
            }
 

        }
        public override void Draw(float[] bbox)
        {
            if (!m_bIncludeCMYKChar)
                return;
            RectangleF rec;
            GlobalData.DEVICECOLORMODE deviceMode = m_DeviceMode;
            if (m_bSep)
            {
                deviceMode = GlobalData.DEVICECOLORMODE.DeviceColorMode_CMYK;
            }
            if (deviceMode == GlobalData.DEVICECOLORMODE.DeviceColorMode_Gray)
            {
                string str = "GRAY";
                m_pDrawer.SetBrushColor(1);
                rec = new RectangleF(m_fXPos, m_fYPos, str.Length * m_nFontSize, m_nFontSize);
                m_pDrawer.DrawTxt(rec, m_nFontSize, str);
                foreach (string item in SpotTable)
                {
                    string spotname = item;
                    m_pDrawer.SetBrushSpot(spotname);
                    // Each spot name is drawn in its own ink, starting four font widths right of
                    // the mark origin, just past the four-letter word.
                    rec = new RectangleF(m_fXPos+str.Length*m_nFontSize, m_fYPos, spotname.Length * m_nFontSize, m_nFontSize);
                    m_pDrawer.DrawTxt(rec, m_nFontSize, spotname);
                }
            }
            else if (deviceMode == GlobalData.DEVICECOLORMODE.DeviceColorMode_CMYK)
            {
                // x counts characters drawn so far and is scaled by the font size to get the
                // offset; for example, after 3 characters at font size 8, the next text starts 24
                // units right of m_fXPos.
                int x = 0;
                for (int i = 0; i < 4; i++)
                {
                    m_pDrawer.SetBrushCMYK(GlobalData.CMYKValue[i, 0], GlobalData.CMYKValue[i, 1], GlobalData.CMYKValue[i, 2], GlobalData.CMYKValue[i, 3]);
                    rec = new RectangleF(m_fXPos + x * m_nFontSize, m_fYPos, m_nFontSize, m_nFontSize);
                    m_pDrawer.DrawTxt(rec, m_nFontSize, GlobalData.CMYKChar[i]);
                    x += GlobalData.CMYKChar[i].Length;
                }
                foreach (string item in SpotTable)
                {
                    string spotname = item;
                    m_pDrawer.SetBrushSpot(spotname);
                    rec = new RectangleF(m_fXPos + x * m_nFontSize, m_fYPos, spotname.Length * m_nFontSize, m_nFontSize);
                    m_pDrawer.DrawTxt(rec, m_nFontSize, spotname);
                    x += spotname.Length;
                }
            }
            // Reached only when the mark is enabled, because the early return above skips it.
            m_pDrawer.RestoreTransForm();
        }
    }
}
