/*
 * Abstract base for a mark drawn through an IGenerateAgent, holding font size, color mode, pen
 * width, an anchor position and an optional offset. SetDrawer must be called before
 * SetOffSetXYPos, because SetOffSetXYPos calls into m_pDrawer, and subclasses do their drawing in
 * Draw.
 */
using System.Drawing.Drawing2D;

namespace Beldevo.PDFMark
{
    public abstract class CBaseMark
    {
        protected GlobalData.DEVICECOLORMODE m_DeviceMode;
        protected int m_nFontSize;
        protected float m_fLineWidth;
        protected float m_fXPos;
        protected float m_fYPos;
        protected bool m_bIsPutOnStandardPosition;
        protected float m_fOffsetXPos;
        protected float m_fOffsetYPos;
        protected IGenerateAgent m_pDrawer;
        protected float m_fSurWidth;
        protected float m_fSurHeight;
        public abstract void Draw(float[] bbox);
        public CBaseMark(int fontsize, GlobalData.DEVICECOLORMODE mode)
        {
            m_nFontSize = fontsize;
            m_DeviceMode = mode;
            m_fLineWidth = 0.28346458f;
        }
        public CBaseMark(int fontsize)
            : this(fontsize, GlobalData.DEVICECOLORMODE.DeviceColorMode_CMYK)
        {
        }

        public CBaseMark()
            : this(8, GlobalData.DEVICECOLORMODE.DeviceColorMode_CMYK)
        {
        }
        public void SetDrawer(IGenerateAgent p)
        {
            m_pDrawer = p;
            // Attaching a drawer pushes the default pen width into it and saves its current
            // transform.
            m_pDrawer.SetPenWidth(m_fLineWidth);
            m_pDrawer.SaveTransForm();
        }

        public void SetXYPos(float fXPos, float fYPos)
        {
            m_fXPos = fXPos;
            m_fYPos = fYPos;
        }

        public virtual void SetOffSetXYPos(bool bIsPutOnStandardPosition, float fOffsetXPos, float fOffsetYPos)
        {
            m_bIsPutOnStandardPosition = bIsPutOnStandardPosition;
            m_fOffsetXPos = fOffsetXPos;
            m_fOffsetYPos = fOffsetYPos;

            // Only a non-standard placement changes the drawer's transform; in the standard case
            // the offsets are stored but not applied here.
            if (!m_bIsPutOnStandardPosition)
            {
                // The matrix rotates by 90 degrees and then translates by the offset: a point (x,
                // y) maps to (dx - y, dy + x), so (1, 0) lands at (dx, 1 + dy).
                Matrix tt = new Matrix(0, 1, -1, 0, m_fOffsetXPos, m_fOffsetYPos);
                m_pDrawer.SetTransForm(ref tt);
            }
        }
    }

}
