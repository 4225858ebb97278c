/*
 * Holds fixed names and paths for TIFF previews. The directory paths are built from
 * SolvoVio.Instance when the type is first used, so that instance must already be available.
 */
using System;

namespace Beldevo.Brabetra.Preview
{
	[Serializable]	
	public class PreviewConfig
	{
		public const string DEFAULT_INI_NAME = "config.ini";
		public const string TIFF_POSTFIX = ".emp";
		public static readonly string DEFAULT_DIR = SolvoVio.Instance.ServerRoot + @"\TiffPreview";
		public static readonly string DEFUALT_LOOKUP_TABLE = PreviewConfig.DEFAULT_DIR + @"\Resource\cmykrgb.TIF";
		public static readonly string DEFAULT_LocalDir= SolvoVio.Instance.ServerSetup + @"\Server\TiffPreview";
		public PreviewConfig()
		{
			
		}
	}
}
