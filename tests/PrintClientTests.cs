extern alias PrintClient;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net.NetworkInformation;
using System.Xml;
using Brabetra.AdobeGenPreview;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PrintClient::MivaTix.Monitor.Common;
using PrintClient::FenneTec.Actions;
using PrintClient::FenneTec.Entities;
using PrintClient::MivaTix.Monitor.GetPCInformation;
using PrintClient::MivaTix.Print.Services;
using Xunit;

namespace Brabetra.Tests
{
    /// <summary>
    /// The print client (001, 071, 072, 073) and 036's Acrobat preview helper, job by job
    /// </summary>
    public class PrintClientTests
    {
        // The client's SOAP code (CheckMac's, in this process) switches Mono's ConfigurationManager to the
        // web configuration for the whole process: the server's extensions loaded here (StockTests) open
        // their WCF host from this assembly's configuration before that
        public PrintClientTests()
        {
            Assert.True(StockTests._server.Value);
        }

        [Fact]
        public void ZFormStart_PreviewsTheDocumentsTables_AndRefusesATypeWithoutTemplate()
        {
            using (ServiceStandIn service = PrintClientHelpers.StartStandIn())
            {
                string temp = PrintClientHelpers.NewTempDir();

                string output = PrintClientHelpers.Drive(temp, PrintClientHelpers.Commands(service, "CO", "01", "123", false), "", "OK");

                Assert.Contains("preview CO01", output);
                Assert.Contains("data dtDocument 1", output);
                Assert.Contains("data dtCommodity 2", output);
                Assert.Contains("data dtMark 1", output);
                Assert.Contains(service.Calls, c => c.Service == "document" && c.Args[1] == "123");

                output = PrintClientHelpers.Drive(temp, PrintClientHelpers.Commands(service, "CO", "99", "124", false), "", "OK");

                Assert.Contains("您的功能组件不是最新版本", output);
                Assert.DoesNotContain("preview", output);
                Assert.DoesNotContain(service.Calls, c => c.Service == "document" && c.Args[1] == "124");

                // a second template of the type: the one the user chooses is previewed
                string chosen = Path.Combine(PrintClientHelpers.BinDir, "Data", "CO01b.frx");
                File.WriteAllText(chosen, "<Report><ReportPage Name=\"Chosen\" /></Report>");
                PrintClient::MivaTix.Print.Forms.SQLiteDB.GetDataSet("INSERT INTO FastReportFormat (RptID, RptName) VALUES ('CO01', 'CO01b.frx')");
                try
                {
                    output = PrintClientHelpers.Drive(temp, PrintClientHelpers.Commands(service, "CO", "01", "125", false), "", "OK");
                    Assert.Contains("templates CO01.frx;CO01b.frx", output);
                    Assert.Contains("template <Report><ReportPage Name=\"Chosen\" /></Report>", output);
                }
                finally
                {
                    PrintClient::MivaTix.Print.Forms.SQLiteDB.GetDataSet("DELETE FROM FastReportFormat WHERE RptName = 'CO01b.frx'");
                    File.Delete(chosen);
                }
            }
        }

        [Fact]
        public void FXPrint_PrintsOnTheCOPrinterAndTriesTheFee_ButNotAgainWhenTheUserDeclinesTheReprint()
        {
            PrintClientHelpers.EnsureQueues();
            PrintClientHelpers.WritePrinters(PrintClientHelpers.WhitelistedQueue, "", "");
            using (ServiceStandIn service = PrintClientHelpers.StartStandIn())
            {
                string temp = PrintClientHelpers.NewTempDir();
                string commands = PrintClientHelpers.Commands(service, "FX", "15", "200", false);

                string output = PrintClientHelpers.Drive(temp, commands, "print", "Yes");

                Assert.Contains("confirm 000101", output);
                string job = Assert.Single(PrintClientHelpers.Jobs(temp, PrintClientHelpers.WhitelistedQueue));
                Assert.Contains("Goods 1 of 200", File.ReadAllText(job));
                Assert.Equal(11, service.Calls.Count(c => c.Method == "CompletePrintFX" && c.Args[2] == "200" && c.Result == "0"));

                output = PrintClientHelpers.Drive(temp, commands, "print", "No");

                Assert.Contains("message 此单据已打印,是否重新打印?", output);
                Assert.DoesNotContain("confirm", output);
                Assert.Single(PrintClientHelpers.Jobs(temp, PrintClientHelpers.WhitelistedQueue));
                Assert.Equal(11, service.Calls.Count(c => c.Method == "CompletePrintFX"));
            }
        }

        [Fact]
        public void PrinterSettings_KeepTheWhitelistedEcoPrinter_AndRefuseTheOther()
        {
            PrintClientHelpers.EnsureQueues();
            PrintClientHelpers.WritePrinters("", "", "");
            using (ServiceStandIn service = PrintClientHelpers.StartStandIn())
            {
                string actions = "select:" + PrintClientHelpers.WhitelistedQueue + ",select:" + PrintClientHelpers.OtherQueue;

                string output = PrintClientHelpers.Drive(PrintClientHelpers.NewTempDir(), PrintClientHelpers.Commands(service, "CO", "07", "300", true), actions, "OK");

                Assert.Contains(PrintClientHelpers.OtherQueue, output.Split('\n').First(l => l.StartsWith("printers ")));
                Assert.Contains("message 打印机设置成功！", output);
                Assert.True(output.IndexOf("msgboxex") > output.IndexOf("action select:" + PrintClientHelpers.OtherQueue));
                Assert.True(output.IndexOf("settings open") > output.IndexOf("action select:" + PrintClientHelpers.OtherQueue));
                Assert.Equal(new[] { "PCV-M251", "" }, service.Calls.Where(c => c.Method == "PrinterCheckValue").Select(c => c.Result));
                XmlDocument printers = new XmlDocument();
                printers.Load(Path.Combine(PrintClientHelpers.BinDir, "PS.xml"));
                XmlNode eco = printers.SelectSingleNode("/PSConfig/ECO");
                Assert.Equal(PrintClientHelpers.WhitelistedQueue, eco.Attributes["PN"].Value);
                Assert.Equal(PrintClientHelpers.WhitelistedDriver, eco.Attributes["PD"].Value);

                // settings that can't be written (PS.xml a folder): the form says why and closes, nothing is set
                string settings = Path.Combine(PrintClientHelpers.BinDir, "PS.xml");
                File.Delete(settings);
                Directory.CreateDirectory(settings);
                try
                {
                    output = PrintClientHelpers.Drive(PrintClientHelpers.NewTempDir(), PrintClientHelpers.Commands(service, "CO", "07", "300", true), "select:" + PrintClientHelpers.WhitelistedQueue, "OK");
                    Assert.Contains("message ", output.Substring(output.IndexOf("action select:")));
                    Assert.DoesNotContain("打印机设置成功", output);
                }
                finally
                {
                    Directory.Delete(settings);
                }
            }
        }

        [Fact]
        public void PrinterSettings_RefuseASamsungC1810WhoseDriverCannotBeVerified_BeforeAskingTheWhitelist()
        {
            PrintClientHelpers.EnsureQueues();
            PrintClientHelpers.WritePrinters("", "", "");
            using (ServiceStandIn service = PrintClientHelpers.StartStandIn())
            {
                string output = PrintClientHelpers.Drive(PrintClientHelpers.NewTempDir(), PrintClientHelpers.Commands(service, "CO", "07", "301", true), "select:" + PrintClientHelpers.SamsungQueue, "OK");

                Assert.Contains("msgboxex", output);
                Assert.Contains("settings open", output);
                Assert.DoesNotContain(service.Calls, c => c.Method == "PrinterCheckValue");
                Assert.Contains("<ECO PN=\"\"", File.ReadAllText(Path.Combine(PrintClientHelpers.BinDir, "PS.xml")));
            }
        }

        [Fact]
        public void MergeRule_ACopyCountAboveTwoRepeatsTheLastCopyPages()
        {
            PMConfigs rule = new PMConfigs { Output = new Output { Name = "ECO1_000001.pdf" } };
            foreach (string background in new[] { "bgoriginal.pdf", "bgcopy.pdf", "bgcopy.pdf" })
            {
                OutputPage page = new OutputPage { index = rule.PageList.Count + 1 };
                page.FileList.Add(new PMFile { Name = background, PageIndex = 1 });
                page.FileList.Add(new PMFile { Name = "anti_1.pdf", PageIndex = 1 });
                rule.PageList.Add(page);
            }
            BeldevoMergeAction merge = new BeldevoMergeAction();

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(merge.generalNewBeldevoRuleXml(rule, 4));

            XmlNodeList pages = xml.SelectNodes("/PMConfigs/PageList/OutputPage");
            Assert.Equal(5, merge.MergeFilePageCount);
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, pages.Cast<XmlNode>().Select(p => p.Attributes["index"].Value));
            Assert.Equal("bgcopy.pdf", pages[4].SelectSingleNode("FileList/File").Attributes["Name"].Value);
            Assert.Equal("ECO1_000001.pdf", xml.SelectSingleNode("/PMConfigs/Output").Attributes["Name"].Value);
        }

        [Fact]
        public void EcoPrint_MergesLocksAndPrintsTheIssuedBill_FailsTheOtherAlone_AndPrintsNothingOnAPrinterOffTheList()
        {
            PrintClientHelpers.EnsureQueues();
            PrintClientHelpers.WritePrinters("", PrintClientHelpers.WhitelistedQueue, PrintClientHelpers.WhitelistedDriver);
            using (ServiceStandIn service = PrintClientHelpers.StartStandIn())
            {
                string temp = PrintClientHelpers.NewTempDir();
                XmlDocument bills = PrintClientHelpers.IssueBill(service, "401");
                XmlNode other = bills.DocumentElement.AppendChild(bills.DocumentElement.FirstChild.CloneNode(true));
                foreach (string field in new[] { "SerialNo", "CoID", "Zform_Id" })
                {
                    other[field].InnerText = "402";
                }
                other["InvoiceNo"].InnerText = "FX00000402";
                PrintClientHelpers.WriteEcoBills(temp, bills);

                PrintClientHelpers.RunEco(temp, () => PrintClientHelpers.Jobs(temp, PrintClientHelpers.WhitelistedQueue).Length > 0
                    && service.Calls.Any(c => c.Method == "DoAnti" && c.Args[2] == "402"));

                string job = Assert.Single(PrintClientHelpers.Jobs(temp, PrintClientHelpers.WhitelistedQueue));
                Assert.EndsWith("_FX00000401.pdf", job);
                Assert.Equal(2, PdfReader.Open(job, PdfDocumentOpenMode.Import).PageCount);
                string merged = Path.Combine(temp, "eCOPrint", "MergePDF", "ECO401_000401.pdf");
                Assert.Throws<PdfReaderException>(() => PdfReader.Open(merged, PdfDocumentOpenMode.Import));
                Assert.Equal(3, PdfReader.Open(merged, "ZOOM000401", PdfDocumentOpenMode.Import).PageCount);
                Assert.StartsWith("fault", service.Calls.Single(c => c.Method == "DoAnti" && c.Args[2] == "402").Result);

                PrintClientHelpers.WritePrinters("", PrintClientHelpers.OtherQueue, PrintClientHelpers.OtherDriver);
                temp = PrintClientHelpers.NewTempDir();
                PrintClientHelpers.WriteEcoBills(temp, PrintClientHelpers.IssueBill(service, "403"));

                PrintClientHelpers.RunEco(temp, () => service.Calls.Any(c => c.Method == "PrinterCheckValue" && c.Args[0] == PrintClientHelpers.OtherDriver.Replace(" ", "_")));

                Thread.Sleep(3000);
                Assert.Empty(PrintClientHelpers.Jobs(temp, PrintClientHelpers.OtherQueue));
                Assert.DoesNotContain(service.Calls, c => c.Method == "DoAnti" && c.Args[2] == "403");
            }
        }

        [Fact]
        public void CheckMac_SendsTheMacAndVersion_AndNothingWithThreeArguments()
        {
            using (ServiceStandIn service = PrintClientHelpers.StartStandIn())
            {
                IMethodInvoke plugin = new MethodInvoke();

                plugin.Excute("CheckMac", new object[] { "JT001", service.ZForm2Url, "CN", "0001" });

                ServiceCall call = Assert.Single(service.Calls);
                Assert.Equal("LoginCheckMac", call.Method);
                Assert.Equal(new[] { "LoginCheckMac", "JT001", NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString(), "CN", "0001" }, call.Args.Take(5));
                Assert.Equal(FileVersionInfo.GetVersionInfo(Path.Combine(PrintClientHelpers.BinDir, "MivaTix.Print.ZForm.exe")).FileVersion, call.Args[5]);

                plugin.Excute("CheckMac", new object[] { "JT001", service.ZForm2Url, "CN" });

                Assert.Single(service.Calls);
            }
        }

        [Fact]
        public void GenPreview_MakesAPngPerPage_AndFailsOnAMissingPdf()
        {
            string dir = PrintClientHelpers.NewTempDir();
            string pdf = Path.Combine(dir, "two.pdf");
            using (PdfDocument doc = new PdfDocument())
            {
                doc.AddPage();
                doc.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(400);
                doc.Save(pdf);
            }
            List<string> names = new List<string> { "page1.png", "page2.png" };

            Assert.True(new GenPreview().ConvertPdf2Image(pdf, dir, names));

            using (Image first = Image.FromFile(Path.Combine(dir, "page1.png")))
            using (Image second = Image.FromFile(Path.Combine(dir, "page2.png")))
            {
                Assert.Equal(new Size(595, 842), first.Size);
                Assert.Equal(400, second.Width);
            }
            Assert.False(new GenPreview().ConvertPdf2Image(Path.Combine(dir, "missing.pdf"), dir, new List<string> { "none.png" }));
            Assert.False(File.Exists(Path.Combine(dir, "none.png")));
        }
    }
}
