// Part of the RIP stand-in (RipFace.cs): the ticket (a PostScript dictionary as DictString writes it),
// the pages to rip (a file's page, or a sheet's pages placed by their CTM), and their rasters: filled
// rectangles of the content streams (re/f under cm, q/Q) in their colours (k, g, rg, and sc/scn on
// Separation spaces), each fill knocking out the colours it doesn't have; 8-bit panes carry the
// tint, 1-bit panes an 8x8 ordered dither of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace Beldevo.RIP
{
    /// <summary>Reads a ticket: dictionaries (Hashtable, keys without '/'), arrays, names, strings, numbers.</summary>
    internal class RipTicket
    {
        private readonly string _text;
        private int _pos;

        private RipTicket(string text)
        {
            _text = text ?? "<<>>";
        }

        public static object Parse(string text)
        {
            return new RipTicket(text).Read();
        }

        // the ticket's keys (RipDictKey) under their first name: several names stand for one key; the
        // separation names of the RIP's PostScript device (rip_cyan...) are the process colours
        private static readonly Dictionary<string, string> _names = typeof(Beldevo.Workflow.Process.RIP.Ticket.RipDictKey)
            .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).OrderBy(o => o.MetadataToken)
            .GroupBy(o => Convert.ToInt32(o.GetValue(null))).SelectMany(g => g.Select(o => new { o.Name, First = g.First().Name }))
            .Select(o => new { o.Name, First = o.Name.StartsWith("rip_") && o.Name.Length > 4 && "cyan magenta yellow black".Contains(o.Name.Substring(4))
                ? char.ToUpper(o.Name[4]) + o.Name.Substring(5) : o.First })
            .ToDictionary(o => o.Name, o => o.First);

        private static string Canonical(string name)
        {
            string first;
            return _names.TryGetValue(name, out first) ? first : name;
        }

        public static float[] Floats(object value)
        {
            var list = value as IList;
            return list == null ? null : list.Cast<object>().Select(o => Convert.ToSingle(o, CultureInfo.InvariantCulture)).ToArray();
        }

        private void Skip()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        private object Read()
        {
            Skip();
            if (string.CompareOrdinal(_text, _pos, "<<", 0, 2) == 0)
            {
                _pos += 2;
                var dict = new Hashtable();
                for (Skip(); string.CompareOrdinal(_text, _pos, ">>", 0, 2) != 0; Skip())
                {
                    object key = Read();
                    dict[key is Name ? ((Name)key).Text : key.ToString()] = Read();
                }
                _pos += 2;
                return dict;
            }
            char c = _text[_pos];
            if (c == '[')
            {
                _pos++;
                var list = new ArrayList();
                for (Skip(); _text[_pos] != ']'; Skip())
                    list.Add(Read());
                _pos++;
                return list.ToArray();
            }
            if (c == '(')
                return ReadString();
            int start = c == '/' ? ++_pos : _pos;
            while (_pos < _text.Length && !char.IsWhiteSpace(_text[_pos]) && "[]<>()/".IndexOf(_text[_pos]) < 0)
                _pos++;
            string token = _text.Substring(start, _pos - start);
            if (c == '/')
                return new Name { Text = Canonical(token) };
            double number;
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number == Math.Floor(number) && token.IndexOf('.') < 0 ? (object)(int)number : (float)number;
            return token == "true" ? true : token == "false" ? false : null;
        }

        private string ReadString()
        {
            var sb = new StringBuilder();
            int depth = 0;
            for (_pos++; ; _pos++)
            {
                char c = _text[_pos];
                if (c == '\\')
                    c = _text[++_pos];
                else if (c == '(')
                    depth++;
                else if (c == ')' && depth-- == 0)
                    break;
                sb.Append(c);
            }
            _pos++;
            return sb.ToString();
        }

        /// <summary>A name (/Cyan) of the ticket.</summary>
        public struct Name
        {
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }
    }

    internal class RipSource
    {
        public string File;
        public int PageNo = 1;
        public double[] CTM = { 1, 0, 0, 1, 0, 0 };
    }

    /// <summary>One output page: its box (points) and the PDF pages placed on it.</summary>
    internal class RipPage
    {
        public readonly List<RipSource> Sources = new List<RipSource>();
        public double[] BBox;
        public int LogicPage = 1;

        public static RipPage FromFile(string file, int pageNo)
        {
            var page = new RipPage { LogicPage = pageNo };
            page.Sources.Add(new RipSource { File = file, PageNo = pageNo });
            return page;
        }

        /// <summary>/Sheet &lt;&lt; /BBox [..] /PageNumber n /Pages [&lt;&lt; /FileName (..) /PageNumber n /CTM [..] &gt;&gt;] &gt;&gt;</summary>
        public static RipPage FromSheet(IDictionary sheet)
        {
            var page = new RipPage();
            if (sheet.Contains("PageNumber"))
                page.LogicPage = Convert.ToInt32(sheet["PageNumber"]);
            float[] box = RipTicket.Floats(sheet["BBox"]);
            if (box != null)
                page.BBox = box.Select(o => (double)o).ToArray();
            foreach (IDictionary p in (IList)sheet["Pages"] ?? new object[0])
            {
                float[] ctm = RipTicket.Floats(p["CTM"]);
                page.Sources.Add(new RipSource
                {
                    File = (string)p["FileName"],
                    PageNo = p.Contains("PageNumber") ? Convert.ToInt32(p["PageNumber"]) : 1,
                    CTM = ctm == null ? new double[] { 1, 0, 0, 1, 0, 0 } : ctm.Select(o => (double)o).ToArray(),
                });
            }
            return page;
        }
    }

    /// <summary>The raster of a page: its filled rectangles (device pixels) and their colours.</summary>
    internal class RipRaster
    {
        private class Fill
        {
            public int X0, Y0, X1, Y1;
            public Dictionary<string, double> Tints;
        }

        private class State
        {
            public double[] CTM;
            public Dictionary<string, double> Color = new Dictionary<string, double>();
            public string Space = "DeviceGray";

            public State Clone()
            {
                return new State { CTM = CTM, Color = new Dictionary<string, double>(Color), Space = Space };
            }
        }

        private static readonly int[] Bayer =
        {
            0, 32, 8, 40, 2, 34, 10, 42, 48, 16, 56, 24, 50, 18, 58, 26, 12, 44, 4, 36, 14, 46, 6, 38,
            60, 28, 52, 20, 62, 30, 54, 22, 3, 35, 11, 43, 1, 33, 9, 41, 51, 19, 59, 27, 49, 17, 57, 25,
            15, 47, 7, 39, 13, 45, 5, 37, 63, 31, 55, 23, 61, 29, 53, 21,
        };

        private readonly List<Fill> _fills = new List<Fill>();

        public readonly Dictionary<string, float[]> Spots = new Dictionary<string, float[]>();
        public readonly int Width, Height;

        public static int PageCount(string file)
        {
            using (var doc = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                return doc.PageCount;
        }

        public RipRaster(RipPage page, float resX, float resY)
        {
            double sx = resX / 72.0, sy = resY / 72.0;
            double[] box = page.BBox;
            foreach (var source in page.Sources)
            {
                using (var doc = PdfReader.Open(source.File, PdfDocumentOpenMode.Import))
                {
                    PdfPage pdf = doc.Pages[source.PageNo - 1];
                    PdfRectangle crop = pdf.Elements.ContainsKey("/CropBox") ? pdf.CropBox : pdf.MediaBox;
                    if (box == null)
                        box = new[] { crop.X1, crop.Y1, crop.X2, crop.Y2 };
                    // page space -> device pixels: the source's CTM, then the box flipped to rows from the top
                    double[] device = Multiply(source.CTM, new[] { sx, 0, 0, -sy, -box[0] * sx, box[3] * sy });
                    Interpret(pdf, device);
                }
            }
            Width = Math.Max(1, (int)Math.Ceiling((box[2] - box[0]) * sx));
            Height = Math.Max(1, (int)Math.Ceiling((box[3] - box[1]) * sy));
        }

        private static PdfItem Resolve(PdfItem item)
        {
            var r = item as PdfReference;
            return r != null ? r.Value : item;
        }

        private static double[] Multiply(double[] m, double[] n)
        {
            return new[]
            {
                m[0] * n[0] + m[1] * n[2], m[0] * n[1] + m[1] * n[3],
                m[2] * n[0] + m[3] * n[2], m[2] * n[1] + m[3] * n[3],
                m[4] * n[0] + m[5] * n[2] + n[4], m[4] * n[1] + m[5] * n[3] + n[5],
            };
        }

        private static double Number(CObject o)
        {
            var i = o as CInteger;
            return i != null ? i.Value : ((CReal)o).Value;
        }

        // the Separation spaces of the page's resources: name -> (spot, its full tint in CMYK)
        private Dictionary<string, string> SeparationSpaces(PdfPage pdf)
        {
            var map = new Dictionary<string, string>();
            PdfDictionary spaces = pdf.Resources.Elements.GetDictionary("/ColorSpace");
            if (spaces == null)
                return map;
            foreach (string key in spaces.Elements.Keys)
            {
                var cs = Resolve(spaces.Elements[key]) as PdfArray;
                if (cs == null || cs.Elements.Count < 4 || cs.Elements.GetName(0) != "/Separation")
                    continue;
                string spot = cs.Elements.GetName(1).TrimStart('/').Replace("#20", " ");
                var func = Resolve(cs.Elements[3]) as PdfDictionary;
                PdfArray c1 = func == null ? null : func.Elements.GetArray("/C1");
                Spots[spot] = Enumerable.Range(0, 4).Select(i => c1 != null && i < c1.Elements.Count ? (float)c1.Elements.GetReal(i) : 0f).ToArray();
                map[key.TrimStart('/')] = spot;
            }
            return map;
        }

        private static Dictionary<string, double> DeviceColor(string space, double[] v)
        {
            var c = new Dictionary<string, double>();
            if (space == "DeviceCMYK" && v.Length >= 4)
            {
                c["Cyan"] = v[0];
                c["Magenta"] = v[1];
                c["Yellow"] = v[2];
                c["Black"] = v[3];
            }
            else if (space == "DeviceRGB" && v.Length >= 3)
            {
                double k = 1 - v.Max();
                c["Black"] = k;
                if (k < 1)
                {
                    c["Cyan"] = (1 - v[0] - k) / (1 - k);
                    c["Magenta"] = (1 - v[1] - k) / (1 - k);
                    c["Yellow"] = (1 - v[2] - k) / (1 - k);
                }
            }
            else if (v.Length >= 1)
            {
                c["Black"] = 1 - v[0];
            }
            return c;
        }

        private void Interpret(PdfPage pdf, double[] device)
        {
            Dictionary<string, string> separations = SeparationSpaces(pdf);
            var stack = new Stack<State>();
            var state = new State { CTM = device };
            var path = new List<double[]>();
            foreach (CObject obj in ContentReader.ReadContent(pdf))
            {
                var op = obj as COperator;
                if (op == null)
                    continue;
                double[] v = op.Operands.OfType<CObject>().Where(o => o is CInteger || o is CReal).Select(Number).ToArray();
                switch (op.OpCode.Name)
                {
                    case "q":
                        stack.Push(state.Clone());
                        break;
                    case "Q":
                        if (stack.Count > 0)
                            state = stack.Pop();
                        break;
                    case "cm":
                        state.CTM = Multiply(v, state.CTM);
                        break;
                    case "k":
                        state.Color = DeviceColor("DeviceCMYK", v);
                        break;
                    case "g":
                        state.Color = DeviceColor("DeviceGray", v);
                        break;
                    case "rg":
                        state.Color = DeviceColor("DeviceRGB", v);
                        break;
                    case "cs":
                        state.Space = ((CName)op.Operands[0]).Name.TrimStart('/');
                        break;
                    case "sc":
                    case "scn":
                        string spot;
                        state.Color = separations.TryGetValue(state.Space, out spot)
                            ? new Dictionary<string, double> { { spot, v.Length > 0 ? v[0] : 1 } }
                            : DeviceColor(state.Space, v);
                        break;
                    case "re":
                        path.Add(Transform(state.CTM, v));
                        break;
                    case "f":
                    case "F":
                    case "f*":
                    case "B":
                    case "B*":
                    case "b":
                    case "b*":
                        foreach (double[] r in path)
                            _fills.Add(new Fill { X0 = (int)r[0], Y0 = (int)r[1], X1 = (int)r[2], Y1 = (int)r[3], Tints = state.Color });
                        path.Clear();
                        break;
                    case "n":
                    case "S":
                    case "s":
                        path.Clear();
                        break;
                }
            }
        }

        // a rectangle (x y w h) to device pixels: its corners' bounds
        private static double[] Transform(double[] m, double[] r)
        {
            var xs = new List<double>();
            var ys = new List<double>();
            foreach (double x in new[] { r[0], r[0] + r[2] })
            {
                foreach (double y in new[] { r[1], r[1] + r[3] })
                {
                    xs.Add(m[0] * x + m[2] * y + m[4]);
                    ys.Add(m[1] * x + m[3] * y + m[5]);
                }
            }
            return new[] { Math.Round(xs.Min()), Math.Round(ys.Min()), Math.Round(xs.Max()), Math.Round(ys.Max()) };
        }

        /// <summary>
        /// Writes the rows of a colour (width pixels each, bits per pixel) to buf; true when no ink.
        /// </summary>
        public unsafe bool FillRows(string color, int bits, int width, byte* buf)
        {
            var tone = new byte[Width * Height];
            foreach (Fill f in _fills)
            {
                double t;
                byte value = (byte)Math.Round(255 * Math.Max(0, Math.Min(1, f.Tints.TryGetValue(color, out t) ? t : 0)));
                for (int y = Math.Max(0, f.Y0); y < Math.Min(Height, f.Y1); y++)
                {
                    for (int x = Math.Max(0, f.X0); x < Math.Min(Width, f.X1); x++)
                        tone[y * Width + x] = value;
                }
            }
            int pitch = width * bits / 8;
            bool blank = true;
            for (int y = 0; y < Height; y++)
            {
                byte* row = buf + y * pitch;
                for (int i = 0; i < pitch; i++)
                    row[i] = 0;
                for (int x = 0; x < Width; x++)
                {
                    byte value = tone[y * Width + x];
                    if (value == 0)
                        continue;
                    blank = false;
                    if (bits == 8)
                        row[x] = value;
                    else if (value * 64 > Bayer[(y % 8) * 8 + x % 8] * 255 + 127)
                        row[x >> 3] |= (byte)(0x80 >> (x & 7));
                }
            }
            return blank;
        }
    }
}
