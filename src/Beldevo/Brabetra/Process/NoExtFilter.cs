/*
 * Turns extension-less paths into typed files within a filter chain. Paths that already have an
 * extension pass through unchanged. Others get an extension from content checks and are renamed to
 * it, but only if that extension is in the allowed set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Beldevo.Brabetra.Util;

namespace Beldevo.Brabetra.Process
{
	public class NoExtFilter : HFFileFilter
	{
		public NoExtFilter(IEnumerable<string> extAllowed)
		{
			ExtAllowed = new HashSet<string>(extAllowed, HFScanner.PathComparer);
		}

		public HashSet<string> ExtAllowed { get; private set; }

		/// <summary>
		/// 文件重命名
		/// </summary>
		private static bool Rename(string file, string dest)
		{
			if (File.Exists(file))
			{
				// The old target is deleted first because File.Move fails when the destination
				// already exists.
				File.Delete(dest);
				File.Move(file, dest);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 查找文件扩展名
		/// </summary>
		private static string FindExt(string file)
		{
			// The checks run in this order and the first match wins; null means no known type was
			// found.
			if (FileTypeUtils.isPDF(file))
			{
				return ".PDF";
			}
			else if (FileTypeUtils.isPS(file))
			{
				return ".PS";
			}
			else if (FileTypeUtils.isEPS(file) || FileTypeUtils.isEPS2(file))
			{
				return ".EPS";
			}
			else if (FileTypeUtils.isTIFF(file))
			{
				return ".TIF";
			}
			return null;
		}

		public override IEnumerable<string> Filter(IEnumerable<string> files)
		{
			// The LINQ query is deferred, so renames happen only while the result is enumerated.
			// For example, "scan01" detected as PDF becomes "scan01.PDF". Paths with no type, a
			// type that is not allowed, a missing source or a failed rename are dropped.
			return CallNext(files)
				.Select(file =>
				{
					var ext = Path.GetExtension(file);
					if (ext.Length > 0) return file;

					ext = FindExt(file);
					if (ext == null) return null;
					if (!ExtAllowed.Contains(ext)) return null;
					var dest = file + ext;
					try
					{
						if (!Rename(file, dest)) return null;
						return dest;
					}
					catch
					{
						return null;
					}
				})
				.Where(o => o != null);
		}
	}
}
