/*
 * Converts a PDF to preview images by running Brabetra.AdobeGenPreview.exe from the application's
 * base directory as a separate process. The request is serialized to JSV and passed as one quoted
 * command-line argument. The child's standard output is read asynchronously, and each line is
 * decoded into a GenPreviewResult whose Result is stored in an instance field. The extension
 * methods give both processes the same JSV encoding for requests and results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ServiceStack.Text;
using ServiceStack;

namespace Brabetra.AdobeGenPreview
{
    public class GenPreview
    {
        /// <summary>
        /// Stays false unless the child prints a result line, for example when it exits before
        /// printing.
        /// </summary>
        private bool result = false;

        public bool ConvertPdf2Image(string pdfFilePath, string basicPath, List<string> previewName, double zoom = 1.0)
        {
            var args = new GenPreviewArgs()
            {
                PdfFilePath = pdfFilePath,
                BasicPath = basicPath,
                PreviewName = previewName
            };

            var exePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brabetra.AdobeGenPreview.exe");
            var genPreview = new Process();
            genPreview.StartInfo.FileName = exePath;
            genPreview.StartInfo.Arguments = QuoteArgument(args.GenPreviewArgsToJsv());
            genPreview.StartInfo.UseShellExecute = false;
            genPreview.StartInfo.RedirectStandardOutput = true;
            genPreview.StartInfo.CreateNoWindow = true;
            genPreview.OutputDataReceived += genPreview_OutputDataReceived;
            
            genPreview.Start();
            genPreview.BeginOutputReadLine();
            // With asynchronous output reading, this parameterless wait also waits for the
            // remaining output events, so result is set before it is returned.
            genPreview.WaitForExit();
            return this.result;
        }

        /// <summary>
        /// Wraps a value in double quotes for the Windows command-line parser: backslashes before a
        /// quote are doubled plus one that escapes the quote, trailing backslashes are doubled so
        /// they don't escape the closing quote, and other backslashes stay as they are; e.g. a\"b
        /// becomes "a\\\"b" and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
                return "\"\"";

            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (var ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(ch);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
        
        private void genPreview_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            var res = e.Data;
            if(res != null)
            {
                // A later line overwrites an earlier one, so the last printed result wins.
                this.result = res.ToGenPreviewResult().Result;
            }
            
        }


    }

    public class GenPreviewArgs
    {
        public string PdfFilePath { get; set; }
        public string BasicPath { get; set; }
        public List<string> PreviewName { get; set; }
    }

    public class GenPreviewResult
    {
        public bool Result { get; set; }
    }

    internal static class GenPreviewArgsExtension
    {
        public static GenPreviewArgs ToGenPreviewArgs(this string args)
        {
            return args.FromJsv<GenPreviewArgs>();
        }
        public static string GenPreviewArgsToJsv(this GenPreviewArgs args)
        {
            return args.ToJsv<GenPreviewArgs>();
        }

        public static string GenPreviewResultToJsv(this GenPreviewResult result)
        {
            return result.ToJsv<GenPreviewResult>();
        }

        public static GenPreviewResult ToGenPreviewResult(this string result)
        {
            return result.FromJsv<GenPreviewResult>();
        }
    }
}
