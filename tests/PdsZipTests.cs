using System;
using System.IO;
using System.Linq;
using System.Text;
using FileUnZip;
using FileZip;
using Xunit;

namespace Brabetra.Tests
{
    public class PdsZipTests
    {
        [Fact]
        public void Pds_RoundTripsWithPassword_WrongPasswordReturnsMinusOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), "p059_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(string.Join(" ", Enumerable.Range(0, 20000)));
                string input = Path.Combine(dir, "page.pdf");
                File.WriteAllBytes(input, data);
                string output = Path.Combine(dir, "out", "page.pdf");

                Assert.Equal(0, new FileZip.Zip().ExecCompress(input, input, "s3cret"));
                string pds = Path.Combine(dir, "page.pds");
                Assert.Equal(0, new UnZip().ExecDeCompress(pds, output, "s3cret"));
                Assert.Equal(data, File.ReadAllBytes(output));
                Assert.Equal(-1, new UnZip().ExecDeCompress(pds, Path.Combine(dir, "bad.pdf"), "wrong"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
