/*
 * Holds the PDF-to-EPS settings read from the first EPSRealmParams element under the operation's
 * XML root, and builds the destination file from them. ParseParam must run before Dest, because
 * Dest reads bRetainOrigFileName and outputNewName, which ParseParam fills. When the original name
 * is kept, Dest asks the resource service for the source's original name and page info and turns
 * it into an .eps name. Otherwise it uses the configured new name. Both branches combine the name
 * with the ALLUSERSPROFILE folder.
 */
using System;
using System.IO;
using System.Xml;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Collections;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;

namespace Beldevo.Brabetra.JTP.SimpleJTP.Pdf2Eps
{
    [Serializable]
    public class PDFParam : BasePDFParam
    {
        /// <summary>
        /// 是否保持原稿文件名
        /// </summary>
        public bool bRetainOrigFileName { get; private set; }

        /// <summary>
        /// Read from FZ_ManyPages. When true and the source is not multi-page, Dest appends a
        /// four-digit page suffix to the original name.
        /// </summary>
        public bool RetainPageNum { get; private set; }

        /// <summary>
        /// 是否启用输出路径
        /// </summary>
        public bool bOutputPathEnable { get; private set; }

        /// <summary>
        /// Passed to CopyFile2MultiPath to allow replacing an existing file of the same name.
        /// </summary>
        public bool bOverrideName { get; private set; }

        /// <summary>
        /// 输出EPS名称
        /// </summary>
        public string outputNewName { get; private set; }

        /// <summary>
        /// 预览图片路径
        /// </summary>
        public string previewFile { get; private set; }
        /// <summary>
        /// 输出路径(有或没有)
        /// </summary>
        public string[] outputPaths { get; set; }

        public override void ParseParam()
        {
            XmlElement eleParam = (XmlElement)Oper.Root.SelectSingleNode(".//EPSRealmParams");

            RetainPageNum = eleParam.JDFBool("FZ_ManyPages");
            bRetainOrigFileName = eleParam.JDFBool("FZ_RetainOrigFileName");

            // outputNewName and the override flag are read only when the original name is not
            // kept, so outputNewName stays null otherwise. MultiPDFProcess tests that null to
            // decide how to build page names.
            if (!bRetainOrigFileName)
            {
                outputNewName = eleParam.GetAttribute("FZ_OutputNewName");
                bOverrideName = eleParam.JDFBool("FZ_OverrideName");
            }
            //保持原名的情况下,同名文件强制覆盖
            else
            {
                bOverrideName = true;
            }

            bOutputPathEnable = eleParam.JDFBool("FZ_OutputPathEnable");
            if (bOutputPathEnable)
            {
                // Directories are separated by '|', so "A|B" gives two output paths. When this is
                // disabled, outputPaths is left unset here and PDF2EPSProc.Process fills it with
                // the job's default path.
                outputPaths = eleParam.GetAttribute("FZ_OutputPath").Split('|');
            }

            // Only the last extension is replaced, so "C:\job\p1.pdf" expects the preview at
            // "C:\job\p1_Pre.jpg".
            previewFile = Path.ChangeExtension(SourcePathName, null) + "_Pre.jpg";
        }

        //获取文件名称
        public override PDFFile Dest()
        {
            string alluserPro = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");


            if (!bRetainOrigFileName)
            {                
                return PDFFile.Create(Path.Combine(alluserPro, outputNewName), Source.Pages);
            }
            else
            {
                #region 取原稿名称

                PageResInfo pgInfo = default(PageResInfo);

                ExtPoint.Services.Find<IResourceService>().GetOriginName(Source.PathName, out pgInfo);
                
                string strFileName = Path.ChangeExtension(pgInfo.strOriginName, null);
                // After the real extension is removed, remaining dots become underscores so the
                // later ChangeExtension adds ".eps" instead of replacing part of the name:
                // "a.b.pdf" becomes "a.b", then "a_b", then "a_b.eps". Without this step, "a.b"
                // would become "a.eps".
                strFileName = strFileName.Replace('.', '_');

                if (!pgInfo.MultiPage && RetainPageNum)
                {
                    // The page number is zero-padded to four digits, so base "cover" with page 7
                    // becomes "cover_p0007".
                    strFileName = string.Format("{0}_p{1:D4}", strFileName, pgInfo.nPageNo);
                }

                strFileName = Path.ChangeExtension(strFileName, ".eps");

                return PDFFile.Create(Path.Combine(alluserPro,strFileName), Source.Pages);

                #endregion
            }
        }
    }
}
