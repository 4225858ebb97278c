/*
 * Chooses a font from the current culture and writes it into the PDF as a composite Type0 font
 * built from three objects: a font descriptor, a CIDFontType2 descendant that references it, and
 * the Type0 font that references the descendant. CFontInfo supplies the per-font name, encoding,
 * CID ordering, supplement, bounding box and width array as ready-made PDF text. Init must run
 * before WriteFont, which returns the object number of the Type0 font.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
namespace Beldevo.PDFMark
{
    /// <summary>
    /// Holds fixed PDF text fragments for each supported FontType; the strings are written into the
    /// font objects exactly as stored.
    /// </summary>
    public class CFontInfo
    {
        public CFontInfo()
        {

        }

        /// <summary>
        /// Only the five FontType values tested here are filled in; any other value leaves every
        /// property null.
        /// </summary>
        public void Init(FontType font)
        {
            if (font == FontType.FontSimSun)
            {
                FontName = "SimSun";
                Encoding = "GBK2K-H";
                Ordring = "(GB1)";
                Supplyment = "4";
                Box = "[0 -36 255 219]";
                // Width is a complete /W array that WriteDescendantFontObj writes exactly as
                // stored.
                Width = "/W[0[1000  307  370  442  567  562  527  610  339]9 10  474 11[ 523  505  338  475  338  434]17 26  562 27 28  438 29 31  705 32[ 444  548  550  550  550  550  550  550  550  550  430  550  550  550  550  550  550  550  550  550  550  450  550  550  550  550  550  550  474  433  474  506  600  339  500  500  450  450  450  450  500  450  438  500  450  500  560  450]80 81  500 82[ 450  450  450  450  500  500  500  500  500  500  470  358  470  405]22353 22354  562 22357[ 600]]";

            }
            else if (font == FontType.FontSimHei)
            {
                FontName = "SimHei";
                Encoding = "GBK2K-H";
                Ordring = "(GB1)";
                Supplyment = "4";
                Box = "[0 -36 255 219]";
                Width = "/W[0[1000  307  370  442  567  562  527  610  339]9 10  474 11[ 523  505  338  475  338  434]17 26  562 27 28  438 29 31  705 32[ 444  548  550  550  550  550  550  550  550  550  430  550  550  550  550  550  550  550  550  550  550  550  550  550  550  550  550  550  474  433  474  506  600  339  500  500  450  450  450  450  500  450  438  500  450  500  560  450]80 81  500 82[ 450  450  450  450  500  500  500  500  500  500  470  358  470  405]22353 22354  562 22357[ 600]]";
            }
            else if (font == FontType.FontBatang)
            {
                FontName = "Batang";
                Encoding = "KSCms-UHC-H";
                Ordring = "(Korea1)";
                Supplyment = "2";
                Box = "[0 -158 1024 882]";
                Width = "/W[0[1000  307  370  442  567  562  897  810  339]9 10  474 11[ 523  705  338  475  338  434]17 26  562 27 28  338 29 31  705 32[ 444  848  784  660  705  709  663  611  829  893  418  412  766  626  996  778  752  644  822  728  605  707  773  811 1000  747  720  707  474 1000  474  706  600  339  517  503  527  549  515  364  544  618  341  330  595  328  893  587]80 81  534 82[ 604  438  486  377  577  550  752  566  552  507  470  358  470  705]22353 22354  562 22357[ 600]]";

            }
            else if (font == FontType.FontBig5)
            {
                FontName = "MingLiU";
                Encoding = "HKscs-B5-H";
                Ordring = "(CNS1)";
                Supplyment = "4";
                Box = "[0 -204 1024 820]";
                Width = "/W[0[1000  307  370  442  567  562  897  810  339]9 10  474\t11[ 523  705  338  475  338  434]17 26  562 27 28  338 29 31  705 32 59  550 60[474 433  474  706  600  339  450  500  500  500  400  450  500  450  350  400  400  450  550  480]80 81  500 82[ 400  500  350  400  450  500  500  450  500  500  470  358  470  705]22353 22354  562 22357[ 600]]";
            }
            else if (font == FontType.FontCourier)
            {
                // FontCourier produces the base font name Tahoma, using the GB1 ordering and the
                // GBK2K-H encoding.
                FontName = "Tahoma";
                Encoding = "GBK2K-H";
                Ordring = "(GB1)";
                Supplyment = "4";
                Box = "[-1228 -424 2741 2118]";
                Width = "/W[0[1000  307  370  442  567  562  897  810  339]9 10  474\t11[ 523  705  338  475  338  434]17 26  562 27 28  338 29 31  705 32[ 444  848\t624  560  635  679  563  511  699  763  388  372  636  526  856  708  722  534\t742  628  535  607  723  681  900  647  620  607  474  433  474  706  600  339\t517  543  467  569  545  334  534  588  331  300  525  258  853  577]80 81  554\t82[ 524  380  456  377  577  550  752  566  552  507  470  358  470  705]22353 22354  562 22357[ 600]]";
            }
        }

        public string FontName { get; private set; }
        public string Box { get; private set; }
        public string Width { get; private set; }
        public string Encoding { get; private set; }
        public string Ordring { get; private set; }
        public string Supplyment { get; private set; }
    }

    public class CPDFFont
    {
        private IWritePDF _w;
        private FontType _font;
        private CFontInfo _fontinfo;

        /// <summary>
        /// The LCID is formatted as four upper-case hex digits, so 2052 becomes "0804" and selects
        /// SimSun, 1028 becomes "0404" (Big5) and 1042 becomes "0412" (Batang). Every other culture
        /// falls back to FontCourier.
        /// </summary>
        public CPDFFont()
        {
            //Determine the font according to the language
            string curlangID = CultureInfo.CurrentCulture.LCID.ToString("X4");

            switch (curlangID)
            {
                case "0804":
                    _font = FontType.FontSimSun;
                    break;
                case "0404":
                    _font = FontType.FontBig5;
                    break;
                case "0412":
                    _font = FontType.FontBatang;
                    break;
                default:
                    _font = FontType.FontCourier;
                    break;
            }
        }

        /// <summary>
        /// The name is used only when the culture already chose SimSun: an exact, case-sensitive
        /// "SimHei" switches to SimHei, and any other name, null or empty is ignored.
        /// </summary>
        public CPDFFont(string fontname)
            :this()
        {
            if (string.IsNullOrEmpty(fontname))
                return;
            if (_font == FontType.FontSimSun)
            {
                if (fontname.Equals("SimHei"))
                    _font = FontType.FontSimHei;
            }
        }

        /// <summary>
        /// Must be called before WriteFont; until then _w and _fontinfo are null.
        /// </summary>
        public void Init(IWritePDF w)
        {
            _w = w;
            _fontinfo = new CFontInfo();
            _fontinfo.Init(_font);
        }

        /// <summary>
        /// The writing order follows the references: the descriptor comes first because the
        /// descendant points to it, and the descendant comes before the Type0 font that points to
        /// it.
        /// </summary>
        public int WriteFont()
        {
            int objnum_fontdescriptor = this.WriteFontDescriptorObj();
            int objnum_descendantfont = this.WriteDescendantFontObj(objnum_fontdescriptor);
            int objnum_font = this.WriteFontObj(objnum_descendantfont);
            return objnum_font;
        }

        /// <summary>
        /// Text the font object
        /// </summary>
        /// <param name="obj_descendantfont">object number of descendant font</param>
        /// <returns>object number of font object</returns>
        private int WriteFontObj(int obj_descendantfont)
        {
            string desendants = string.Format("[{0} 0 R]", obj_descendantfont);

            // Passes the number one past the descendant's, so the three objects are meant to be
            // consecutive, for example 10, 11 and 12.
            int objnum = _w.BeginObj(obj_descendantfont + 1);

            StringBuilder buf = new StringBuilder();

            buf.AppendLine("<</Type /Font");
            buf.AppendLine("/Subtype /Type0");
            buf.Append("/BaseFont ");
            string fontname = string.Format("/{0}", _fontinfo.FontName);
            buf.AppendLine(fontname);
            buf.Append("/Encoding ");
            string encoding = string.Format("/{0}", _fontinfo.Encoding);
            buf.AppendLine(encoding);
            buf.Append("/DescendantFonts ");
            buf.AppendLine(desendants);
            buf.AppendLine(">>");

            _w.WriteContent(buf.ToString());
            _w.EndObj();

            return objnum;
        }

        /// <summary>
        /// Text the font descriptor object.
        /// </summary>
        /// <returns>The object number of the font descriptor obj.</returns>
        private int WriteFontDescriptorObj()
        {
            int objnum = _w.BeginObj();
            StringBuilder buf = new StringBuilder();

            buf.AppendLine("<</Type /FontDescriptor");
            buf.Append("/FontName ");
            string fontname = string.Format("/{0}", _fontinfo.FontName);
            buf.AppendLine(fontname);
            buf.Append("/FontFamily ");
            fontname = string.Format("({0})", _fontinfo.FontName);
            buf.AppendLine(fontname);
            buf.AppendLine("/FontStretch /Normal");
            // Weight, ascent, descent, flags and the other metrics are the same for every font;
            // only the name and FontBBox vary.
            buf.AppendLine("/FontWeight 400");
            buf.AppendLine("/CapHeight 0");
            buf.AppendLine("/Ascent 859");
            buf.AppendLine("/Descent -140");
            buf.AppendLine("/Flags 4");
            buf.Append("/FontBBox ");
            buf.AppendLine(_fontinfo.Box);
            buf.AppendLine("/ItalicAngle 0");
            buf.AppendLine("/StemV 0");
            buf.AppendLine(">>");

            _w.WriteContent(buf.ToString());
            _w.EndObj();

            return objnum;

        }

        /// <summary>
        /// Text the descendant object.
        /// </summary>
        /// <param name="obj_fontdescriptor">The object number of the font descriptor.</param>
        /// <returns>The object number of the descendant font object of the font object just been wrote.</returns>
        private int WriteDescendantFontObj(int obj_fontdescriptor)
        {
            string fontdescriptor = string.Format("{0} 0 R", obj_fontdescriptor);
            // Asks for the number following the descriptor's object, continuing the consecutive
            // numbering.
            int objnum = _w.BeginObj(obj_fontdescriptor + 1);
            StringBuilder buf = new StringBuilder();

            buf.AppendLine("<</Type /Font");
            buf.AppendLine("/Subtype /CIDFontType2");
            buf.Append("/BaseFont ");
            string fontname = string.Format("/{0}", _fontinfo.FontName);
            buf.AppendLine(fontname);
            buf.Append("/FontDescriptor ");
            buf.AppendLine(fontdescriptor);
            buf.AppendLine("/CIDSystemInfo");
            buf.Append("<</Supplement ");
            buf.AppendLine(_fontinfo.Supplyment);
            buf.Append("/Ordering ");
            buf.AppendLine(_fontinfo.Ordring);
            buf.AppendLine("/Registry (Adobe)");
            buf.AppendLine(">>");
            // DW 1000 is the width used for any CID that the /W array does not list.
            buf.AppendLine("/DW 1000");
            // Width is appended without a line break; it ends with "]", so the closing >> follows
            // it directly.
            buf.Append(_fontinfo.Width);
            buf.AppendLine(">>");

            _w.WriteContent(buf.ToString());
            _w.EndObj();

            return objnum;
        }
    }
}
