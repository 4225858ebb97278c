/*
 * Holds the parameters for decrypting one divided page and derives its destination file.
 * ParamFilter fills Oper, Source and DividedIndex directly, so ParseParam has nothing to parse.
 * Dest names the output after the node and source file under the job's page folder, and it puts
 * Decrypt beside any piece that is a page number.
 */
using System;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using System.IO;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Decrypter
{
    /// <summary>
    /// 执行时使用的参数
    /// </summary>
    [Serializable]
    public class PDFParam : BasePDFParam
    {
        public override void ParseParam()
        {
        }
        public override PDFFile Dest()
        { 
            // Example: with NodeID "N1" and SourceFileName "report.pdf", the default destination
            // is the job page path plus "\N1_report_Decrypt.pdf".
            string pageName = Path.ChangeExtension(SourceFileName, null);
            pageName = string.Join("_", NodeID, pageName);
            var pagePath = ExtPoint.Services.Find<ISystemPath>().JobPagePath((int)Oper.JobID);
            var destFile = pagePath + @"\" + string.Join("_", pageName, "Decrypt.pdf");

            string[] sArray = pageName.Split('_');
            // If IsPageNumber accepts a piece, for example the "3" in "N1_report_3", "Decrypt_" is
            // put before each such piece, giving "N1_report_Decrypt_3.pdf" instead of the default
            // name.
            bool isContains = sArray.Any(s => SimplizedFileName.IsPageNumber(s));
            if (isContains)
            {
                string newpageName = string.Join("_", sArray.Select(next => (SimplizedFileName.IsPageNumber(next) ? "Decrypt_" + next : next)).ToArray());
                destFile = Path.Combine(pagePath, Path.ChangeExtension(newpageName, ".pdf"));
            }          

            // The destination keeps the page count of the source.
            return PDFFile.Create(destFile, Source.Pages);
        }
    }
}
