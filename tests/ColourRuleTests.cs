using System;
using System.Xml;
using Beldevo.Brabetra.JTP.SimpleJTP;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFColor;
using Beldevo.Brabetra.JTP.SimpleJTP.PDFInk;
using SpotOutType = Beldevo.Brabetra.JTP.SimpleJTP.PDFTools.SpotOutType;
using Microsoft.Win32;
using Xunit;

namespace Brabetra.Tests
{
    // The rules under the colour, ink, trapping and preflight JTPs: their tickets, the message types of the engines' codes, preflight's worst result
    public class ColourRuleTests
    {
        // a node's parameters: the JTP's parameter file (as the start registered it) with changes
        internal static XmlDocument Jdf(string file, params string[] changes)    // XPath, attribute, value, ...
        {
            var doc = new XmlDocument();
            doc.Load(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Elecroc", "JTPs", file));
            for (int i = 0; i < changes.Length; i += 3)
                ((XmlElement)doc.SelectSingleNode(changes[i])).SetAttribute(changes[i + 1], changes[i + 2]);
            return doc;
        }

        // runs the call with the registry's Server set (under Elecroc and Brabetra), as the server's start sets it
        private static T WithServer<T>(Func<T> call)
        {
            var keys = new[] { @"SOFTWARE\Beldevo\Elecroc", @"SOFTWARE\Beldevo\Brabetra" };
            var old = Array.ConvertAll(keys, k => { using (var key = Registry.LocalMachine.CreateSubKey(k)) { var v = key.GetValue("Server"); key.SetValue("Server", "Host1"); return v; } });
            try
            {
                return call();
            }
            finally
            {
                for (int i = 0; i < keys.Length; i++)
                    using (var key = Registry.LocalMachine.CreateSubKey(keys[i]))
                        if (old[i] == null)
                            key.DeleteValue("Server");
                        else
                            key.SetValue("Server", old[i]);
            }
        }

        [Fact]
        public void PDFColorTicketNamesTheProfilesOnTheServersShareAndMapsTheSpotRulesToTheEnginesCodes()
        {
            var jdf = Jdf("PDFColor.xml");
            var spots = (XmlElement)jdf.SelectSingleNode("//PCSpotColorParams");
            foreach (var spot in new[] { "A|1|B", "C|3|", "D|2|" })    // name, JDF out type (1 replace, 3 output, 2 ignore), replaced by
            {
                var e = (XmlElement)spots.AppendChild(jdf.CreateElement("PCSpotColor"));
                string[] v = spot.Split('|');
                e.SetAttribute("FZ_Name", v[0]);
                e.SetAttribute("FZ_OutType", v[1]);
                e.SetAttribute("FZ_ReplaceBy", v[2]);
                e.SetAttribute("FZ_Cyan", "0.5");
            }
            var builder = WithServer(() => PDFColorTicketBuilder.BuildTicketFromXML(jdf));
            string ticket = builder.GetTicket();

            Assert.Contains("/ProcessColorModel 2\n", ticket);
            Assert.Contains(@"/OutputProfile (\\\\host1\\Elecroc\\Resources\\Profile\\icc\\Output\\CMYK.icc)", ticket);
            Assert.Contains("/SpecifiedSpotTable <<\n(A) (B)\n(C) 1\n(D) 3\n>>", ticket);
            Assert.Equal(new[] { SpotOutType.REPLACE, SpotOutType.OUTPUT, SpotOutType.IGNORE }, Array.ConvertAll(builder.GetSoptColorParam(), o => o.OutType));
            Assert.Equal(0.5f, builder.GetSoptColorParam()[0].ColorValue[0]);

            WithServer(() => PDFColorTicketBuilder.BuildTicketFromXML(Jdf("PDFColor.xml")));    // the next job's ticket leaves this one's
            Assert.Equal(ticket, builder.GetTicket());
            Assert.Equal(3, builder.GetSoptColorParam().Length);
        }

        [Fact]
        public void PDFInkTicketTakesThePlansDeviceLinksAndItsConditionsAndRefusesAPlanWithoutName()
        {
            var jdf = Jdf("PDFInk.xml", "//InkSaveParams", "fz_inkSavePlanName", "Plan1", "//InkSaveParams", "SaveValue", "true",
                "//InkSaveParams", "ColorTableDate", "100,0,0,0|0,50.5,0,0", "//InkSaveParams", "ApplyToSpot", "true");
            string ticket = WithServer(() => PDFInkTicketBuilder.BuildTicketFromXML(jdf));

            Assert.Contains(@"(\\\\host1\\Elecroc\\Resources\\Profile\\icc\\inksave\\Plan1\\cmykcmykdevicelink)", ticket);
            Assert.Contains("/ApplyToSpot false\n", ticket);
            Assert.Contains("/NotISWhenImWHLessThan 0\n/NotISWhenWHRLargeThan -1\n", ticket);
            Assert.Contains("/NotISWhenSpecifies [100 0 0 0 0 50 0 0 ]\n", ticket);

            jdf = Jdf("PDFInk.xml", "//InkSaveParams", "fz_inkSavePlanName", "");
            Assert.Throws<ArgumentException>(() => WithServer(() => PDFInkTicketBuilder.BuildTicketFromXML(jdf)));
        }

        [Fact]
        public void EngineCodesAreErrorsWarningsOrInformation()
        {
            foreach (var code in new[] { Tuple.Create(0xFFFF2002u, MessageType.Error), Tuple.Create(0x8001u, MessageType.Warning),
                Tuple.Create(0x9207u, MessageType.Warning), Tuple.Create(0x9205u, MessageType.Info), Tuple.Create(0x9000u, MessageType.Info) })
            {
                Assert.Equal(code.Item2, Beldevo.Brabetra.JTP.SimpleJTP.PDFColor.ReportInfo.GetErrType(code.Item1));
                Assert.Equal(code.Item2, Beldevo.Brabetra.JTP.SimpleJTP.Trap.ReportInfo.GetErrType(code.Item1));
            }
            Assert.Equal("打开文件失败: a.pdf", Beldevo.Brabetra.JTP.SimpleJTP.PDFColor.ReportInfo.GetErrString(0xFFFF2002, "a.pdf"));
            Assert.Equal("", Beldevo.Brabetra.JTP.SimpleJTP.Trap.ReportInfo.GetErrString(0x9000, "a.pdf"));
        }

        [Fact]
        public void PreflightKeepsTheWorstResultOfItsChecks()
        {
            foreach (var run in new[] { Tuple.Create("", MessageType.Normal), Tuple.Create("Warn", MessageType.Warning),
                Tuple.Create("Warn Error Warn Info", MessageType.Error) })
            {
                var cb = new Beldevo.Brabetra.JTP.SimpleJTP.Preflight.PFCB();
                foreach (string action in run.Item1.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    cb.ReportPFResult(1, 0x01000001, action, "1.7");
                Assert.Equal(run.Item2, cb.ResuleType);
            }
        }
    }
}
