/*
 * Draws the user comment string through CStringMark when comments are enabled. At font size 12
 * with the mark at the top or bottom position, it first shifts the text 40 units right.
 */
using System.Drawing.Drawing2D;


namespace Beldevo.PDFMark
{
    public class CCommentsMark : CStringMark
    {
        bool m_bIncludeComments;
        string m_strComments;
        GlobalData.ADDITIONALMARK_POS m_nMarkPos; 
        public CCommentsMark(CParseMarkInfo markinfo)
           :base(markinfo.FontSize)
        {
            m_bIncludeComments = markinfo.EnableComments;
            m_strComments = markinfo.Comments;
            m_nMarkPos = markinfo.AdditionalMarkPos;
        }
        public override void Draw(float[] bbox)
        {
            if (m_bIncludeComments)
            {
                if (m_nFontSize == 12 && ((m_nMarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom)|| (m_nMarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top)))
                {
                    m_fXPos += 40;
                }
                // The text must be handed to the base before base.Draw, which reads it.
                SetString(m_strComments);
                base.Draw(bbox);
            }
        }
    }
}
