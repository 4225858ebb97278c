using System.IO;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler {
	[RequestType(typeof(GetDotFileInfo))]
	class GetDotFileInfoHandler : RequestHandler<GetDotFileInfo, RetDotFileInfo> {

		public override RetDotFileInfo Process(GetDotFileInfo msg) {
			using (var db = DBContext.Default()) {
				var res = (DotFile)db.Load(msg.ResID);

				var info = res.CopyInfo();
				var page = res.DotPage.CopyInfo();
				long size = 0;
                try
                {
                    size = new System.IO.FileInfo(res.PathName).Length;
                }
                catch
                { }

				return new RetDotFileInfo() {
					Angle = info.Screen.Angle,
					BBox = page.BBox,
					DotGainCurveSet = info.curves.DotGainCurveSet,
					FileSize = size,
					Frequency = info.Screen.Frequency,
					FrequencyPointSize = info.Screen.FrequencyPointSize,
					GrayscaleLevel = info.Screen.GrayscaleLevel,
					Height = page.Height,
					IntendedCurveSet = info.curves.IntendedCurveSet,
					LastUpdate = res.LastUpdate,
					PathName = res.PathName,
					ResolutionX = page.ResX,
					ResolutionY = page.ResY,
					ScreeningFamily = info.Screen.ScreeningFamily,
					SeparationName = res.Color,
					TransferCurveSet = info.curves.TransferCurveSet,
					TuneCurveSet = info.curves.TuneCurveSet,
					Width = page.Width
				};
			}
		}
	}
}
