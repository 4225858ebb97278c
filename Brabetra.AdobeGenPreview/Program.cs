/*
 * Runs as a child process that renders each page of a PDF into a PNG file through Acrobat's COM
 * objects. Main decodes a JSV-encoded GenPreviewArgs from its first argument. ConvertPdf2Image
 * copies each page as a bitmap via the clipboard and saves it under BasicPath, using the
 * PreviewName entry at the same index. The outcome is printed to standard output as JSV for the
 * parent to read.
 */
using Acrobat;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using ServiceStack.Text;

namespace Brabetra.AdobeGenPreview
{
    class Program
    {
        /// <summary>
        /// Clipboard access through Windows Forms needs a single-threaded apartment, which the
        /// per-page copy relies on.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The whole request arrives as one JSV string in args[0].
            var options = args[0].ToGenPreviewArgs();
            var adobeGenPreview = new AdobeGenPreview();
            var reuslt = adobeGenPreview.ConvertPdf2Image(options);
            Console.WriteLine(reuslt.GenPreviewResultToJsv());
        }
    }

    class AdobeGenPreview
    {
        public GenPreviewResult ConvertPdf2Image(GenPreviewArgs args, double zoom = 1.0)
        {
            CAcroPDDoc pdfDoc = null;
            CAcroPDPage pdfPage = null;
            CAcroRect rectangle = null;
            CAcroPoint pageSize = null;

            //initialized PDDoc
            pdfDoc = new AcroPDDocClass();

            if (!pdfDoc.Open(args.PdfFilePath))
                return new GenPreviewResult() { Result = false };

            int pages = pdfDoc.GetNumPages();

            var result = new GenPreviewResult() { Result = true };

            // i runs from 1 to pages, while AcquirePage and PreviewName use the zero-based i - 1,
            // so PreviewName needs one entry per page.
            for (int i = 1; i <= pages; i++)
            {
                //get pdfPage
                pdfPage = (CAcroPDPage)pdfDoc.AcquirePage(i - 1);
                //get pageSize
                pageSize = (CAcroPoint)pdfPage.GetSize();
                rectangle = new AcroRectClass();


                // For example, a 612 by 792 page at zoom 1.0 gives a 612 by 792 rectangle; the
                // sizes are cast to short, so they must fit its range.
                int width = (int)(pageSize.x * zoom);
                int height = (int)(pageSize.y * zoom);

                rectangle.Left = 0;
                rectangle.right = (short)width;
                rectangle.Top = 0;
                rectangle.bottom = (short)height;

                object o_rect = (object)rectangle;
                // The last argument is a percentage, so zoom 1.0 becomes 100.
                pdfPage.CopyToClipboard(o_rect, 0, 0, (short)(100 * zoom));

                try
                {
                    IDataObject o_data = ((AcroPDPageClass)pdfPage).ClipboardData;
                    if (o_data != null && o_data.GetDataPresent(DataFormats.Bitmap))
                    {
                        Bitmap o_bitmap = (Bitmap)o_data.GetData(DataFormats.Bitmap);
                        o_bitmap.Save(Path.Combine(args.BasicPath, args.PreviewName[i - 1]), ImageFormat.Png);
                        o_bitmap.Dispose();
                    }
                    else
                    {
                        throw new Exception("copy image fail");
                    }

                }
                catch
                {
                    result.Result = false;
                    break;
                }
            }
            pdfDoc.Close();


            if (System.Runtime.InteropServices.Marshal.IsComObject(rectangle)) System.Runtime.InteropServices.Marshal.ReleaseComObject(rectangle);
            if (System.Runtime.InteropServices.Marshal.IsComObject(pageSize)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pageSize);
            if (System.Runtime.InteropServices.Marshal.IsComObject(pdfPage)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pdfPage);
            if (System.Runtime.InteropServices.Marshal.IsComObject(pdfDoc)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pdfDoc);

            return result;
        }
    }
}
