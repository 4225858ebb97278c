/*
 * Builds one text line from the file name and the current local time, each optional, and passes it
 * to CStringMark to draw.
 */
using System;
using System.Drawing.Drawing2D;


namespace Beldevo.PDFMark
{
    public class CFileAndTimeMark : CStringMark
    {
        bool m_bIncludeFileInfo;
        bool m_bIncludeCurrentTime;
        string m_strTotal;
        string m_strUserFileFullName;
        public CFileAndTimeMark(CParseMarkInfo markinfo)
            : base(markinfo.FontSize)
        {
            m_bIncludeFileInfo = markinfo.EnableFileInfo;
            m_strUserFileFullName = markinfo.FileName;
            m_bIncludeCurrentTime = markinfo.EnableCurrentTime;
        }
        public override void Draw(float[] bbox)
        {
            if (m_bIncludeFileInfo)
                m_strTotal = m_strUserFileFullName;
            if (m_bIncludeCurrentTime)
            {
                string str;
                DateTime dts = DateTime.Now;
                // Fields are zero-padded, so month 3 and minute 7 print as 03 and 07. No separator
                // is inserted between the file name and this text.
                str = string.Format("Time: {0}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dts.Year, dts.Month, dts.Day, dts.Hour, dts.Minute, dts.Second);
                m_strTotal += str;
            }
            // This class's m_strTotal is separate from the private field of the same name in
            // CStringMark; the text reaches the base only through SetString.
            SetString(m_strTotal);
            base.Draw(bbox);
        }
    }
}
