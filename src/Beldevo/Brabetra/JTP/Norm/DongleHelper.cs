/*
 * Process-wide static dongle ID and encryption flag, starting at 0 and false.
 */
using System;

namespace Beldevo.Brabetra.JTP.Norm
{
    public class DongleInfo
    {
        public static UInt32 dongleID = 0;
        public static bool isDongleEncrypt = false;
    }
}
