/*
 * Copies an existing type-2 page resource into the server's Marks folder as a named PDF, along
 * with its _Pre.jpg and _Tmb.jpg images when present. It then loads or creates a type-161 PageFile
 * record under the page-1 name of that copy and gives it the source's info. Process checks the
 * name and the source type, copies the files, and then runs the database step in a repeatable-read
 * auto-commit. If the copy or the database step fails, it deletes the destination PDF and
 * rethrows.
 */
using System;
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
	using Beldevo.Brabetra;
	using Beldevo.Brabetra.Client;

	/// <summary>添加一个水印PDF文件及PageFile</summary>
	[RequestType(typeof(AddMark))]
	internal class AddMarkHandler : RequestHandler<AddMark, RetResID>
	{
		/// <summary>拷贝水印PDF文件及其预览图像</summary>
		/// <param name="src">源PDF文件</param>
		/// <param name="dst">目标PDF文件</param>
		static void CopyPageFile(string src, string dst)//PDF
		{
			// The destination PDF is overwritten if it exists. The image names come from stripping
			// the extension, so Marks\Logo.PDF pairs with Marks\Logo_Pre.jpg and
			// Marks\Logo_Tmb.jpg.
			File.Copy(src, dst, true);
			src = Path.ChangeExtension(src, null);
			dst = Path.ChangeExtension(dst, null);

			// Missing images are ignored, so a mark can exist with only its PDF. If the preview
			// copy fails, the thumbnail copy is not attempted.
			try
			{
				File.Copy(src + "_Pre.jpg", dst + "_Pre.jpg", true);
				File.Copy(src + "_Tmb.jpg", dst + "_Tmb.jpg", true);
			}
			catch{}
		}

		static PageFile CopyPage(DBContext ctx, PageFile page,
			string pathName)
		{
			var mark = ctx.LoadOrCreate<PageFile>(161,
				PageFile.BuildName(pathName, 1));
			mark.SetInfo(page.CopyInfo());
			return mark;
		}

		#region Overrides of RequestHandler<AddMark,RetResID>

		public override RetResID Process(AddMark msg)
		{
			string pathName = ExtPoint.Services.Find<ISystemPath>().ServerRoot;
			pathName = Path.Combine(pathName, "Marks");
			// Only a bare file name is accepted; a name with directory parts throws before any
			// file is touched.
			if (Path.GetFileName(msg.MarkName) != msg.MarkName)
				throw new InvalidOperationException();
			pathName = Path.Combine(pathName, msg.MarkName);
			pathName = pathName + ".PDF";

			using (DBContext ctx = DBContext.Default())
			{
				var page = (PageFile)ctx.Load(msg.ResID);
				if (page.ResType != 2)
					throw new InvalidOperationException();

				try
				{
					//拷贝相应的图像文件
					CopyPageFile(page.PathName, pathName);

					return DBExtension.AutoCommit(DBTrans.RepeatableRead(), e =>
					{
						PageFile p = CopyPage(e, page, pathName);
						e.SubmitChanges();
						return new RetResID { ResID = p.ID };
					});
				}
				catch
				{
					// Only the PDF is removed here; any JPG images already copied stay in place.
					File.Delete(pathName);
					throw;
				}
			}
		}

		#endregion
	}
}
