/*
 * Draws printer's standard marks, such as crosses, circles and cut lines, around a page whose size
 * comes from the bounding box given to Draw. The specification is a list of lines, and
 * SetStandardMark parses each one into the shared fields that the placement and drawing methods
 * read. A line must therefore be parsed before its marks are placed. For most positions four
 * copies are drawn by translating to an anchor from a GetInit method, then mirroring or rotating
 * the mark's local frame. DrawMark draws the chosen shape in that frame, from 0 to the mark width
 * and 0 to the mark height.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;

using System.Drawing;

namespace Beldevo.PDFMark
{
    public class CStandardMark : CBaseMark
    {
        #region 成员变量
        bool m_bEnableStandardMark;
        string m_strStandardMarkInfo;
        GlobalData.STANDARDMARK_TYPE m_StandardMarkType;
        GlobalData.STANDARDMARK_POS m_StandardMarkPos;
        /// <summary>
        /// Size of the mark's local box; DrawMark draws inside it before the transform places it.
        /// </summary>
        float m_fMarkWidth;
        float m_fMarkHeight;
        /// <summary>
        /// Extra offsets read only by the cut-line and folding shapes.
        /// </summary>
        float m_fCutlineWidth;
        float m_fCutlineHeight;
        /// <summary>
        /// Gaps between the page edge and the mark; they stay zero for the two cut-line types,
        /// which do not carry them.
        /// </summary>
        float m_fLeftMargin;
        float m_fRightMargin;
        float m_fTopMargin;
        float m_fBottomMargin;
        #endregion
        /// <summary>
        /// Only the flag and the raw specification are stored here; parsing waits until Draw.
        /// </summary>
        public CStandardMark(CParseMarkInfo markinfo)
        {
            m_bEnableStandardMark = markinfo.EnableStandard;
            m_strStandardMarkInfo = markinfo.Standard_MarkInfo;
        }
        # region 成员函数
        public override void Draw(float[] bbox)
        {
            if (!m_bEnableStandardMark)
                return;
            // bbox is read as x0, y0, x1, y1, so {0, 0, 595, 842} gives a width of 595 and a
            // height of 842.
            m_fSurHeight = bbox[3] - bbox[1];
            m_fSurWidth  = bbox[2] -  bbox[0];
            string[] strMarkInfo = GlobalFunction.UnFormatMarkComponent(m_strStandardMarkInfo);
            // Each line is parsed into the shared fields and drawn before the next line overwrites
            // them.
            foreach (string markline in strMarkInfo)
            {
                SetStandardMark(markline);
                m_pDrawer.SetPenWidth(m_fLineWidth);
                // Paired with the RestoreTransForm at the end of this loop body; the per-copy
                // pairs inside the placement methods nest within it.
                m_pDrawer.SaveTransForm();
                // Middle positions need rotated side copies or only top and bottom copies, so they
                // use their own placement method.
                if (m_StandardMarkPos == GlobalData.STANDARDMARK_POS.MarkPos_Middle 
                    || m_StandardMarkPos == GlobalData.STANDARDMARK_POS.MarkPos_BookMiddle)
                    SetMatrixAndDrawMid();
                else
                    SetMatrixAndDraw();
                m_pDrawer.RestoreTransForm();
            }
        }
        void SetStandardMark(string standardmarkitem)
        {
            // Fields split on single spaces: type, position, line width, mark width, mark height,
            // cutline width, cutline height, then top, left, bottom and right margins. Repeated
            // spaces produce empty fields and shift the later ones.
            string[] item = standardmarkitem.Split(' ');
            // int.Parse throws on a non-numeric type or position. A failed float field below
            // becomes 0 instead, because TryParse writes 0 on failure.
            m_StandardMarkType = (GlobalData.STANDARDMARK_TYPE)(int.Parse(item[0]));
            m_StandardMarkPos  = (GlobalData.STANDARDMARK_POS)(int.Parse(item[1]));
            // Invariant culture makes the dot the decimal separator whatever the system locale.
            float.TryParse(item[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fLineWidth);
            float.TryParse(item[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fMarkWidth);
            float.TryParse(item[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fMarkHeight);
            float.TryParse(item[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fCutlineWidth);
            float.TryParse(item[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fCutlineHeight);
            // Reset first so the cut-line types, which stop after seven fields, do not keep the
            // previous line's margins.
            m_fLeftMargin = m_fRightMargin = m_fTopMargin = m_fBottomMargin = 0;
            //内、外侧
            if (m_StandardMarkType != GlobalData.STANDARDMARK_TYPE.InternalCutLine && m_StandardMarkType != GlobalData.STANDARDMARK_TYPE.ExternalCutLine)
            {
                // Margins come in the order top, left, bottom, right; these lines need all eleven
                // fields or indexing throws.
                float.TryParse(item[7], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fTopMargin);
                float.TryParse(item[8], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fLeftMargin);
                float.TryParse(item[9], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fBottomMargin);
                float.TryParse(item[10], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out m_fRightMargin);
            }
        }
        /// <summary>
        /// Anchor for the top-left copy, which is drawn without mirroring, so the mark extends
        /// toward increasing x and y from here. For Corner with height 842, top margin 3, mark
        /// width 20 and left margin 3, the anchor is (-23, 845), and the mark spans x from -23 to
        /// -3, one margin clear of the page. Positions not in the switch leave x and y as passed
        /// in.
        /// </summary>
        void GetInitLT(ref float x, ref float y)
        {
            switch (m_StandardMarkPos)
            {
                case GlobalData.STANDARDMARK_POS.MarkPos_Corner:
                    x = -m_fMarkWidth - m_fLeftMargin;
                    y = m_fSurHeight + m_fTopMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Middle:
                    x = (m_fSurWidth - m_fMarkWidth) / 2;
                    y = m_fSurHeight + m_fTopMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Top:
                    x = 0;
                    y = m_fSurHeight + m_fTopMargin;
                    break;
                // Edge marks sit beside the page flush with its top edge, spanning y from height
                // minus mark height up to height.
                case GlobalData.STANDARDMARK_POS.MarkPos_Edge:
                    x = -m_fMarkWidth - m_fLeftMargin;
                    y = m_fSurHeight - m_fMarkHeight;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_BookMiddle:
                    x = (m_fSurWidth - m_fMarkWidth) / 2;
                    y = m_fSurHeight + m_fTopMargin;
                    break;
            }
        }
        /// <summary>
        /// Anchor for the bottom-left copy, which is mirrored in y, so the mark extends toward
        /// decreasing y; Corner places it at minus the bottom margin, just below the page. For
        /// Middle this point is a rotation pivot, centred at (height - mark width) / 2 because the
        /// rotation turns the mark's width onto the vertical.
        /// </summary>
        void GetInitLB(ref float x, ref float y)
        {
            switch (m_StandardMarkPos)
            {
                case GlobalData.STANDARDMARK_POS.MarkPos_Corner:
                    x = -m_fMarkWidth - m_fLeftMargin;
                    y = -m_fBottomMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Middle:
                    x = -m_fLeftMargin;
                    y = (m_fSurHeight - m_fMarkWidth) / 2;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Top:
                    x = 0;
                    y = -m_fBottomMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Edge:
                    x = -m_fMarkWidth - m_fLeftMargin;
                    y = m_fMarkHeight;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_BookMiddle:
                    x = 0;
                    y = 0;
                    break;
            }
        }
        /// <summary>
        /// Anchor for the top-right copy, which is mirrored in x, so the mark extends toward
        /// smaller x. Corner and Edge therefore add the mark width: with width 595, right margin 3
        /// and mark width 20, the anchor is 618 and the mark spans 598 to 618.
        /// </summary>
        void GetInitRT(ref float x, ref float y)
        {
            switch (m_StandardMarkPos)
            {
                case GlobalData.STANDARDMARK_POS.MarkPos_Corner:
                    x = m_fSurWidth + m_fRightMargin + m_fMarkWidth;
                    y = m_fSurHeight + m_fTopMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Middle:
                    x = m_fSurWidth + m_fRightMargin;
                    y = (m_fSurHeight - m_fMarkWidth) / 2;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Top:
                    x = m_fSurWidth;
                    y = m_fSurHeight + m_fTopMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Edge:
                    x = m_fSurWidth + m_fRightMargin + m_fMarkWidth;
                    y = m_fSurHeight - m_fMarkHeight;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_BookMiddle:
                    x = 0;
                    y = 0;
                    break;
            }
        }
        /// <summary>
        /// Anchor for the bottom-right copy. In the four-corner layout it is turned 180 degrees, so
        /// Corner and Edge add the mark width for the same reason as GetInitRT. Middle and
        /// BookMiddle reach here only through the middle layout, which mirrors in y alone, so
        /// (width - mark width) / 2 centres the mark below the page.
        /// </summary>
        void GetInitRB(ref float x, ref float y)
        {
            switch (m_StandardMarkPos)
            {
                case GlobalData.STANDARDMARK_POS.MarkPos_Corner:
                    x = m_fSurWidth + m_fRightMargin + m_fMarkWidth;
                    y = - m_fBottomMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Middle:
                    x = (m_fSurWidth - m_fMarkWidth) / 2;
                    y = - m_fBottomMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Top:
                    x = m_fSurWidth;
                    y = - m_fBottomMargin;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_Edge:
                    x = m_fSurWidth + m_fRightMargin + m_fMarkWidth;
                    y = m_fMarkHeight;
                    break;
                case GlobalData.STANDARDMARK_POS.MarkPos_BookMiddle:
                    x = (m_fSurWidth - m_fMarkWidth) / 2;
                    y = - m_fBottomMargin;
                    break;
            }
        }
        /// <summary>
        /// Draws four copies: top-left as is, bottom-left mirrored in y, bottom-right turned 180
        /// degrees and top-right mirrored in x. All four are thus reflections of the first across
        /// the page's centre lines. Translate and Multiply both default to prepend order, so the
        /// mirror acts in the mark's own frame before the anchor places it; for the 180-degree
        /// turn, local (px, py) lands at (x - px, y - py).
        /// </summary>
        void SetMatrixAndDraw()
        {
            Matrix mx = new Matrix();
            float x = 0, y = 0;
            Matrix mirrorX = new Matrix(-1, 0, 0, 1, 0, 0);
            Matrix mirrorY = new Matrix(1, 0, 0, -1, 0, 0);
            Matrix turn180 = new Matrix(-1, 0, 0, -1, 0, 0);
            for (int i = 0; i < 4; i++)
            {
                m_pDrawer.SaveTransForm();
                if (i == 0)
                {
                    GetInitLT(ref x, ref y);
                    mx.Translate(x, y);
                }
                else if (i == 1)
                {
                    GetInitLB(ref x, ref y);
                    mx.Translate(x, y);
                    mx.Multiply(mirrorY);
                }
                else if (i == 2)
                {
                    GetInitRB(ref x, ref y);
                    mx.Translate(x, y);
                    mx.Multiply(turn180);
                }
                else if (i == 3)
                {
                    GetInitRT(ref x, ref y);
                    mx.Translate(x, y);
                    mx.Multiply(mirrorX);
                }
                DrawMarkAgent(ref mx);
                // Reset so the next copy's translation does not stack on this one; x and y
                // themselves carry over between iterations.
                mx.Reset();
                m_pDrawer.RestoreTransForm();
            }
        }
        /// <summary>
        /// Draws a top copy centred above the page and a bottom copy mirrored in y below it. Only
        /// for Middle does it also draw rotated copies on the left and right sides; BookMiddle gets
        /// the top and bottom copies alone.
        /// </summary>
        void SetMatrixAndDrawMid()
        {
            Matrix mx = new Matrix();
            float x = 0, y = 0;
            Matrix mirrorX = new Matrix(-1, 0, 0, 1, 0, 0);
            Matrix mirrorY = new Matrix(1, 0, 0, -1, 0, 0);
            Matrix turn180 = new Matrix(-1, 0, 0, -1, 0, 0);
            for (int i = 0; i < 4; i++)
            {
                m_pDrawer.SaveTransForm();
                if (i == 0)
                {
                    GetInitLT(ref x, ref y);
                    mx.Translate(x, y);
                    DrawMarkAgent(ref mx);
                }
                else if (i == 1)
                {
                    if (m_StandardMarkPos == GlobalData.STANDARDMARK_POS.MarkPos_Middle)
                    {
                        GetInitLB(ref x, ref y);
                        mx.Translate(x, y);
                        // Appending a 90-degree rotation about the anchor turns the translated
                        // mark around that point, so local (px, py) lands at (x - py, y + px). The
                        // mark width then runs along increasing y, and its height extends left,
                        // away from the page.
                        mx.RotateAt(90, new PointF(x, y), MatrixOrder.Append);
                        DrawMarkAgent(ref mx);
                    }
                }
                else if (i == 2)
                {
                    GetInitRB(ref x, ref y);
                    mx.Translate(x, y);
                    mx.Multiply(mirrorY);
                    DrawMarkAgent(ref mx);
                }
                else if (i == 3)
                {
                    if (m_StandardMarkPos == GlobalData.STANDARDMARK_POS.MarkPos_Middle)
                    {
                        GetInitRT(ref x, ref y);
                        mx.Translate(x, y);
                        mx.RotateAt(90, new PointF(x, y), MatrixOrder.Append);
                        // Prepending the y-mirror flips the local frame first, giving (x + py, y +
                        // px). The width still runs along increasing y, but the height now extends
                        // right, away from the page.
                        mx.Multiply(mirrorY);
                        DrawMarkAgent(ref mx);
                    }
                }
                mx.Reset();
                m_pDrawer.RestoreTransForm();
            }
        }
        /// <summary>
        /// Sets the composed matrix on the drawer before drawing, so the shape code works only in
        /// local coordinates.
        /// </summary>
        void DrawMarkAgent(ref Matrix mx)
        {
            m_pDrawer.SetTransForm(ref mx);
            DrawMark();
        }
        /// <summary>
        /// Shape sizes scale with the shorter side of the mark. For example, w = h = 20 gives a
        /// disc radius of 3.2, a ring radius of 5, a square or ring side of 10, and an off-centre
        /// crossing line at y = 12.
        /// </summary>
        void DrawMark()
        {
            float w = this.m_fMarkWidth;
            float h = this.m_fMarkHeight;

            float middleW = w / 2;
            float middleH = h / 2;

            float minW_H = Math.Min(w, h);

            float r_Circle = minW_H * 0.16f;//反向黑白小圆形半径 
            float r_Rectangle_Out = minW_H * 0.25f;//外面内部矩形外接圆半径
            float r_lenth_circle = 2 * r_Rectangle_Out;//所有矩形边长
            float characterSet = 0.6f * h;

            // Drawing starts from colour 1. Knockout strokes switch the pen to 0, and both colours
            // are set back to 1 at the end so later drawing starts from 1 again.
            m_pDrawer.SetPenColor(1);
            m_pDrawer.SetBrushColor(1);
                

            // A type not listed in the switch draws nothing.
            switch (m_StandardMarkType)
            {
                case GlobalData.STANDARDMARK_TYPE.CrossMark:
                    m_pDrawer.DrawLine(new PointF(0, middleH), new PointF(w, middleH));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.SolidCircle:
                    m_pDrawer.SetBrushColor(1);
                    m_pDrawer.FillCircle(new PointF(middleW, middleH), r_Circle);
                    m_pDrawer.DrawCircle(new RectangleF(middleW - r_Rectangle_Out, middleH - r_Rectangle_Out, r_lenth_circle, r_lenth_circle));
                    m_pDrawer.DrawLine(new PointF(0, middleH), new PointF(w, middleH));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    // Short strokes in pen colour 0, spanning plus or minus r_Circle, cross the
                    // filled disc so its centre stays visible against the fill.
                    m_pDrawer.SetPenColor(0);
                    m_pDrawer.DrawLine(new PointF(middleW - r_Circle, middleH), new PointF(middleW + r_Circle, middleH));
                    m_pDrawer.DrawLine(new PointF(middleW, middleH - r_Circle), new PointF(middleW, middleH + r_Circle));
                    break;
                case GlobalData.STANDARDMARK_TYPE.InternalCutLine:
                    // Horizontal lines at y = 0 and y = -cutline height run across the mark width;
                    // vertical lines at x = w and x = w + cutline width run over its height.
                    m_pDrawer.DrawLine(new PointF(0, -m_fCutlineHeight), new PointF(w, -m_fCutlineHeight));
                    m_pDrawer.DrawLine(new PointF(0, 0), new PointF(w, 0));
                    m_pDrawer.DrawLine(new PointF(w, 0), new PointF(w, h));
                    m_pDrawer.DrawLine(new PointF(w + m_fCutlineWidth, 0), new PointF(w + m_fCutlineWidth, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.ExternalCutLine:
                    // The horizontal strokes end short of the full width; for example, width 20
                    // and cutline width 3 give 17.
                    float w_Cutline = m_fMarkWidth - m_fCutlineWidth;
                    float h_Cutline = m_fMarkHeight - m_fCutlineHeight;
                    m_pDrawer.DrawLine(new PointF(0, 0), new PointF(w_Cutline, 0));
                    m_pDrawer.DrawLine(new PointF(0, m_fCutlineHeight), new PointF(w_Cutline, m_fCutlineHeight));
                    m_pDrawer.DrawLine(new PointF(w_Cutline, m_fCutlineHeight), new PointF(w_Cutline, m_fMarkHeight));
                    m_pDrawer.DrawLine(new PointF(w, m_fCutlineHeight), new PointF(w, m_fMarkHeight));
                    break;
                case GlobalData.STANDARDMARK_TYPE.FoldingLine:
                    // A single vertical line, offset from the local origin by the cutline width
                    // plus the pen width.
                    m_pDrawer.DrawLine(new PointF(m_fCutlineWidth + m_fLineWidth, 0), new PointF(m_fCutlineWidth + m_fLineWidth, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.BookSpine:
                    m_pDrawer.DrawLine(new PointF(0, 0), new PointF(0, h));
                    m_pDrawer.DrawLine(new PointF(w, 0), new PointF(w, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.AntiCross:
                    m_pDrawer.SetBrushColor(1);
                    // A filled square of side r_lenth_circle is centred where the cross meets at
                    // 0.6 of the height, and the cross is then redrawn over it in colour 0.
                    m_pDrawer.FillRc(new PointF(middleW - r_Rectangle_Out, characterSet - r_Rectangle_Out), r_lenth_circle, r_lenth_circle); 
                    m_pDrawer.DrawLine(new PointF(0, characterSet), new PointF(w, characterSet));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                   
                    m_pDrawer.SetPenColor(0);
                    m_pDrawer.DrawLine(new PointF(middleW - r_Rectangle_Out, characterSet), new PointF(middleW + r_Rectangle_Out, characterSet));
                    m_pDrawer.DrawLine(new PointF(middleW, characterSet - r_Rectangle_Out), new PointF(middleW, characterSet + r_Rectangle_Out));
                    break;
                case GlobalData.STANDARDMARK_TYPE.RectMark:
                    // An L-shaped corner inset by a fixed 2 units, which does not scale with the
                    // mark size.
                    m_pDrawer.DrawLine(new PointF(2, 0), new PointF(2, h-2));
                    m_pDrawer.DrawLine(new PointF(2, h - 2), new PointF(w, h-2));
                    break;
                case GlobalData.STANDARDMARK_TYPE.SquareMark:
                    m_pDrawer.FillRc(new PointF(0, 0), w, h);
                    break;
                case GlobalData.STANDARDMARK_TYPE.CircleMark:
                    // The circle's diameter equals the shorter side, so it touches the box along
                    // that dimension.
                    m_pDrawer.DrawCircle(new RectangleF(middleW - r_lenth_circle, middleH - r_lenth_circle, r_lenth_circle * 2, r_lenth_circle * 2));
                    m_pDrawer.DrawLine(new PointF(0, middleH), new PointF(w, middleH));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.LCross:
                    // The vertical stroke sits at 40 percent of the width instead of the centre.
                    float X = 0.4f * w; 
                    m_pDrawer.DrawLine(new PointF(0, middleH), new PointF(w, middleH));
                    m_pDrawer.DrawLine(new PointF(X, 0), new PointF(X, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.UCross:
                    m_pDrawer.DrawLine(new PointF(0, characterSet), new PointF(w, characterSet));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.CornerMark:
                    // Like CircleMark, but the ring's diameter is half the shorter side.
                    m_pDrawer.DrawCircle(new RectangleF(middleW - r_Rectangle_Out, middleH - r_Rectangle_Out, r_lenth_circle, r_lenth_circle));
                    m_pDrawer.DrawLine(new PointF(0, middleH), new PointF(w, middleH));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.HollowCircle:
                    // The ring and the horizontal stroke are centred at 0.6 of the height.
                    m_pDrawer.DrawCircle(new RectangleF(middleW - r_Rectangle_Out, characterSet - r_Rectangle_Out, r_lenth_circle, r_lenth_circle));
                    m_pDrawer.DrawLine(new PointF(0, characterSet), new PointF(w, characterSet));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    break;
                case GlobalData.STANDARDMARK_TYPE.T_Shape:
                    m_pDrawer.DrawLine(new PointF(0, 0), new PointF(w, 0));
                    m_pDrawer.DrawLine(new PointF(middleW, 0), new PointF(middleW, h));
                    break;
            }
            m_pDrawer.SetPenColor(1);
            m_pDrawer.SetBrushColor(1);
        }
        #endregion
    }
}
