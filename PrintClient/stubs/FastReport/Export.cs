// Stand-in for FastReport .NET's exports (image, PDF, RTF): the prepared report's text lines go to the
// text file the user picks.
using System.IO;
using System.Windows.Forms;

namespace FastReport.Export
{
    public class ExportBase
    {
        public void Export(Report aReport)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Text|*.txt" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    aReport.Prepare();
                    File.WriteAllLines(dialog.FileName, aReport.PreparedLines);
                }
            }
        }
    }
}

namespace FastReport.Export.Image
{
    public class ImageExport : ExportBase
    {
    }
}

namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
    }
}

namespace FastReport.Export.RichText
{
    public class RTFExport : ExportBase
    {
    }
}
