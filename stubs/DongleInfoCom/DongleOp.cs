// Stand-in for DongleInfoCom.Interop (DongleOpClass / IDongleOp), the COM reader of the hardware
// licence dongle. There is no dongle here, so it refuses: Initialize fails, there are no rights and
// no dongle data. Every licence check that asks it stays in force.
using System;
using System.Runtime.InteropServices;

namespace DongleInfoCom.Interop
{
    public interface IDongleOp
    {
        int Initialize();
        int Uninitialize();
        uint GetLangID();
        uint GetDongleTime();
        int GetNextVerifyTimeLeft();
        int GetSubDongleID();
        object GetDongleJTP();
        int CheckSysRight(byte byteType, byte byteJTPCount, out byte byteLevel);
    }

    [ComVisible(true)]
    [Guid("0E5A8F2C-3B71-4D96-A8C4-6F2D9E1B7A05")]
    public class DongleOpClass : IDongleOp
    {
        // what the native reader answers when no dongle is plugged in (0 is success)
        private const int NoDongle = 1;

        public int Initialize()
        {
            return NoDongle;
        }

        public int Uninitialize()
        {
            return 0;
        }

        public uint GetLangID()
        {
            return 0;
        }

        public uint GetDongleTime()
        {
            return 0;
        }

        public int GetNextVerifyTimeLeft()
        {
            return 0;
        }

        public int GetSubDongleID()
        {
            return 0;
        }

        public object GetDongleJTP()
        {
            return new short[] { 0 };
        }

        public int CheckSysRight(byte byteType, byte byteJTPCount, out byte byteLevel)
        {
            byteLevel = 0;
            return NoDongle;
        }
    }
}
