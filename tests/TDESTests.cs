using System;
using GalveNia;
using Xunit;

namespace Brabetra.Tests
{
    public class TDESTests
    {
        [Fact]
        public void TDES_RoundTrips_AndLeavesNonCipherTextAsItIs()
        {
            TDES tdes = new TDES();
            string cipher = tdes.EncryptString("Job 12 印刷");
            Assert.NotEqual("Job 12 印刷", cipher);
            Assert.Equal("Job 12 印刷", tdes.DecryptString(cipher));
            Assert.Equal("QUJDREVGR0g=", tdes.DecryptString("QUJDREVGR0g="));
            Assert.Throws<FormatException>(() => tdes.DecryptString("not base64!"));
        }
    }
}
