/*
 * Picks a dot gain curve file from the Version key in the color pack's ColorSet.ini. Version 4000
 * uses the pack's own DotGain.tuv, and 5000 returns null, meaning no curve. Any other version
 * looks in the local machine's shared DotGain folder for a file named after the X and Y
 * resolution. If that file is missing, it falls back to DefaultDotgain.tuv there.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
	using System;
	using System.IO;
	using System.Text;
	using Beldevo.Text;
	using Beldevo.Workflow.Process;
	using Beldevo.Workflow.Process.IJP;

	public class DefaultDotGain : IDotGainCurve
	{
		public string CurveFile(IWorkItem item, ref DeviceParam devParam)
		{
			string packPath = devParam.ColorPackPath;
			string iniFile = Path.Combine(packPath, "ColorSet.ini");
			INIParser parser = new INIParser(new StreamReader(iniFile, Encoding.Default));
			switch (parser.GetInt("General_Infor", "Version", 0))
			{
				case 4000:
					return Path.Combine(packPath, "DotGain.tuv");
				case 5000:
					return null;
				default:
					float[] res = devParam.ResInfo;
					string dir = "\\\\" + Environment.MachineName;
					dir += "\\Brabetra\\Resources\\Proof2\\DotGain\\";
					string file = Path.Combine(dir, String.Format("Dotgain_{0}x{1}.tuv", res[0], res[1]));
					if (File.Exists(file))
						return file;
					return Path.Combine(dir, "DefaultDotgain.tuv");
			}
		}
	}
}
