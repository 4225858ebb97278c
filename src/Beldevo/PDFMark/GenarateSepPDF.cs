/*
 * Produces a separation PDF with one page per colour separation. Each drawing call becomes PDF
 * operators that are copied into the pages of the separations it applies to. SetSep creates the
 * pages and must run before SetMediaBox or any drawing or colour call. SetFile opens the output
 * and writes the font, and CloseFile writes the catalog, the page tree and every page. Pen and
 * brush each keep a routing mode set by the last colour call, and every draw call consults that
 * mode to pick which separation pages receive its operators.
 */
using System.Drawing;
using System.Text;

namespace Beldevo.PDFMark
{
    public class GenarateSepPDF : WritePDF, IGenerateAgent
    {
        /// <summary>
        /// One page per separation, in the order SetSep received the names; _sepcount mirrors its
        /// length.
        /// </summary>
        private CSepPDFPage[] _seppages;
        /// <summary>
        /// Page that receives brush output while m_nBrush is 2; chosen by SetBrushSpot.
        /// </summary>
        private CSepPDFPage _curpage;
        /// <summary>
        /// Page that receives pen output while m_nPen is 2; chosen by SetPenSpot.
        /// </summary>
        private CSepPDFPage _curpenpage;

        private int _obj_font;
        private int _obj_pages;
        private string _fontname;

        
        /// <summary>
        /// Set to 0 by SetPenColor (all separations), 1 by SetPenCMYK (Cyan, Magenta, Yellow and
        /// Black only) and 2 by SetPenSpot (_curpenpage only); it starts at 0. DrawRc, DrawCircle,
        /// DrawLine and SetPenWidth read it.
        /// </summary>
        private int m_nPen; 
        /// <summary>
        /// Set to 0 by SetBrushColor, 1 by SetBrushCMYK and 2 by SetBrushSpot, with the same
        /// meanings as m_nPen. DrawTxt, FillRc and FillCircle read it.
        /// </summary>
        private int m_nBrush; 
        
        private int _sepcount;

        public GenarateSepPDF()
        {
        }
        public GenarateSepPDF(string fontname)
        {
            _fontname = fontname;
        }

        public void SetFile(string filename)
        {
            // The font object is written right after the file begins, and its number is kept for
            // every page's /Font resource.
            BeginFile(filename);
            CPDFFont font = new CPDFFont(_fontname);
            font.Init(this);
            _obj_font = font.WriteFont();
        }

        public void CloseFile()
        {
            // The catalog takes the current xref count as its object number and the page tree the
            // next one. Kids advance by two because each separation page is expected to emit two
            // objects, its content stream and then its page dictionary. With a count of 5 and
            // three separations, the catalog is 5, pages is 6, content streams are 7, 9 and 11,
            // and kids are 8, 10 and 12.
            _Root = _xref.Count;
            _obj_pages = _Root + 1;

            //pages obj
            CCatlogAndPages pages = new CCatlogAndPages(_Root, _obj_pages);
            pages.Init(this);
            int[] kids = new int[_sepcount];
            for (int i = 0; i < _sepcount; i++)
                kids[i] = _obj_pages + (i + 1) * 2;
            pages.WriteCatlogAndPages(kids);

            //page obj
            for (int i = 0; i < _sepcount; i++)
            {
                _seppages[i].SetPages(kids);
                _seppages[i].WritePage(_obj_pages, _obj_font);
            }

            EndFile();
        }
        public void SetMediaBox(float[] box)
        {
            // Copies the same box into every separation page, so it affects only the pages SetSep
            // has already created.
            for (int i = 0; i < _sepcount; i++)
                _seppages[i].SetMediaBox(box);
        }

        public void SetSep(string vecSep)
        {
            // Empty entries are dropped by the split, so an empty string gives zero separations.
            string[] seps = GlobalFunction.UnFormatMarkComponent(vecSep);
            _sepcount = seps.Length;
            _seppages = new CSepPDFPage[_sepcount];
            for (int i = 0; i < _sepcount; i++)
            {
                _seppages[i] = new CSepPDFPage(this);
                _seppages[i].SepName = seps[i];

                // Only separations other than Cyan, Magenta, Yellow and Black get a spot colour
                // object, registered with C, M and Y at 0 and K at 1.
                if (!GlobalFunction.IsCMYKSep(seps[i]))
                    AddSpotColor(seps[i], 0.0f, 0.0f, 0.0f, 1.0f);
            }
        }

        public bool DrawTxt(RectangleF ClipRc, float fUnit, string str)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("BT");
            // fUnit is the font size given to /F1. The text matrix only translates, placing the
            // text origin at the rectangle's X and Y, and the rectangle's size is not used.
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "/F1 {0:f2} Tf", fUnit);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 {0:f2} {1:f2} Tm", ClipRc.X, ClipRc.Y);
            sb.AppendLine(strfmt);
            // Backslashes are escaped before parentheses because the reverse order would double
            // the backslashes just inserted. For example, a(b\c becomes a\(b\\c inside the literal
            // string.
            strfmt = string.Format("({0}) Tj", (str ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"));
            sb.AppendLine(strfmt);
            sb.AppendLine("ET");

            // In spot mode the text goes only to the selected page. Otherwise it goes to every
            // separation, skipping non-process ones in CMYK mode.
            if (2 == m_nBrush)
            {
                _curpage.WriteContent(sb.ToString());
                return true;
            }
            for (int i = 0; i < _sepcount; i++)
            {
                if (1 == m_nBrush)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }
                _seppages[i].WriteContent(sb.ToString());
            }
            return true;
        }
        public bool DrawRc(PointF pLB, float fWidth, float fHeight)
        {
            // pLB is the lower-left corner, and re followed by S strokes the outline with the
            // current pen colour and width.
            StringBuilder sb = new StringBuilder();
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:f2} {1:f2} {2:f2} {3:f2} re", pLB.X, pLB.Y, fWidth, fHeight);
            sb.AppendLine(strfmt);
            sb.AppendLine("S");

            // Routing follows the pen mode here, while FillRc and DrawTxt follow the brush mode.
            if (2 == m_nPen)
            {
                _curpenpage.WriteContent(sb.ToString());
                return true;
            }
            for (int i = 0; i < _sepcount; i++)
            {
                if (1 == m_nPen)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }
                _seppages[i].WriteContent(sb.ToString());
            }
            return true;
        }
        public bool FillRc(PointF pLB, float fWidth, float fHeight)
        {
            StringBuilder sb = new StringBuilder();
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:f2} {1:f2} {2:f2} {3:f2} re", pLB.X, pLB.Y, fWidth, fHeight);
            sb.AppendLine(strfmt);
            sb.AppendLine("f");


            if( 2 == m_nBrush )
            {
                _curpage.WriteContent(sb.ToString());
                return true;
            }
            for (int i=0;i<_sepcount;i++)
            {
                if (1 == m_nBrush)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }
                _seppages[i].WriteContent(sb.ToString());
            }
            return true;
        }
        public bool DrawCircle(RectangleF bRc)
        {
            // A width or height within MINFLOAT of zero returns false and writes nothing; every
            // other drawing method here returns true.
            if ((bRc.Height < GlobalData.MINFLOAT && bRc.Height > (-GlobalData.MINFLOAT))
                || (bRc.Width < GlobalData.MINFLOAT && bRc.Width > (-GlobalData.MINFLOAT)))
                return false;
            float brdwidthLeft = bRc.X;
            float brdhLower = bRc.Y;
            float brdwidthRight = bRc.X + bRc.Width;
            float brdhUpper = bRc.Y + bRc.Height;
            // Control points sit this fraction of the half-width and half-height in from the box
            // corners. For a 100 by 50 box, a_wd is about 22.39 and a_hd about 11.19.
            float a_wd = (float)((bRc.Width * 0.44771525037) / 2);
            float a_hd = (float)((bRc.Height * 0.44771525037) / 2);

            StringBuilder sb = new StringBuilder();
            // The path starts at the middle of the right edge, and four curves pass through the
            // bottom, left and top midpoints back to the start. h closes it and S strokes it,
            // giving an elliptical outline inscribed in bRc.
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} m", brdwidthRight, (brdhUpper + brdhLower) / 2);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                brdwidthRight, brdhLower + a_hd, brdwidthRight - a_wd, brdhLower, (brdwidthLeft + brdwidthRight) / 2, brdhLower);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                brdwidthLeft + a_wd, brdhLower, brdwidthLeft, brdhLower + a_hd, brdwidthLeft, (brdhUpper + brdhLower) / 2);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                brdwidthLeft, brdhUpper - a_hd, brdwidthLeft + a_wd, brdhUpper, (brdwidthLeft + brdwidthRight) / 2, brdhUpper);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c",
                brdwidthRight - a_wd, brdhUpper, brdwidthRight, brdhUpper - a_hd, brdwidthRight, (brdhUpper + brdhLower) / 2);
            sb.AppendLine(strfmt);
            sb.AppendLine("h S");

            if (2 == m_nPen)
            {
                _curpenpage.WriteContent(sb.ToString());
                return true;
            }
            for (int i = 0; i < _sepcount; i++)
            {
                if (1 == m_nPen)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }
                _seppages[i].WriteContent(sb.ToString());
            }
            return true;
        }

        public bool FillCircle(PointF CenterPt, float fRad)
        {
            // The centre and radius become a bounding box. For centre (50, 50) and radius 10,
            // bLean and tLean are 40 and bLeanhalf and tLeanhalf are 60.
            float bLean = CenterPt.X - fRad;
            float tLean = CenterPt.Y - fRad;
            float bLeanhalf = CenterPt.X + fRad;
            float tLeanhalf = CenterPt.Y + fRad;
            // The full radius equals half the box width, so the offset matches DrawCircle's; for
            // radius 10 it is about 4.48. A radius of 0 collapses every point onto the centre.
            float wd = (float)((float)fRad * 0.44771525037);
            float ht = (float)((float)fRad * 0.44771525037);

            StringBuilder sb = new StringBuilder();
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} m", bLeanhalf, (tLeanhalf + tLean) / 2f);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c", bLeanhalf, tLean + ht, bLeanhalf - wd, tLean, (bLean + bLeanhalf) / 2f, tLean);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c", bLean + wd, tLean, bLean, tLean + ht, bLean, (tLeanhalf + tLean) / 2f);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c", bLean, tLeanhalf - ht, bLean + wd, tLeanhalf, (bLean + bLeanhalf) / 2f, tLeanhalf);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} c", bLeanhalf - wd, tLeanhalf, bLeanhalf, tLeanhalf - ht, bLeanhalf, (tLeanhalf + tLean) / 2f);
            sb.AppendLine(strfmt);
            // f fills the closed path with the current brush colour instead of stroking it.
            sb.AppendLine("f");


            if (2 == m_nBrush)
            {
                _curpage.WriteContent(sb.ToString());
                return true;
            }
            for (int i = 0; i < _sepcount; i++)
            {
                if (1 == m_nBrush)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }

                _seppages[i].WriteContent(sb.ToString());
            }
            return true;
        }

        public bool DrawLine(PointF p1, PointF p2)
        {
            StringBuilder sb = new StringBuilder();
            // n discards any unfinished path, so the stroke covers only the segment from p1 to p2.
            sb.AppendLine("n");
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:f2} {1:f2} m", p1.X, p1.Y);
            sb.AppendLine(strfmt);
            strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:f2} {1:f2} l", p2.X, p2.Y);
            sb.AppendLine(strfmt);
            sb.AppendLine("S");

            if (2 == m_nPen)
            {
                _curpenpage.WriteContent(sb.ToString());
                return true;
            }
            for (int i = 0; i < _sepcount; i++)
            {
                if (1 == m_nPen)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }
                _seppages[i].WriteContent(sb.ToString());
            }
            return true;
        }

        public void SetPenWidth(float fWidth)
        {
            // Negative widths are ignored, and zero is passed through.
            if (fWidth < 0) return;
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:f2} w\r\n", fWidth);

            if (2 == m_nPen)
            {
                _curpenpage.WriteContent(strfmt);
            }

            for (int i = 0; i < _sepcount; i++)
            {
                if (1 == m_nPen)
                {
                    if (!GlobalFunction.IsCMYKSep(_seppages[i].SepName))
                        continue;
                }
                _seppages[i].WriteContent(strfmt);
            }
        }
        

        public void SetPenColor(float all)
        {
            // Values outside 0 to 1 are ignored and leave the mode unchanged. The value is written
            // inverted as a /CS1 tint on every separation, so all = 0.3 writes 0.700.
            if (all > 1.0f || all < 0.0f) return;
            m_nPen = 0;
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "/CS1 CS {0:f3} SC\r\n", 1.0f - all);

            for (int i = 0; i < _sepcount; i++)
                _seppages[i].WriteContent(strfmt);
        }
        public void SetPenCMYK(float C, float M, float Y, float K)
        {
            // Any component outside 0 to 1 rejects the whole call. Each process separation gets
            // the inverse of its own component, so C = 0.2 writes 0.800 on the Cyan page. Spot
            // separations get no colour operator, and while the mode stays 1 the draw calls skip
            // them.
            if (C > 1.0f || C < 0.0f || M > 1.0f || M < 0.0f || Y > 1.0f || Y < 0.0f || K > 1.0f || K < 0.0f)
                return;
            m_nPen = 1;
            string strfmt;
            
            for (int i = 0; i < _sepcount; i++)
            {
                if (_seppages[i].SepName == "Cyan")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 CS {0:f3} SC\r\n", 1.0f - C);
                    _seppages[i].WriteContent(strfmt);
                }
                else if (_seppages[i].SepName == "Magenta")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 CS {0:f3} SC\r\n", 1.0f - M);
                    _seppages[i].WriteContent(strfmt);
                }
                else if (_seppages[i].SepName == "Yellow")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 CS {0:f3} SC\r\n", 1.0f - Y);
                    _seppages[i].WriteContent(strfmt);
                }
                else if (_seppages[i].SepName == "Black")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 CS {0:f3} SC\r\n", 1.0f - K);
                    _seppages[i].WriteContent(strfmt);
                }
            }
        }

        public void SetBrushColor(float all)
        {
            // Same as SetPenColor, but the lower-case cs and sc operators set the fill colour
            // instead of the stroke colour.
            if (all > 1.0f || all < 0.0f) return;
            m_nBrush = 0;
            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "/CS1 cs {0:f3} sc\r\n", 1.0f - all);

            for (int i = 0; i < _sepcount; i++)
                _seppages[i].WriteContent(strfmt);
        }
        public void SetBrushCMYK(float C, float M, float Y, float K)
        {
            // Fill counterpart of SetPenCMYK, using cs and sc.
            if (C > 1.0 || C < 0.0 || M > 1.0 || M < 0.0 || Y > 1.0 || Y < 0.0 || K > 1.0 || K < 0.0)
                return;
            m_nBrush = 1;
            string strfmt;
            
            for (int i = 0; i < _sepcount; i++)
            {
                if (_seppages[i].SepName == "Cyan")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 cs {0:f3} sc\r\n", 1.0f - C);
                    _seppages[i].WriteContent(strfmt);
                }
                else if (_seppages[i].SepName == "Magenta")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                       "/CS1 cs {0:f3} sc\r\n", 1.0f - M);
                    _seppages[i].WriteContent(strfmt);
                }
                else if (_seppages[i].SepName == "Yellow")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 cs {0:f3} sc\r\n", 1.0f - Y);
                    _seppages[i].WriteContent(strfmt);
                }
                else if (_seppages[i].SepName == "Black")
                {
                    strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "/CS1 cs {0:f3} sc\r\n", 1.0f - K);
                    _seppages[i].WriteContent(strfmt);
                }
            }
        }

        public void SetTransForm(ref System.Drawing.Drawing2D.Matrix mx)
        {
            // Elements gives the six affine values in the a b c d e f order that cm takes. Each is
            // rounded to two decimals, so a rotation term of 0.70711 is written as 0.71.
            float[] fMatrix = mx.Elements;

            string strfmt = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:f2} {1:f2} {2:f2} {3:f2} {4:f2} {5:f2} cm\r\n",
                fMatrix[0], fMatrix[1], fMatrix[2], fMatrix[3], fMatrix[4], fMatrix[5]);

            for (int i = 0; i < _sepcount; i++)
                _seppages[i].WriteContent(strfmt);
        }
        public void SaveTransForm()
        {
            // q and Q go to every separation regardless of pen or brush mode, so each page's
            // graphics state stack stays balanced only if every SaveTransForm has a matching
            // RestoreTransForm.
            for (int i = 0; i < _sepcount; i++)
                _seppages[i].WriteContent("q\r\n");
        }
        public void RestoreTransForm()
        {
            for (int i = 0; i < _sepcount; i++)
                _seppages[i].WriteContent("Q\r\n");
        }


        public void AddSpotColor(string spot, float C, float M, float Y, float K)
        {
            // Each call writes one spot colour object immediately through this writer.
            CPDFSpot ssp = new CPDFSpot(spot, C, M, Y, K);
            ssp.Init(this);
            ssp.WriteSpot();
        }

        public void SetBrushSpot(string name)
        {
            // A null or empty name leaves both the mode and the page unchanged.
            if (string.IsNullOrEmpty(name))
                return;
            m_nBrush = 2;
            // The first separation whose name matches exactly becomes the brush page. If none
            // matches, the page chosen earlier stays, or the first separation is used if there was
            // none.
            for (int i = 0; i < _sepcount; ++i)
            {
                if (_seppages[i].SepName == name)
                {
                    _curpage = _seppages[i];
                    break;
                }
            }
            if (_curpage == null) _curpage = _seppages[0];
                // 0.000 is the tint the 1 - value rule gives for a value of 1.0.
                _curpage.WriteContent("/CS1 cs 0.000 sc\r\n");
        }
        public void SetPenSpot(string name)
        {
            if(string.IsNullOrEmpty(name))
                return;
            // Mirrors SetBrushSpot for the pen, using the stroke operators CS and SC.
            m_nPen = 2;
            for (int i = 0; i < _sepcount; ++i)
            {
                if (_seppages[i].SepName == name)
                {
                    _curpenpage = _seppages[i];
                    break;
                }
            }
            if (_curpenpage == null) _curpenpage = _seppages[0];
            _curpenpage.WriteContent("/CS1 CS 0.000 SC\r\n");
        }
    }
}
