using System;
using System.Linq;
using System.Collections.Generic;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.ResHandlers {
	[ElecrocExtension]
	class PdfFileHandlers {
		static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub) {
			ExtPoint.InitCall(() => {
				var find = ExtPoint.Services.Find<Beldevo.Collections.IKeyedPackager<int, IResourceInfoHandler>>();
				if (find == null)
					return false;
				find.Register(ResType.PDFFile, new PdfFileInfoHandler());
				return true;
			});
		}

		class PdfFileInfoHandler : IResourceInfoHandler {
			public ResInfoDetail DetailInfo(IResource res) {
				var pdf = (PDFFile)res;
				return new PagePDFDetail() {
					PathName = pdf.PathName,
					SrcFileName = pdf.Label,
				};
			}

			public IResource Parent(IResource res) {
				return res;
			}

			public IEnumerable<IResource> Children(IResource res) {
				var pdf = (PDFFile)res;
				return pdf.Pages.Cast<IResource>();
			}

			public IEnumerable<T> Sort<T>(IEnumerable<T> res, ResSortType type, bool descent) where T : IResSortBox {
				var find = res;

				switch (type) {
					case ResSortType.Name:
						return find.OrderByNameDef(o => ((PDFFile)o.Resource).FileName, descent);
					case ResSortType.Time:
						return find.OrderByTimeDef(descent);
				}
				return res;
			}
		}
	}
}
