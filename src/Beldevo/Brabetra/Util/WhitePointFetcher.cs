/*
 * Looks up the original white point of a named print device's color solution on a remote machine
 * through a hosted print-manager COM object, and registers itself as the IWhitePointFetcher in a
 * service hub. GetWhitePointValue starts a COM host on the machine, loads the print manager and
 * finds the device by name. It then points the device's parameter set at the color solution path
 * and reads back a float list.
 */
using System;

using Beldevo.Collections;
using Beldevo.Color.IJP;
namespace Beldevo.Brabetra.Util
{
    [ElecrocExtension]
    public class WhitePointFetcher:IWhitePointFetcher
    {
        /// <summary>
        /// 将本插件程序集中实现了IWhitePointFetcher的类注册到服务hub中
        /// </summary>
        /// <param name="hub"></param>
        private static void ExtMain(Beldevo.Collections.IKeyedFactory<Type, object> hub)
        {
            hub.Register<IWhitePointFetcher>(new WhitePointFetcher());
        }

        private enum ParamIndex
        {
            DEVICE_PARAM_INDEX_SolutionName			= 39,
            COLORSOLUTION_PARAM_INDEX_OriginalWhitePoint	= 0x20026,
        }


        #region IWhitePointFetcher 成员
        /// <summary>
        /// 获得网络机器上打印设备对应的颜色解决方案的原始白场值
        /// </summary>
        /// <param name="machine">机器IP</param>
        /// <param name="deviceName">设备名称</param>
        /// <param name="colorSolutionPath">颜色解决方案的路径</param>
        /// <returns>原始白场值</returns>
        public float[] GetWhitePointValue(string machine, string deviceName, string colorSolutionPath)
        {
            float[] whitePtVal = null;

            Beldevo.Interop.IComHost comHost = Beldevo.Interop.COMActivator.CreateExeHost(machine);

            try
            {
                Beldevo.Color.IJP.IPrintMan printMan = Beldevo.Interop.COMActivator.
                    HostCOM<Beldevo.Color.IJP.PrintManClass>(comHost);

                printMan.Load("PrintManager.dll");

                uint[] driverIds = printMan.DriverIDs();
                // Stays 0 when no device name matches. The break leaves only the inner loop, so a
                // matching device under a later driver replaces an earlier match.
                uint deviceId = 0;
                foreach (uint driverId in driverIds)
                {
                    uint[] devices = printMan.DeviceIDs(driverId);
                    foreach (uint device in devices)
                    {
                        // Case-insensitive comparison.
                        if (string.Compare(printMan.DeviceName(device), deviceName, true) == 0)
                        {
                            deviceId = device;
                            break;
                        }
                    }
                }

                IParamAccess param = printMan.CreateParamSet(deviceId);
                param.SetString((uint)ParamIndex.DEVICE_PARAM_INDEX_SolutionName, colorSolutionPath);

                whitePtVal = param.GetFloatList((uint)ParamIndex.COLORSOLUTION_PARAM_INDEX_OriginalWhitePoint);

                // Unload runs only on success; the finally block shuts the host down and releases
                // its COM reference even when a call throws.
                printMan.Unload();
            }
            finally
            {
                comHost.Shutdown();
                if (System.Runtime.InteropServices.Marshal.IsComObject(comHost)) System.Runtime.InteropServices.Marshal.ReleaseComObject(comHost);
            }

            return whitePtVal;
        }

        #endregion
    }
}
