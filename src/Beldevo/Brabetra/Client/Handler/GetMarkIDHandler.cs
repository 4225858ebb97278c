/*
 * Resolves a watermark file name in the server's Marks folder to the ID of the record stored under
 * its page-1 name.
 */
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof(GetMarkID))]
	class GetMarkIDHandler : RequestHandler<GetMarkID, RetResID>
	{
		public override RetResID Process(GetMarkID msg)
		{
			string pathName = ExtPoint.Services.Find<ISystemPath>().ServerRoot;
			pathName = Path.Combine(pathName, "Marks");
			pathName = Path.Combine(pathName, msg.MarkFileName);
			using (DBContext ctx = DBContext.Default())
			{
				// The name is combined as given: no extension is appended and there is no check
				// for directory parts.
				IResource res = ctx.LoadByName(PageFile.BuildName(pathName, 1));


				return new RetResID { ResID = res.ID };
			}

		}
	}
}
