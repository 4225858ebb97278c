using System;
using Beldevo.Workflow.Document;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    /// <summary>
    /// 工艺 JDF 中的一个 PDF 文件(RunList 的 FileSpec), 及其用到的页(FZ_PageNo, 整个文件为空)
    /// </summary>
    [Serializable]
    public class PDFFile : PdlFile
    {
        public PDFFile(string pathName, int[] pages)
            : base(pathName)
        {
            Pages = pages;
        }

        public int[] Pages { get; private set; }

        public static PDFFile Create(string pathName, int[] pages)
        {
            return new PDFFile(pathName, pages);
        }
    }
}
