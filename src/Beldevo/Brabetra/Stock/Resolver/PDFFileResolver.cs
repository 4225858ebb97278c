/*
 * Three resolvers cover pages and PDFs. PageResolver handles the PageFile, SubPage and Compose
 * types, PageInPDFResolver handles pages inside a PDF, and PDFFileResolver handles the PDF itself.
 * Each registers with IResResolverFinder at startup. If the finder is missing, it either
 * re-subscribes through Reinit or returns false to ExtPoint.InitCall. Each ChainDelete runs the
 * base deletion first and queues file removal through RegisterFlawAware.
 */
using Beldevo.Brabetra.DB;
using Beldevo.Collections;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using Beldevo.Brabetra.Stock;
using System.Runtime.InteropServices;

namespace Beldevo.Brabetra.Stock.Resolver
{
	[ElecrocExtension]
	public class PageResolver : ResResolver, IResResolver
	{
		public IResource Wrap(Resource res) { return new PageFile(res); }
		public void ChainDelete(Resource res, IDeleteContext<Resource> ctx) {
			base.ChainDelete(res, ctx);
			ctx.RegisterFlawAware(() =>
			{
				PageFile page = new PageFile(res);
				String path = page.PathName;
				try {
					File.Delete(path);
					// Removing the extension lets the preview and thumbnail names be built:
					// "d/p1.pdf" gives "d/p1_Pre.jpg" and "d/p1_Tmb.jpg".
					path = Path.ChangeExtension(path, null);
					File.Delete(path + "_Pre.jpg");
					File.Delete(path + "_Tmb.jpg");
				} catch (DirectoryNotFoundException) {
				}
			});
		}
		private static void InitCall(object src, ServerInitEventArgs args) {
			IResResolverFinder finder = ExtPoint.Services.Find<IResResolverFinder>();
			// Subscribes to Reinit so registration is retried on the next init pass.
			if (finder == null) { args.Reinit += InitCall; return; }

			PageResolver reslver = new PageResolver();
			finder.Register(ResType.PageFile, reslver);
			finder.Register(ResType.SubPage, reslver);
			finder.Register(ResType.Compose, reslver);
		}
		private static void ExtMain(IKeyedFactory<Type, object> hub) {
			hub.Connect<ServerInitEventArgs>(InitCall);
		}
	}

	[ElecrocExtension]
	public class PageInPDFResolver : ResResolver, IResResolver
	{
		public IResource Wrap(Resource res) { return new PageFile(res); }
		public bool BreakDepend(Resource res, Resource resDependOn) {
			// A dependency on the containing PDF is kept rather than broken.
			if (resDependOn.Type == ResType.PDFFile) {
				return false;
			}
			return base.BreakDepend(res, resDependOn);
		}
		public void ChainDelete(Resource res, IDeleteContext<Resource> ctx) {
			// The PDF is captured before the base deletion detaches the page. If no pages remain
			// afterwards, the PDF row is deleted too.
			PageFile page = new PageFile(res);
			PDFFile pg = page.PDFFile;
			base.ChainDelete(res, ctx);
			if (!pg.Pages.Any()) ctx.Delete(pg.DBRow);
			ctx.RegisterFlawAware(() =>
			{
				string stampSource = page.Thumbnail();
				ctx.DeleteFile(stampSource);
				// Cuts from the last underscore, so "d/p3_Pre.jpg" gives "d/p3_Tmb.jpg".
				stampSource = stampSource.Substring(0, stampSource.LastIndexOf('_'));
				ctx.DeleteFile(stampSource + "_Tmb.jpg");
			});
		}
		private static bool InitCall() {
			IResResolverFinder finder = ExtPoint.Services.Find<IResResolverFinder>();
			if (finder == null) return false;

			PageInPDFResolver reslver = new PageInPDFResolver();
			finder.Register(ResType.PageInPDF, reslver);
			return true;
		}
		private static void ExtMain(IKeyedFactory<Type, object> hub) {
			ExtPoint.InitCall(InitCall);
		}
	}

	[ElecrocExtension]
	public class PDFFileResolver :ResResolver, IResResolver{
        public IResource Wrap(Resource res) { return new PDFFile(res); }
        
        public void ChainDelete(Resource res, IDeleteContext<Resource> ctx){
			base.ChainDelete(res, ctx);
			ctx.RegisterFlawAware(() =>
				{
					PDFFile pdf = new PDFFile(res);
					ctx.DeleteFile(pdf.PathName);
				});
        }
		private static void ExtMain(IKeyedFactory<Type, object> hub) {
			ExtPoint.InitCall(() =>
			{
				IResResolverFinder finder = ExtPoint.Services.Find<IResResolverFinder>();
				if (finder == null) return false;

				PDFFileResolver pdfReslver = new PDFFileResolver();
				finder.Register(ResType.PDFFile, pdfReslver);
				return true;
			});
		}
	}
}
