/*
 * Works out how far printer's marks reach beyond a page's media box, draws each enabled mark
 * through a drawing agent, and then writes the enlarged media box. GeneratePDFFile drives
 * everything. It first calls GetMarkSize, which records the largest standard-mark margins and the
 * four extents. It then creates the agent, has each Get*Description method compute a position, and
 * passes that position to GenerateMarkPDF, which builds the matching mark object and draws it. The
 * margin, position and bbox fields are shared state across these calls, so Initialize must run
 * before GeneratePDFFile. The margin maxima only grow, so each instance is meant for a single run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Beldevo.PDFMark
{
    /// <summary>
    /// Positions are in the same units as the media box. The surface spans 0..m_fSurWidth
    /// horizontally and 0..m_fSurHeight vertically, so marks outside the page use negative
    /// coordinates or coordinates beyond the width or height.
    /// </summary>
    class CMarkProcess
    {
        /// <summary>
        /// Font size from the mark info; it also serves as the height of one text row when stacking
        /// additional marks.
        /// </summary>
        private int m_nFontSize;

        /// <summary>
        /// Position scratch fields shared by the Get*Description methods. Every branch there sets
        /// all four before GenerateMarkPDF reads them.
        /// </summary>
        private float m_fOffsetXPos;
        private float m_fOffsetYPos;
        private float m_fOriginXPos;
        private float m_fOriginYPos;

        // 上下左右的边距
        private float m_fMAXLeftMargin;
        /// <summary>
        /// Each maximum starts at 0 and is raised by GetStandardMarkSize to the largest margin
        /// among all standard mark entries. They are all reset to 0 when standard marks are
        /// disabled.
        /// </summary>
        private float m_fMAXRightMargin;
        private float m_fMAXTopMargin;
        private float m_fMAXBottomMargin;

        // 记录出血框边界尺寸
        private float[] m_bbox;
        //添加有效边界框 
        private float m_fSurWidth;  // 有效宽度
        private float m_fSurHeight; // 有效高度

        private string m_szUserFilePath;

        //标记信息结构，保存了所有标记的信息
        private CParseMarkInfo m_pMarkInfo;

        // 绘图类接口
        IGenerateAgent m_pMark2PDF;

        // 左右上下 扩展大小
        public float LeftExtend { get; private set; }
        /// <summary>
        /// The four extents are set by GetMarkSize and read by the caller after GeneratePDFFile.
        /// Each starts at 0 and only ever takes a larger value, so none is negative.
        /// </summary>
        public float RightExtend { get; private set; }
        public float TopExtend { get; private set; }
        public float BottomExtend { get; private set; }

        public void Initialize(CParseMarkInfo markinfo)
        {
            m_pMarkInfo = markinfo;
            // Splits MediaBox on single spaces and turns a decimal comma into a dot before parsing
            // with the invariant culture, so "0 0 595,3 842" becomes [0, 0, 595.3, 842]. A token
            // that fails to parse, including the empty token left by a doubled space, becomes 0.
            m_bbox = m_pMarkInfo.MediaBox.Split(' ').Select(s => {
                var index = s.IndexOf(',');
                if (index != -1)
                {
                    s = s.Replace(',', '.');
                }
                float result;
                float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
                return result;
            }).ToArray();
            // Width and height come from the upper-right corner minus the lower-left corner. With
            // the example box, the width is 595.3 and the height is 842. At least four entries are
            // needed.
            m_fSurWidth = m_bbox[2] - m_bbox[0];
            m_fSurHeight = m_bbox[3] - m_bbox[1];

            m_szUserFilePath = m_pMarkInfo.FileName;
            m_nFontSize = m_pMarkInfo.FontSize;
        }

        /// <summary>
        /// Writes the mark stream to markStreamFile and returns after closing it.
        /// </summary>
        public void GeneratePDFFile(string markStreamFile)
        {
            // Must run first, because it fills the max-margin fields that every position
            // calculation below relies on.
            GetMarkSize();  // 获取扩大边界

            // 标记PDF，在这里仅仅产生标记流即可，不写Obj
            if (string.IsNullOrEmpty(m_pMarkInfo.Seps))
            {
                // An empty Seps selects the composite agent, which is given ComSpot. Otherwise the
                // separation agent is given Seps. Both are given the file before any mark is
                // drawn.
                m_pMark2PDF = new GenaratePDF(m_pMarkInfo.FontName);
                m_pMark2PDF.SetFile(markStreamFile);
                m_pMark2PDF.SetSep(m_pMarkInfo.ComSpot);
            }
            else
            {
                m_pMark2PDF = new GenarateSepPDF(m_pMarkInfo.FontName);
                m_pMark2PDF.SetFile(markStreamFile);
                m_pMark2PDF.SetSep(m_pMarkInfo.Seps);
            }

            // 获取标准标记PDF数据流描述串
            GetStandardMarkDescription();

            // 计算x,y的偏移量，主要用于附加信息使用
            GlobalData.ADDITIONALMARK_POS MarkPos = m_pMarkInfo.AdditionalMarkPos;

            // 创建文件、页面信息、创建者 标记
            if (m_pMarkInfo.EnableFileInfo || m_pMarkInfo.EnableCurrentTime)
                GetFileCurrentTimeInfoDescription(MarkPos);

            // 标记备注内容
            if (m_pMarkInfo.EnableComments && !string.IsNullOrEmpty(m_pMarkInfo.Comments))
                GetCommentsDescription(MarkPos);

            // 源文件信息标记
            if (m_pMarkInfo.EnableSrcFileInfo && !string.IsNullOrEmpty(m_pMarkInfo.SrcFileInfo))
                GetScrFileInfoDescription(MarkPos);

            // Rip 信息标记
            if (m_pMarkInfo.EnableRipInfo)
                GetRipInfoOrCMYKCharDescription(MarkPos, false);

            // 测控条标记
            if (m_pMarkInfo.EnableCMYKChar)
                GetRipInfoOrCMYKCharDescription(MarkPos, true);

            // CMYK值
            if (m_pMarkInfo.EnableColorbar)
                GetColorbarDescription(MarkPos);

            //更新媒体框
            m_bbox[0] -= LeftExtend;
            m_bbox[1] -= BottomExtend;
            m_bbox[2] += RightExtend;
            m_bbox[3] += TopExtend;
            m_pMark2PDF.SetMediaBox(m_bbox);

            m_pMark2PDF.CloseFile();
        }

        /// <summary>
        /// Collects the standard and then the additional extents into the same four accumulators,
        /// so each side ends up at the larger of the two needs.
        /// </summary>
        private void GetMarkSize()
        {
            float fLeft = 0, fRight = 0, fTop = 0, fBottom = 0;
            GetStandardMarkSize(ref fLeft, ref fRight, ref fTop, ref fBottom);
            GetAdditionalMarkSize(ref fLeft, ref fRight, ref fTop, ref fBottom);

            LeftExtend = fLeft;
            RightExtend = fRight;
            TopExtend = fTop;
            BottomExtend = fBottom;
        }

        // 获取标准标记尺寸
        private void GetStandardMarkSize(ref float fLeft, ref float fRight, ref float fTop, ref float fBottom)
        {
            // With standard marks off, all extents and margins become 0, and additional marks are
            // then placed directly at the surface edges.
            if (!m_pMarkInfo.EnableStandard)
            {
                //计算上下左右边距
                fLeft = fRight = fTop = fBottom = 0.0f;
                m_fMAXLeftMargin = m_fMAXRightMargin = m_fMAXTopMargin = m_fMAXBottomMargin = 0.0f;
                return;
            }

            // Each component is a space-separated record. Field 0 is the mark type and field 1 the
            // position style, both parsed as integers (int.Parse throws on bad text). Field 3 is
            // fLX and field 4 is fLY. Fields 7–10 are the top, left, bottom and right margins. At
            // least 11 fields are read.
            string[] strArr = GlobalFunction.UnFormatMarkComponent(m_pMarkInfo.Standard_MarkInfo);
            foreach (var s in strArr)
            {
                var strTemp = s.Split(' ');
                GlobalData.STANDARDMARK_TYPE Mark_ID = (GlobalData.STANDARDMARK_TYPE)int.Parse(strTemp[0]);
                GlobalData.STANDARDMARK_POS Mark_Style = (GlobalData.STANDARDMARK_POS)int.Parse(strTemp[1]);
                float fLX, fLY, fTopMargin, fLeftMargin, fBottomMargin, fRightMargin;
                float.TryParse(strTemp[3], NumberStyles.Any, CultureInfo.InvariantCulture, out fLX);
                float.TryParse(strTemp[4], NumberStyles.Any, CultureInfo.InvariantCulture, out fLY);
                float.TryParse(strTemp[7], NumberStyles.Any, CultureInfo.InvariantCulture, out fTopMargin);       // 解析上边距
                float.TryParse(strTemp[8], NumberStyles.Any, CultureInfo.InvariantCulture, out fLeftMargin);      // 解析左边距
                float.TryParse(strTemp[9], NumberStyles.Any, CultureInfo.InvariantCulture, out fBottomMargin);    // 解析下边距
                float.TryParse(strTemp[10], NumberStyles.Any, CultureInfo.InvariantCulture, out fRightMargin);    // 解析右边距
                // The margin maxima are tracked over every component, whatever its style.
                m_fMAXLeftMargin = m_fMAXLeftMargin < fLeftMargin ? fLeftMargin : m_fMAXLeftMargin;
                m_fMAXRightMargin = m_fMAXRightMargin < fRightMargin ? fRightMargin : m_fMAXRightMargin;
                m_fMAXTopMargin = m_fMAXTopMargin < fTopMargin ? fTopMargin : m_fMAXTopMargin;
                m_fMAXBottomMargin = m_fMAXBottomMargin < fBottomMargin ? fBottomMargin : m_fMAXBottomMargin;
                // Corner and middle marks can widen all four sides. For example, a corner entry
                // with fLX 20 and left margin 9 raises fLeft to 29 if it was smaller.
                if (Mark_Style == GlobalData.STANDARDMARK_POS.MarkPos_Corner
                    || Mark_Style == GlobalData.STANDARDMARK_POS.MarkPos_Middle)//角线标记
                {
                    if (Mark_Style == GlobalData.STANDARDMARK_POS.MarkPos_Middle)
                    {
                        fLeft = fLeft < fLX + fLeftMargin ? fLY + fLeftMargin : fLeft;
                        fRight = fRight < fLX + fRightMargin ? fLY + fRightMargin : fRight;
                    }
                    else
                    {
                        fLeft = fLeft < fLX + fLeftMargin ? fLX + fLeftMargin : fLeft;
                        fRight = fRight < fLX + fRightMargin ? fLX + fRightMargin : fRight;
                    }

                    fTop = fTop < fLY + fTopMargin ? fLY + fTopMargin : fTop;
                    fBottom = fBottom < fLY + fBottomMargin ? fLY + fBottomMargin : fBottom;

                }
                else if (Mark_Style == GlobalData.STANDARDMARK_POS.MarkPos_Top
                    || Mark_Style == GlobalData.STANDARDMARK_POS.MarkPos_BookMiddle)//正反面标记
                {
                    fTop = fTop < fLY + fTopMargin ? fLY + fTopMargin : fTop;
                    fBottom = fBottom < fLY + fBottomMargin ? fLY + fBottomMargin : fBottom;
                }
                else if (Mark_Style == GlobalData.STANDARDMARK_POS.MarkPos_Edge)//页边标记
                {
                    fLeft = fLeft < fLX + fLeftMargin ? fLX + fLeftMargin : fLeft;
                    fRight = fRight < fLX + fRightMargin ? fLX + fRightMargin : fRight;
                }
            }
        }

        /// <summary>
        /// Computes the room that text rows and the colour bar need. In the default position the
        /// rows stack above the top margin. For example, with font size 8 and max top margin 9,
        /// file/time info needs 17, source-file info needs 25, and RIP/CMYK info needs 25 (33 when
        /// source-file info is on). For other positions, the row height alone is passed to
        /// GetAdditionalMarkSizeAtOneEdge, which adds the margin of the chosen edge.
        /// </summary>
        private void GetAdditionalMarkSize(ref float fLeft, ref float fRight, ref float fTop, ref float fBottom)
        {
            if (!m_pMarkInfo.EnableAddtional)
                return;

            GlobalData.ADDITIONALMARK_POS MarkPos = m_pMarkInfo.AdditionalMarkPos;
            //创建文件、页面信息、创建者 标记
            if (m_pMarkInfo.EnableFileInfo || m_pMarkInfo.EnableCurrentTime ||
                (m_pMarkInfo.EnableComments && !string.IsNullOrEmpty(m_pMarkInfo.Comments)))
            {
                float fSize = m_fMAXTopMargin + m_nFontSize;
                // In the default position, enabled comments move this requirement to the bottom
                // edge, using the bottom margin. This matches GetCommentsDescription placing
                // default comments below the page.
                if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Default)
                {
                    if (m_pMarkInfo.EnableComments && !string.IsNullOrEmpty(m_pMarkInfo.Comments))
                    {
                        fSize = m_fMAXBottomMargin + m_nFontSize;
                        fBottom = fBottom < fSize ? fSize : fBottom;
                    }
                    else
                        fTop = fTop < fSize ? fSize : fTop;
                }
                else
                    GetAdditionalMarkSizeAtOneEdge(MarkPos, ref fLeft, ref fRight, ref fTop, ref fBottom, m_nFontSize);
            }

            //剪切标记
            if (m_pMarkInfo.EnableSrcFileInfo)
            {
                float fSize = m_fMAXTopMargin + m_nFontSize * 2;
                if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Default)
                    fTop = fTop < fSize ? fSize : fTop;
                else
                    GetAdditionalMarkSizeAtOneEdge(MarkPos, ref fLeft, ref fRight, ref fTop, ref fBottom, m_nFontSize * 2);
            }

            //色彩和CMYK标记
            if (m_pMarkInfo.EnableCMYKChar || m_pMarkInfo.EnableRipInfo)
            {
                // RIP/CMYK text is the row after source-file info when that is enabled, hence the
                // third row; otherwise it is the second row.
                int Index = m_pMarkInfo.EnableSrcFileInfo ? 3 : 2;
                float fSize = m_fMAXTopMargin + m_nFontSize * Index;
                if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Default)
                    fTop = fTop < fSize ? fSize : fTop;
                else
                    GetAdditionalMarkSizeAtOneEdge(MarkPos, ref fLeft, ref fRight, ref fTop, ref fBottom, m_nFontSize * Index);
            }

            //目标色条
            if (m_pMarkInfo.EnableColorbar)
            {
                // 色条定位方式只决定方向，定位方式还是固定的
                float fSize = m_fMAXTopMargin + m_nFontSize + m_pMarkInfo.ColorbarBox;
                if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Default)
                    fTop = fTop < fSize ? fSize : fTop;
                else
                    GetAdditionalMarkSizeAtOneEdge(MarkPos, ref fLeft, ref fRight, ref fTop, ref fBottom, m_nFontSize + m_pMarkInfo.ColorbarBox);
            }
        }

        /// <summary>
        /// Raises the extent of the single edge named by MarkPos to fSize plus that edge's max
        /// margin, when larger. Default and any other value change nothing.
        /// </summary>
        private void GetAdditionalMarkSizeAtOneEdge(GlobalData.ADDITIONALMARK_POS MarkPos, ref float fLeft, ref float fRight,
            ref float fTop, ref float fBottom, float fSize)
        {
            switch (MarkPos)
            {
                case GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top:
                    fTop = fTop < fSize + m_fMAXTopMargin ? fSize + m_fMAXTopMargin : fTop;
                    break;
                case GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom:
                    fBottom = fBottom < fSize + m_fMAXBottomMargin ? fSize + m_fMAXBottomMargin : fBottom;
                    break;
                case GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Left:
                    fLeft = fLeft < fSize + m_fMAXLeftMargin ? fSize + m_fMAXLeftMargin : fLeft;
                    break;
                case GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Right:
                    fRight = fRight < fSize + m_fMAXRightMargin ? fSize + m_fMAXRightMargin : fRight;
                    break;
            }
        }

        // 产生标准标记
        private void GetStandardMarkDescription()
        {
            // Standard marks use their own stored geometry, so they are drawn at origin 0,0 with
            // no offset.
            if (m_pMarkInfo.EnableStandard)
                GenerateMarkPDF(GlobalData.MARKTYPE.StandardMarkInfo, 0, 0f, true, 0f, 0f);
        }

        // 源文件信息标记
        private void GetScrFileInfoDescription(GlobalData.ADDITIONALMARK_POS MarkPos)
        {
            // The first branch accepts the enum's zero value as well as Top. For top and bottom,
            // the position goes in the origin with bStandPos true. For left and right, the origin
            // is 0,0, bStandPos is false and the position goes in the offset.
            bool bStandPos = true;

            if (MarkPos == 0 || MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 18;
                // Source-file info sits one font height above the file/time row. For example,
                // height 842, top margin 9 and font 8 give y = 859 at x = 18.
                m_fOriginYPos = m_fSurHeight + m_fMAXTopMargin + m_nFontSize;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 18;
                // Below the page it is two rows down, under the file/time row at one row down.
                m_fOriginYPos = -m_fMAXBottomMargin - m_nFontSize * 2;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Left)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = -m_fMAXLeftMargin - m_nFontSize;
                m_fOffsetYPos = 18;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Right)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                // On the right, text is placed one row further out than the file/time text,
                // matching the two-row spacing used above and below.
                m_fOffsetXPos = m_fSurWidth + m_fMAXRightMargin + m_nFontSize * 2;
                m_fOffsetYPos = 18;
            }

            GenerateMarkPDF(GlobalData.MARKTYPE.ScrFileInfo, m_fOriginXPos, m_fOriginYPos, bStandPos, m_fOffsetXPos, m_fOffsetYPos);
        }

        // 文件信息、创建时间标记
        private void GetFileCurrentTimeInfoDescription(GlobalData.ADDITIONALMARK_POS MarkPos)
        {
            bool bStandPos = true;

            if (MarkPos == 0 || MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 18;
                // The file/time row is the innermost row on top, just 1.1 above the top margin.
                // The other rows stack above it in steps of the font size.
                m_fOriginYPos = m_fSurHeight + m_fMAXTopMargin + 1.1f;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 18;
                m_fOriginYPos = -m_fMAXBottomMargin - m_nFontSize;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Left)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = -m_fMAXLeftMargin - 1.1f;
                m_fOffsetYPos = 18;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Right)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = m_fSurWidth + m_fMAXRightMargin + m_nFontSize;
                m_fOffsetYPos = 18;
            }

            GenerateMarkPDF(GlobalData.MARKTYPE.FileAndCurrentTimeInfo, m_fOriginXPos, m_fOriginYPos, bStandPos, m_fOffsetXPos, m_fOffsetYPos);
        }

        // 备注标记
        private void GetCommentsDescription(GlobalData.ADDITIONALMARK_POS MarkPos)
        {
            // 计算注释所需的宽度
            float fCommentWidth = 140;
            // The estimated width is 140 plus half a font size per byte of the user file path in
            // the default encoding. For example, a 40-byte path with font 8 gives 140 + 160 = 300.
            // It is used as the comment's x position beside the file info.
            if (m_pMarkInfo.EnableFileInfo)
                fCommentWidth += (System.Text.Encoding.Default.GetBytes(m_szUserFilePath).Length * m_nFontSize) / 2;

            bool bStandPos = true;

            if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Default)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 17;
                // The default position puts comments below the page at x = 17, sharing the bottom
                // row used by file/time info in the Bottom position.
                m_fOriginYPos = -m_fMAXBottomMargin - m_nFontSize;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                // When the estimated width exceeds the surface width, the comment starts at
                // mid-width + 17 instead. For example, a width of 200 with an estimate of 300
                // gives x = 117.
                m_fOriginXPos = fCommentWidth > m_fSurWidth ? m_fSurWidth / 2 + 17 : fCommentWidth;
                m_fOriginYPos = m_fSurHeight + m_fMAXTopMargin + 1.1f;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = fCommentWidth > m_fSurWidth ? m_fSurWidth / 2 + 17 : fCommentWidth;
                m_fOriginYPos = -m_fMAXBottomMargin - m_nFontSize;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Left)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = -m_fMAXLeftMargin - 1.1f;
                // On the left and right, comments start at half the surface height + 17.
                m_fOffsetYPos = m_fSurHeight / 2 + 17;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Right)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = m_fSurWidth + m_fMAXRightMargin + m_nFontSize;
                m_fOffsetYPos = m_fSurHeight / 2 + 17;
            }

            GenerateMarkPDF(GlobalData.MARKTYPE.CommentInfo, m_fOriginXPos, m_fOriginYPos, bStandPos, m_fOffsetXPos, m_fOffsetYPos);
        }

        // Rip 信息标记 or CMYK 信息标记
        private void GetRipInfoOrCMYKCharDescription(GlobalData.ADDITIONALMARK_POS MarkPos, bool bCMYKChar)
        {
            bool bStandPos = true;

            // Index is the row count above the surface top: 2 when source-file info occupies a
            // row, otherwise 1. Below the page it becomes Index + 1 rows because the bottom rows
            // count from -1 font height. RIP and CMYK calls compute the same position.
            int Index = m_pMarkInfo.EnableSrcFileInfo ? 2 : 1;

            if (MarkPos == 0 || MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 18;
                m_fOriginYPos = m_fSurHeight + m_fMAXTopMargin + m_nFontSize * Index;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = 18;
                m_fOriginYPos = -m_fMAXBottomMargin - m_nFontSize * (Index + 1);
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Left)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = -m_fMAXLeftMargin - m_nFontSize * Index;
                m_fOffsetYPos = 18;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Right)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = m_fSurWidth + m_fMAXRightMargin + m_nFontSize * (Index + 1);
                m_fOffsetYPos = 18;
            }

            if (bCMYKChar)
                GenerateMarkPDF(GlobalData.MARKTYPE.CMYKCharInfo, m_fOriginXPos, m_fOriginYPos, bStandPos, m_fOffsetXPos, m_fOffsetYPos);
            else
                GenerateMarkPDF(GlobalData.MARKTYPE.RipInfoMark, m_fOriginXPos, m_fOriginYPos, bStandPos, m_fOffsetXPos, m_fOffsetYPos);
        }

        // 色条标记
        private void GetColorbarDescription(GlobalData.ADDITIONALMARK_POS MarkPos)
        {
            bool bStandPos = true;
            // The bar's start is chosen so that 11 box widths end at the right margin. For
            // example, width 595, right margin 9 and box 10 give x = 494. Vertically it sits one
            // row above the top margin, or below the bottom row by one box.
            float fBoxWH = m_pMarkInfo.ColorbarBox;

            if (MarkPos == 0 || MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Top)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = m_fSurWidth + m_fMAXRightMargin - fBoxWH * 11;
                m_fOriginYPos = m_fSurHeight + m_fMAXTopMargin + m_nFontSize;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Bottom)
            {
                m_fOffsetXPos = m_fOffsetYPos = 0;
                m_fOriginXPos = m_fSurWidth + m_fMAXRightMargin - fBoxWH * 11;
                m_fOriginYPos = -m_fMAXBottomMargin - m_nFontSize - fBoxWH;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Left)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = -m_fMAXLeftMargin - m_nFontSize;
                // On the left and right edges the bar runs vertically, starting 11 box lengths
                // below the top margin line.
                m_fOffsetYPos = m_fSurHeight + m_fMAXTopMargin - fBoxWH * 11;
            }
            else if (MarkPos == GlobalData.ADDITIONALMARK_POS.MarkInfoPos_Right)
            {
                m_fOriginXPos = m_fOriginYPos = 0;
                bStandPos = false;
                m_fOffsetXPos = m_fSurWidth + m_fMAXRightMargin + m_nFontSize + fBoxWH;
                m_fOffsetYPos = m_fSurHeight + m_fMAXTopMargin - fBoxWH * 11;
            }

            GenerateMarkPDF(GlobalData.MARKTYPE.ColorBarInfo, m_fOriginXPos, m_fOriginYPos, bStandPos, m_fOffsetXPos, m_fOffsetYPos);
        }

        /// <summary>
        /// Maps markType to its mark class, hands it the agent and both positions, and draws it.
        /// Any markType not listed leaves pMark null, so SetDrawer throws.
        /// </summary>
        private void GenerateMarkPDF(GlobalData.MARKTYPE markType, float fXPos, float fYPos, bool bStandPos, float fOffsetXPos, float fOffsetYPos)
        {
            CBaseMark pMark = null;

            switch (markType)
            {
                case GlobalData.MARKTYPE.StandardMarkInfo:
                    pMark = new CStandardMark(m_pMarkInfo);
                    break;
                case GlobalData.MARKTYPE.FileAndCurrentTimeInfo:
                    pMark = new CFileAndTimeMark(m_pMarkInfo);
                    break;
                case GlobalData.MARKTYPE.RipInfoMark:
                    pMark = new CRipInfoMark(m_pMarkInfo);
                    break;
                case GlobalData.MARKTYPE.CommentInfo:
                    pMark = new CCommentsMark(m_pMarkInfo);
                    break;
                case GlobalData.MARKTYPE.ColorBarInfo:
                    pMark = new CColorBarMark(m_pMarkInfo);
                    break;
                case GlobalData.MARKTYPE.CMYKCharInfo:
                    pMark = new CCMYKCharMark(m_pMarkInfo);
                    break;
                case GlobalData.MARKTYPE.ScrFileInfo:
                    pMark = new CSrcFileInfoMark(m_pMarkInfo);
                    break;
            }

            pMark.SetDrawer(m_pMark2PDF);
            pMark.SetXYPos(fXPos, fYPos);
            pMark.SetOffSetXYPos(bStandPos, fOffsetXPos, fOffsetYPos);

            // Draw gets a copy of the current box rather than m_bbox itself.
            // GlobalFunction.ComBineBox then combines that copy with m_bbox.
            float[] temp = new float[4];
            m_bbox.CopyTo(temp, 0);
            
            pMark.Draw(temp);
            GlobalFunction.ComBineBox(temp, m_bbox);

        }

    }
}
