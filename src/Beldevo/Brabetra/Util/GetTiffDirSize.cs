/*
 * Sums FileUtil.GetDirSize over the given paths, trimming each path and skipping any that do not
 * exist, and returns the total as a boxed decimal.
 */
using System;
using System.IO;

namespace Beldevo.Brabetra.Util
{
	[Serializable]
	public class GetTiffDirSize:Beldevo.Brabetra.IServerService
	{
		private string[] tiffPaths;
		public GetTiffDirSize(string[] paths)
		{
			tiffPaths = paths;
		}

		public object Process()
		{
			decimal dirSize = 0;

			foreach(string tiffPath in tiffPaths)
			{
				DirectoryInfo dir = new DirectoryInfo(tiffPath.Trim());
				if(dir.Exists)
				dirSize += FileUtil.GetDirSize(dir);
			}
			return dirSize;
		}
	}
}
