/*
 * Describes a surface: its folder, side, size and the non-mark page contents placed on it, all
 * built while one database context is open.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.Stock;
using System.Globalization;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetSurfaceInfo))]
    class GetSurfaceInfoHandler : RequestHandler<GetSurfaceInfo,RetSurfaceInfo>
    {
        public override RetSurfaceInfo Process(GetSurfaceInfo msg)
        {
            Surface surface;
            SurfaceInfo info;
            float[] bboxArr;

            using (var db = DBContext.Default())
            {
                surface = (Surface)db.Load(msg.ResID);
                info = surface.CopyInfo();

                // BBox needs at least four space-separated numbers, and unparsable tokens become
                // 0; for "0 0 612 792", Width is 612 and Height is 792.
                string[] arr = info.BBox.Split(new char[]{' '});
                bboxArr = arr.Select(o => { float r; float.TryParse(o,NumberStyles.Any,CultureInfo.InvariantCulture, out r); return r; }).ToArray();
                
                // ToArray runs the content projection before the using block disposes the context.
                return new RetSurfaceInfo
                {
                    SurfacePath = ExtPoint.Services.Find<ISystemPath>().JobPath(surface.JobID()) + "Surfaces\\",
                    Side = info.IsBack ? 1 : 0,
                    Width = bboxArr[2] - bboxArr[0],
                    Height = bboxArr[3] - bboxArr[1],
                    LastUpdate = surface.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss"),
                    Contents = info.Objs.Where(o=>!o.isMark).Where(o=>o.Page.ResType==3||o.Page.ResType==2).Select(o =>
                    {
                        // Only objects whose page ResType is 2 or 3 reach here; blank pages carry
                        // just IsBlank, and PageNo is the object's own page number only for
                        // ResType 3, else 0.
                        ContentInfo res = new ContentInfo();
                        res.IsBlank = o.Page.IsBlank();
                        if (!res.IsBlank)
                        {
                            res.FileName = o.Page.FileName;
                            res.FileSize = o.Page.CopyInfo().FileSize;
                            res.Width = o.BBox[2] - o.BBox[0];
                            res.Height = o.BBox[3] - o.BBox[1];
                            res.LastUpdate = o.Page.LastUpdate.ToString("yyyy-MM-dd HH:mm:ss");

                            if (o.Page.ResType == 3)
                                res.PageNo = o.PageNo;
                            else
                                res.PageNo = 0;
                        }
                        return res;
                    }).ToArray()
                };
            }
        }
    }
}
