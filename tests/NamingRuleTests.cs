using Microsoft.Win32;
using SolvoVio.Naming;
using SolvoVio.Naming.pelmevan;
using Xunit;

namespace Brabetra.Tests
{
    public class NamingRuleTests
    {
        [Fact]
        public void NamingRuleSpi_ParsesThroughConfiguredRule_AndAnswersNullWithoutOne()
        {
            string[] keys = { "Newspaper", "Year", "Month", "Day", "Section", "Page" };
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Beldevo\Elecroc"))
            {
                try
                {
                    key.SetValue("NamingRule", typeof(WelviRex).GUID.ToString("B"));
                    NamingRuleSpi spi = new NamingRuleSpi();
                    spi.Parse("RenminRibao20090322A05.pdf");
                    Assert.Equal("RenminRibao", spi.GetString("Newspaper"));
                    Assert.Equal(new object[] { "RenminRibao", "2009", "03", "22", "A", "05" }, spi.GetValues(keys));

                    key.DeleteValue("NamingRule");
                    NamingRuleSpi none = new NamingRuleSpi();
                    none.Parse("RenminRibao20090322A05.pdf");
                    Assert.Null(none.GetString("Newspaper"));
                    Assert.Null(none.GetValues(keys));
                }
                finally
                {
                    key.DeleteValue("NamingRule", false);
                }
            }
        }
    }
}
