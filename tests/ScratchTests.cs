using System.IO;
using Xunit;
namespace Brabetra.Tests
{
    public class ScratchTests
    {
        [Fact]
        public void Scratch()
        {
            using (var server = new ServerProcess())
            {
                Directory.CreateDirectory(Path.Combine(server.Dir, "x", "y"));
                string a = JTPRuntimeTests.MakePDF(Path.Combine(server.Dir, "x", "y"), "a", 1, null);
                foreach (var p in new[] { server.Dir + "/x\\y\\a.pdf", server.Dir + "/x\\y/a.pdf", a })
                {
                    var st = server.Server.ProcessService(new PreviewPDF { PathName = p, Dir = server.Dir });
                    File.AppendAllText("/tmp/wt/scratch.txt", p + " " + st + "\n");
                }
                lock (server.Output) File.WriteAllLines("/tmp/wt/out.txt", server.Output);
            }
        }
    }
}
