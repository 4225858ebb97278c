// Stand-in for Beldevo.Color.IJP, the COM printer manager of the inkjet proof printers
// (PrintManClass / IPrintMan over PrintManager.dll / Printer.dll). One driver with two stand-in
// devices (Devices below): parameter sets keep what is set on them; a print (Print/Print2) is a page
// whose separations are fed to it (PrintJob.cs) and written as TIFFs under Printed/<device>/ beside
// the program; PrintSimpleJob copies the colour data file there. An unknown device fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Beldevo.Color.IJP
{
    public interface IParamAccess
    {
        float GetFloat(uint index);
        float[] GetFloatList(uint index);
        void GetFloatPair(uint index, ref float val1, out float val2);
        int GetInt32(uint index);
        int[] GetInt32List(uint index);
        void GetInt32Pair(uint index, out int val1, out int val2);
        string GetIntString(uint index, out int val1);
        string[] GetStrList(uint index);
        string GetString(uint index);
        int GetStringInt(uint index, out string val1);
        void SetFloat(uint index, float val);
        void SetFloatList(uint index, float[] val);
        void SetFloatPair(uint index, float val1, float val2);
        void SetInt32(uint index, int val);
        void SetInt32List(uint index, int[] val);
        void SetInt32Pair(uint index, int val1, int val2);
        void SetIntString(uint index, int val1, string val2);
        void SetStrList(uint index, string[] val);
        void SetString(uint index, string val);
        void SetStringInt(uint index, string val1, int val2);
    }

    public interface IPrintMan
    {
        void Load(string module);
        void Unload();
        uint[] DriverIDs();
        uint[] DeviceIDs(uint driverID);
        string DeviceName(uint deviceID);
        IParamAccess CreateParamSet(uint deviceID);
        IParamAccess CreateParamSet2(uint getDef, bool pageStart);
        PrnParam DevicePrnParam(string deviceName);
        IFeedIJP Print(ref PrintItem item);
        IFeedIJP Print2(ref PrintItem item, bool isStart, ref int err);
        void EndPrint(IFeedIJP feed);
        void EndPrint2(IFeedIJP feed, bool isEnd);
        void PrintFeedPaperAdjust(ref PrintItem item, ref FeedPaperAdjustParam param);
        void PrintSimpleJob(ref PrintItem item, string pathName);
        void Terminate();
    }

    [ComVisible(true)]
    [Guid("8C1D4E27-5F3A-4B69-9D02-7E6B3A1C4F58")]
    public class PrintManClass : IPrintMan
    {
        /// <summary>The driver's devices: id, name, resolution (dpi) and print area (mm).</summary>
        internal static readonly PrnDevice[] Devices =
        {
            new PrnDevice { ID = 1, Name = "Beldevo IJP A4", Res = new PrnParam { ResX = 144, ResY = 144, PrintAreaX = 210, PrintAreaY = 297 } },
            new PrnDevice { ID = 2, Name = "Beldevo IJP A3", Res = new PrnParam { ResX = 144, ResY = 144, PrintAreaX = 297, PrintAreaY = 420 } },
        };

        internal const uint DriverID = 1;

        private readonly List<PrintJob> _printing = new List<PrintJob>();

        public void Load(string module)
        {
        }

        public void Unload()
        {
            Terminate();
        }

        public uint[] DriverIDs()
        {
            return new[] { DriverID };
        }

        public uint[] DeviceIDs(uint driverID)
        {
            return driverID == DriverID ? Devices.Select(o => o.ID).ToArray() : new uint[0];
        }

        public string DeviceName(uint deviceID)
        {
            var device = Devices.FirstOrDefault(o => o.ID == deviceID);
            return device == null ? "" : device.Name;
        }

        public IParamAccess CreateParamSet(uint deviceID)
        {
            return new ParamSet { Device = Devices.FirstOrDefault(o => o.ID == deviceID) };
        }

        /// <summary>A parameter set of no device yet (getDef: the driver's defaults); the device is named in it.</summary>
        public IParamAccess CreateParamSet2(uint getDef, bool pageStart)
        {
            return new ParamSet();
        }

        public PrnParam DevicePrnParam(string deviceName)
        {
            return Find(deviceName).Res;
        }

        public IFeedIJP Print(ref PrintItem item)
        {
            var job = new PrintJob(Device((ParamSet)item.param), item);
            lock (_printing)
                _printing.Add(job);
            return job;
        }

        public IFeedIJP Print2(ref PrintItem item, bool isStart, ref int err)
        {
            err = 0;
            return Print(ref item);
        }

        public void EndPrint(IFeedIJP feed)
        {
            var job = (PrintJob)feed;
            lock (_printing)
                _printing.Remove(job);
            job.End();
        }

        public void EndPrint2(IFeedIJP feed, bool isEnd)
        {
            EndPrint(feed);
        }

        /// <summary>The feed-adjustment page: a record of its blocks and range.</summary>
        public void PrintFeedPaperAdjust(ref PrintItem item, ref FeedPaperAdjustParam param)
        {
            string dir = PrintJob.Folder(Device((ParamSet)item.param));
            File.WriteAllText(Path.Combine(dir, PrintJob.NextName("FeedAdjust") + ".txt"),
                string.Format("{0} {1} {2}", param.PrintBlockNum, param.PrintMinimum, param.PrintMaximum));
        }

        /// <summary>A colour data file printed as it is: it is copied to the device's folder.</summary>
        public void PrintSimpleJob(ref PrintItem item, string pathName)
        {
            if (!File.Exists(pathName))
                throw new COMException("No such file: " + pathName, unchecked((int)0x80070002));
            string dir = PrintJob.Folder(Device((ParamSet)item.param));
            File.Copy(pathName, Path.Combine(dir, PrintJob.NextName(Path.GetFileName(pathName))));
        }

        /// <summary>Ends the prints in progress; what they had fed is not printed.</summary>
        public void Terminate()
        {
            PrintJob[] jobs;
            lock (_printing)
            {
                jobs = _printing.ToArray();
                _printing.Clear();
            }
            foreach (var job in jobs)
            {
                job.Abort();
                job.End();
            }
        }

        internal static PrnDevice Find(string name)
        {
            var device = Devices.FirstOrDefault(o => string.Compare(o.Name, name, true) == 0);
            if (device == null)
                throw new COMException("No such device: " + name, unchecked((int)0x80070057));
            return device;
        }

        // the device of a print: the parameter set's, else the one named in it (DEVICE_PARAM_INDEX_DeviceName)
        private static PrnDevice Device(ParamSet param)
        {
            return param.Device ?? Find(param.GetString(DeviceNameIndex));
        }

        internal const uint DeviceNameIndex = 65;

        internal class PrnDevice
        {
            public uint ID;
            public string Name;
            public PrnParam Res;
        }

        // a parameter set without a device: it answers what was set on it, else the defaults
        internal class ParamSet : IParamAccess
        {
            public PrnDevice Device;

            private readonly Dictionary<uint, object[]> _values = new Dictionary<uint, object[]>();

            private T Get<T>(uint index, int at)
            {
                object[] val;
                return _values.TryGetValue(index, out val) && val[at] is T ? (T)val[at] : default(T);
            }

            private void Set(uint index, params object[] val)
            {
                _values[index] = val;
            }

            public float GetFloat(uint index) { return Get<float>(index, 0); }
            public float[] GetFloatList(uint index) { return Get<float[]>(index, 0); }
            public void GetFloatPair(uint index, ref float val1, out float val2) { val1 = Get<float>(index, 0); val2 = Get<float>(index, 1); }
            public int GetInt32(uint index) { return Get<int>(index, 0); }
            public int[] GetInt32List(uint index) { return Get<int[]>(index, 0); }
            public void GetInt32Pair(uint index, out int val1, out int val2) { val1 = Get<int>(index, 0); val2 = Get<int>(index, 1); }
            public string GetIntString(uint index, out int val1) { val1 = Get<int>(index, 0); return Get<string>(index, 1); }
            public string[] GetStrList(uint index) { return Get<string[]>(index, 0); }
            public string GetString(uint index) { return Get<string>(index, 0); }
            public int GetStringInt(uint index, out string val1) { val1 = Get<string>(index, 0); return Get<int>(index, 1); }
            public void SetFloat(uint index, float val) { Set(index, val); }
            public void SetFloatList(uint index, float[] val) { Set(index, val); }
            public void SetFloatPair(uint index, float val1, float val2) { Set(index, val1, val2); }
            public void SetInt32(uint index, int val) { Set(index, val); }
            public void SetInt32List(uint index, int[] val) { Set(index, val); }
            public void SetInt32Pair(uint index, int val1, int val2) { Set(index, val1, val2); }
            public void SetIntString(uint index, int val1, string val2) { Set(index, val1, val2); }
            public void SetStrList(uint index, string[] val) { Set(index, val); }
            public void SetString(uint index, string val) { Set(index, val); }
            public void SetStringInt(uint index, string val1, int val2) { Set(index, val1, val2); }
        }
    }
}
