// Stand-in for Beldevo.Color.IJP, the COM printer manager of the inkjet proof printers
// (PrintManClass / IPrintMan over PrintManager.dll). No printer drivers are installed here: it loads
// nothing, lists no drivers or devices, and hands out parameter sets that keep what is set on them.
using System;
using System.Collections.Generic;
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
    }

    [ComVisible(true)]
    [Guid("8C1D4E27-5F3A-4B69-9D02-7E6B3A1C4F58")]
    public class PrintManClass : IPrintMan
    {
        public void Load(string module)
        {
        }

        public void Unload()
        {
        }

        public uint[] DriverIDs()
        {
            return new uint[0];
        }

        public uint[] DeviceIDs(uint driverID)
        {
            return new uint[0];
        }

        public string DeviceName(uint deviceID)
        {
            return "";
        }

        public IParamAccess CreateParamSet(uint deviceID)
        {
            return new ParamSet();
        }

        // a parameter set without a device: it answers what was set on it, else the defaults
        private class ParamSet : IParamAccess
        {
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
