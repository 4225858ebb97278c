using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Brabetra.JTP.DotVerify;
using Beldevo.Brabetra.JTP.Screen.JDF;
using Beldevo.RIP.Local;
using Beldevo.Workflow.Process.RIP.Ticket;
using Xunit;

namespace Brabetra.Tests
{
    public class RipRuleTests
    {
        static unsafe byte[] Hash(CalcHashPolicy policy, string color, byte[] rows)
        {
            var save = policy.CreatePane(color);
            var info = new DotInfo { Width = 32, Height = 2, BitPC = 1 };
            save.Init(ref info);
            fixed (byte* p = rows)
                save.Write(p, 2);
            save.Close();
            return (byte[])((IDictionary)policy.SyncRoot)[color];
        }

        [Fact]
        public void CalcHashPolicyKeepsAnMD5OfTheRowsOfEachColour()
        {
            var policy = new CalcHashPolicy(null);
            var rows = new byte[8];
            byte[] cyan = Hash(policy, "Cyan", rows);
            rows[5] = 1;
            byte[] black = Hash(policy, "Black", rows);

            Assert.Equal(System.Security.Cryptography.MD5.Create().ComputeHash(new byte[8]), cyan);
            Assert.NotEqual(cyan, black);
            Assert.Equal(2, policy.Count);
        }

        [Fact]
        public void AVerifyCodeKeepsTheRipParametersAndTheMD5sOfItsColours()
        {
            var info = new VerifyInfo { RipParam = new RipDict(new Hashtable { { RipDictKey.Device, new Hashtable { { RipDictKey.BitsPerPixel, 1 } } } }) };
            info.AddColorMD5("Cyan", "00ff", true);
            info.AddColorMD5("Cyan", "11ee", false);

            var back = InfoHexConvert.ConvertHexStr2Info(InfoHexConvert.ConvertInfo2HexStr(info));
            Assert.Equal(1, back.RipParam.DeviceDict().BitPC());
            Assert.Equal("00ff", back.GetColorMD5("Cyan"));
            Assert.Equal(string.Empty, back.GetColorMD5("Black"));
        }

        [Fact]
        public void TheHashStoreCountsTheParametersOfAPageAndAddsColoursOfSeparatedPages()
        {
            var store = new HashStore();
            Assert.Equal(1, store.GetAvailableInx("a.pdf", 1));
            store.StoreAHash("a.pdf", 1, 1, new HashResultArgs(new List<string> { "Cyan" }, new List<byte[]> { new byte[1] }), false);
            store.StoreAHash("a.pdf", 1, 1, new HashResultArgs(new List<string> { "Black" }, new List<byte[]> { new byte[1] }), true);

            Assert.Equal(2, store.GetAvailableInx("a.pdf", 1));
            Assert.Equal(new[] { "Cyan", "Black" }, store.GetPageHashList("a.pdf", 1, 1).Colors);
        }

        [Fact]
        public void TheTicketOfAJDFDefaultsTo72DpiOneBitCMYKAndReadsItsScreens()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<JDF><ResourcePool><RenderingParams /><ScreeningParams>" +
                "<ScreenSelector Separation=\"\" ScreeningFamily=\"Round\" Frequency=\"150\" Angle=\"45\" />" +
                "<ScreenSelector Separation=\"Black\" ScreeningFamily=\"Line\" Frequency=\"100\" Angle=\"15\" />" +
                "</ScreeningParams></ResourcePool></JDF>");
            var device = new DeviceDict(TicketJDF.DeviceDict(doc));
            var screens = TicketJDF.AllScreenInfo(doc);

            Assert.Equal(new[] { 72f, 72f }, device.ResXY());
            Assert.Equal(1, device.BitPC());
            Assert.Equal(new[] { "Cyan", "Magenta", "Yellow", "Black" }, device.ColorOrder());
            Assert.Equal(new[] { "|Round|150", "Black|Line|100" }, screens.Select(o => o.Pane + "|" + o.Type + "|" + o.Frequency));
            Assert.Equal("Round", TicketJDF.GetScreenDict(doc)[RipDictKey.Type]);
        }
    }
}
