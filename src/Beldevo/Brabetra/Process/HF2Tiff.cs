/*
 * Plain record holding a plate path, colour, page name and two timestamps.
 */
using System;

namespace Beldevo.Brabetra.Process
{
	public struct HF2TiffData
	{
		public string strPlatePath;
		public string strColor;
		public DateTime CommitTime;
		public DateTime LastTime;
		public string strPageName;
	}
}
