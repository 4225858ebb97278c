// Stand-in for MergeSep.dll's COM class MergeClass (IMerge), the other half of 005's partial
// MergeSepHandler: it merges separation films (<source_head>_pNNNN.pdf, pages begin..end by step)
// in groups of `group` films, each group overlaid onto one page, into <dest_head>_pNNNN.pdf beside
// the sources, with PDFsharp. Answers 0, or 1 when no source film exists.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Beldevo.Brabetra.Client.Handler
{
    partial class MergeSepHandler
    {
        class MergeClass : IMerge
        {
            private int _outFile;
            private string _sepList = string.Empty;

            public int Merge(string source_head, int source_begin, int source_end, int step, string dest_head,
                string sep_list, int group, string place_holder)
            {
                _sepList = sep_list ?? string.Empty;
                var films = new List<string>();
                for (int i = source_begin; i <= source_end; i += Math.Max(step, 1))
                {
                    string film = string.Format("{0}_p{1:D4}.pdf", source_head, i);
                    if (File.Exists(film))
                    {
                        films.Add(film);
                    }
                }
                if (films.Count == 0)
                {
                    return 1;
                }
                int cut = Math.Max(source_head.LastIndexOf('\\'), source_head.LastIndexOf('/'));
                string dir = source_head.Substring(0, cut + 1);
                int size = Math.Max(group, 1);
                _outFile = 0;
                for (int first = 0; first < films.Count; first += size)
                {
                    using (var doc = new PdfDocument())
                    {
                        PdfPage page = null;
                        for (int i = first; i < Math.Min(first + size, films.Count); i++)
                        {
                            using (var form = XPdfForm.FromFile(films[i]))
                            {
                                if (page == null)
                                {
                                    page = doc.AddPage();
                                    page.Width = PdfSharp.Drawing.XUnit.FromPoint(form.PointWidth);
                                    page.Height = PdfSharp.Drawing.XUnit.FromPoint(form.PointHeight);
                                }
                                using (var gfx = XGraphics.FromPdfPage(page))
                                {
                                    gfx.DrawImage(form, 0, 0, form.PointWidth, form.PointHeight);
                                }
                            }
                        }
                        _outFile++;
                        doc.Save(string.Format("{0}{1}_p{2:D4}.pdf", dir, dest_head, _outFile));
                    }
                }
                return 0;
            }

            public int outFile
            {
                get { return _outFile; }
            }

            public string GetFileSepInfo(int num)
            {
                return _sepList;
            }
        }
    }
}
