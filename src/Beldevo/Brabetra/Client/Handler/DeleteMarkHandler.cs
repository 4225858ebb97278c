/*
 * Deletes a watermark page record by ID inside a repeatable-read auto-commit. An unknown ID does
 * nothing, and a resource of any type other than 161 throws.
 */
using System;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.Client.Handler;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	[RequestType(typeof(DeleteMark))]
	class DeleteMarkHandler : RequestHandlerNR<DeleteMark>
	{
		public override void Process(DeleteMark msg)
		{

			DBExtension.AutoCommit(DBTrans.RepeatableRead(), msg, (db, arg) =>
			{
				PageFile res = (PageFile)db.TryLoad(arg.MarkResID);
				if (res == null) return 0;
				if (res.ResType != 161)
					throw new InvalidOperationException();

				db.Delete(res);
				db.SubmitChanges();
				return 0;
			});
		}
	}
}
