/*
 * Looks up a device's name and default print parameters through a COM host for one job ID, and
 * builds a settings file path from that name and the host machine. The constructor fetches the
 * device name first, because the default print parameters are requested by that name; the
 * resolution and media size properties then read from those stored parameters.
 */
using System;
using Beldevo.Workflow.Resource.IJP;

namespace Beldevo.Brabetra.JTP.Print.JDF
{
	[Serializable]
	public class PrinterParam
	{
		public PrinterParam(uint jtpID, ResHandleIJP com, string machineName)
		{
			_HostName = machineName;

			_deviceName = Beldevo.Interop.COMActivator.CLRHost(com.ComHost).HostSvc<string>(
				"GetDeviceParam",
				jtpID, "DeviceName"
				);

			// This call needs _deviceName, so it must stay after the lookup above.
			_defaultPrnParam = com.ComFace.DevicePrnParam(_deviceName);
		}

		private string _deviceName;
		private string _HostName;
		Beldevo.Color.IJP.PrnParam _defaultPrnParam;

		public string DeviceName { get { return _deviceName; } }

		public string PrinterParamFile
		{
			get
			{
				// Spaces and single backslashes become underscores and double backslashes are
				// removed, so "\\srv\Dev A" on host H gives \\H\PrinterSetting\srv_Dev_A\Res.ini.
				string deviceNameAttach = _deviceName.Replace(' ', '_');
				deviceNameAttach = deviceNameAttach.Replace(@"\\", "");
				deviceNameAttach = deviceNameAttach.Replace('\\', '_');
				string iniPath = @"\\" + _HostName;
				iniPath = System.IO.Path.Combine(iniPath, @"PrinterSetting");
				iniPath = System.IO.Path.Combine(iniPath, deviceNameAttach);
				iniPath = System.IO.Path.Combine(iniPath, "Res.ini");
				return iniPath;
			}
		}

		public float[] DefaultResolution
		{
			get
			{
				// A new array is built on each read, ordered X then Y; DefaultMediaSize follows
				// the same order.
				return new float[] { _defaultPrnParam.ResX, _defaultPrnParam.ResY };
			}
		}

		public int[] DefaultMediaSize
		{
			get
			{
				return new int[] { _defaultPrnParam.PrintAreaX, _defaultPrnParam.PrintAreaY };
			}
		}
	}
}
