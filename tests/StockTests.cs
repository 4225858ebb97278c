using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.Resolver;
using Beldevo.Collections;
using Xunit;

namespace Brabetra.Tests
{
    public class StockTests
    {
        private class Vanish : IResourceVanish
        {
            public readonly List<int> Pre = new List<int>();

            public void PreVanish(Resource res)
            {
                Pre.Add(res.ID);
            }

            public void PostVanish(Resource res)
            {
            }
        }

        private static readonly Vanish _vanish = new Vanish();

        // the server's start: every extension of the assembly, then the init calls (once per process)
        internal static readonly Lazy<bool> _server = new Lazy<bool>(() =>
        {
            ExtPoint.LoadPlugins(typeof(FindResResolver).Assembly);
            ExtPoint.Initial();
            ExtPoint.Services.Register<IResourceVanish>(_vanish);
            return true;
        });

        private static PagePDFInfo Info(int colorMode, float width, float height)
        {
            return new PagePDFInfo { BBox = new[] { 0, 0, width, height }, SepColor = new string[0], ColorMode = colorMode };
        }

        [Fact]
        public void PdfWithPagesIsStoredLoadedThroughItsResolverAndAtomicDeleteTakesPagesAndFile()
        {
            Assert.True(_server.Value);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(path, "%PDF-1.4");
            int pdfID = DBTrans.Snapshot().AutoCommit(db =>
            {
                var pdf = db.LoadOrCreate<PDFFile>(ResType.PDFFile, PDFFile.BuildName(path));
                pdf.Label = "doc";
                for (int no = 1; no <= 2; no++)
                {
                    var page = db.WritePDFPage(ResType.PageInPDF, path, no, Info(ColorMode.CMYK, 595, 842));
                    page.Label = new PagePDFLabel { Title = pdf.Label, OrgPageNo = no };
                    page.SetPDFFile(pdf, no);
                }
                db.SubmitChanges();
                return pdf.ID;
            });
            int[] pageIDs;
            using (var db = DBContext.Default())
            {
                var pdf = (PDFFile)db.Load(pdfID);
                Assert.Equal(new[] { 1, 2 }, pdf.Pages.Select(o => o.Label.OrgPageNo));
                Assert.Equal(842f, pdf.Pages.First().CopyInfo().BBox[3]);
                Assert.Equal(pdfID, pdf.Pages.Last().PDFFile.ID);
                pageIDs = pdf.Pages.Select(o => o.ID).ToArray();
            }

            ExtPoint.Services.Atomic<AtomicDB, Beldevo.Brabetra.Stock.AtomicRes.Delete>()(pdfID);

            using (var db = DBContext.Default())
            {
                Assert.False(db.Context.Resources.Any(o => o.ID == pdfID || pageIDs.Contains(o.ID)));
                Assert.False(db.Context.Depends.Any(o => o.Source == pdfID));
            }
            Assert.False(File.Exists(path));
            Assert.Subset(new HashSet<int>(_vanish.Pre), new HashSet<int>(pageIDs.Concat(new[] { pdfID })));
        }

        [Fact]
        public void SurfaceKeepsItsPlacedPagesAsDepends()
        {
            Assert.True(_server.Value);
            string name = Guid.NewGuid().ToString("N");
            int surfaceID = DBTrans.Snapshot().AutoCommit(db =>
            {
                var pages = new[] { 1, 2 }.Select(no => db.WritePDFPage(ResType.PageFile, name + ".pdf", no, Info(ColorMode.GRAY, 100, 100))).ToList();
                db.SubmitChanges();
                var surface = db.LoadOrCreate<Surface>(ResType.Surface, Surface.BuildName(name, 7, 3, 1, 1, true));
                var info = new SurfaceInfo { SigNo = 1, Objs = pages.Select(o => { var obj = surface.NewContent(); obj.Page = o; return (PlaceObj)obj; }).ToArray() };
                surface.SetInfo(info);
                db.SubmitChanges();
                info.Objs = new[] { info.Objs[1] };
                surface.SetInfo(info);
                db.SubmitChanges();
                return surface.ID;
            });
            using (var db = DBContext.Default())
            {
                var surface = (Surface)db.Load(surfaceID);
                Assert.Equal(name + ".pdf", surface.CopyInfo().Objs.Single().PathName);
                Assert.Equal(2, surface.CopyInfo().Objs.Single().PageNo);
                Assert.Equal("3_Signature1_Sheet1_Back_" + name + "_Pre.jpg", surface.PrevImgName());
                Assert.Single(surface.DBRow.Depend_Parents);
            }
        }

        [Fact]
        public void FilterKeepsTheResourcesWhoseConditionHolds()
        {
            var pages = new[] { ColorMode.CMYK, ColorMode.GRAY }.Select((mode, i) =>
            {
                var page = new PageFile();
                page.DBRow.Type = ResType.PageFile;
                page.DBRow.Name = PageFile.BuildName("p" + i + ".pdf", i + 1);
                page.SetInfo(Info(mode, 595, 842));
                return (IResource)page;
            }).ToArray();
            IFilterFlowRes filter = new FilterFlowResImp();

            var kept = filter.FilterResources(new[] { "([COLORMODE] <> GRAY)", "and", "([PageSize] >= A5)", "and", "([PageNo] <> {1-3})" }, pages);

            Assert.Same(pages[0], kept.Single());
            Assert.Same(pages[0], filter.FilterResources(new[] { "([ColorMode] <> GRAY)" }, pages).Single());
        }
    }
}
