/*
 * Collects display details for one page resource: it loads the PageFile in a database context,
 * copies its PDF info, finds the first SrcFile the page depends on and measures the file on disk.
 * The collected values are then packed into a RetPageInfo after the context is closed.
 */
using System.Linq;
using System.IO;

using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(GetPageInfo))]
    class GetPageInfoHandler : RequestHandler<GetPageInfo, RetPageInfo>
    {
        public override RetPageInfo Process(GetPageInfo msg)
        {
            PageFile res;
            PagePDFInfo info;
            SrcFile src;
            int fileSize;
            string pdfVer;
            using (var db = DBContext.Default())
            {
                res = (PageFile)db.Load(msg.ResID);
                info = res.CopyInfo();
                src = (SrcFile)res.DependOnTree().FirstOrDefault(o => o is SrcFile);


                //文件大小
                try
                {
                    // Any failure reading the file, such as a missing path, is caught and reported
                    // as size 0.
                    fileSize = (int)new FileInfo(res.PathName).Length;
                }
                catch
                {
                    fileSize = 0;
                }
                //PDF版本
                pdfVer = "";
                // A PDFVersion of 0 is sent as an empty string instead of "0".
                if (info.PDFVersion != 0)
                {
                    pdfVer = info.PDFVersion.ToString();
                }
            }
            return new RetPageInfo
            {
                BBox = info.BBox,
                FileSize = fileSize,
                LastUpdate = res.LastUpdate,
                PageNo = res.Label.OrgPageNo,
                PathName = res.PathName,
                PDLFile = src == null ? string.Empty : src.PathName,
                SepColor = info.SepColor,
                Spots = info.Spots,
                SpotUsage = info.SpotUsage,
                PDFVersion = pdfVer,
            };

        }
    }
}
