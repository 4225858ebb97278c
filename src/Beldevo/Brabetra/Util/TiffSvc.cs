/*
 * Copies TIFF files in one of two modes, chosen by the constructor that was used. Export copies
 * the file into ServerRoot\TiffTemp under its parent folder's name, replacing any existing copy,
 * and also copies a matching _Pre.jpg thumbnail when one exists. Import moves the file into
 * destPath by copying and then deleting the source. Process returns false when the source file is
 * missing and true otherwise.
 */
using System;
using System.IO;


namespace Beldevo.Brabetra.Util
{
	[Serializable]
	public class TiffSvc:Beldevo.Brabetra.IServerService
	{
		private string tiffPath;
		private string destPath;
		private TiffOpMode opMode;
		
		public TiffSvc(string tiffPath)
		{
			this.tiffPath= tiffPath;
			opMode = TiffOpMode.Export;
		}

		public TiffSvc(string tiffPath, string destPath)
		{
			this.tiffPath = tiffPath;
			this.destPath = destPath;
			opMode = TiffOpMode.Import;
		}

		public object   Process()
		{
			if (opMode == TiffOpMode.Export)
			{
				if (!File.Exists(tiffPath))
				  return false;

				// For D:\out\JobA\p1.tif, tiffName is p1.tif, jobName is JobA, and the copy goes
				// to ServerRoot\TiffTemp\JobA\p1.tif.
				string tiffName = tiffPath.Substring(tiffPath.LastIndexOf('\\') + 1);
				string jobPath = tiffPath.Substring(0, tiffPath.LastIndexOf('\\'));
				string jobName = jobPath.Substring(jobPath.LastIndexOf("\\") + 1);
				
				string destFolder = SolvoVio.Instance.ServerRoot+"\\TiffTemp\\" + jobName;

				if (!Directory.Exists(destFolder)) Directory.CreateDirectory(destFolder);

				string destFile = destFolder + "\\" + tiffName;

				if (File.Exists(destFile)) File.Delete(destFile);

				File.Copy(tiffPath, destFile);

				//检查tiff缩览图是否相应存在
				string tiffThumbPath = tiffPath.Substring(0, tiffPath.Length - 4) + "_Pre.jpg";
				if (File.Exists(tiffThumbPath))
				{
					destFile = destFolder+"\\"+tiffName.Substring(0, tiffName.Length-4)+"_Pre.jpg";
					if (File.Exists(destFile)) 
						File.Delete(destFile);

					File.Copy(tiffThumbPath, destFile);
				}

			}
			else if (opMode == TiffOpMode.Import)
			{
				if (!File.Exists(tiffPath))
					return false;

				if (!Directory.Exists(destPath))Directory.CreateDirectory(destPath);

				string tiffName= tiffPath.Substring(tiffPath.LastIndexOf('\\') + 1);
				string destFile = destPath + "\\" + tiffName;

				if (File.Exists(destFile)) File.Delete(destFile);

				File.Copy(tiffPath, destFile);
				File.Delete(tiffPath);
			}

			return true;
		}
	}
}
