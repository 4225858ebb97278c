using System;
using System.Globalization;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源类型: Resources.Type 栏目的值(byte), 及其各个类型编号
    /// </summary>
    [Serializable]
    public struct ResType
    {
        public const byte SourceFile = 1;
        public const byte PageFile = 2;
        /// <summary>单页PDF</summary>
        public const byte PDF = 2;
        public const byte PageInPDF = 3;
        /// <summary>PDF 文件中的页面, 其上级为 PDF 文件(005 的页面信息)</summary>
        public const byte PageFileAux = 3;
        /// <summary>PDF 文件中的页面</summary>
        public const byte PagePDF = 3;
        /// <summary>PDF中的页面, 预览图名为 name_p0001_Pre.jpg</summary>
        public const byte Proof = 3;
        public const byte PDFFile = 4;
        public const byte SubPage = 5;
        public const byte Compose = 6;
        /// <summary>Inx 文件</summary>
        public const byte SigNodeData = 7;
        public const byte InxFile = 7;
        public const byte Surface = 8;
        /// <summary>拼版的印张(面), 即 Surface</summary>
        public const byte Sheet = 8;
        public const byte Temp = 9;
        public const byte XPRESSO = 10;
        /// <summary>预飞报告</summary>
        public const byte PreflyReport = 14;
        /// <summary>按 PDF 文件输入 JDF 的印张文件; 代码未示其值, 取拼版面的 PDF(StockType.SurfacePDF)</summary>
        public const byte PaperFile = 15;
        /// <summary>陷印后的页面文件; 代码未示其值, 取 15 之后的 16</summary>
        public const byte TrapFile = 16;
        /// <summary>只占一个名称的资源(005 ResNameExists 按名称取得或新建); 代码未示其值, 取 17</summary>
        public const byte ResNameObj = 17;
        /// <summary>由拼版 JDF 生成的工艺标记页(057 的恢复按 162 修正其路径)</summary>
        public const byte JDFCorpID = 162;
        /// <summary>点文件(ResTypes.DotFile)</summary>
        public const byte DotFile = 13;
        /// <summary>可存取的文件: 点文件(042: "13:ResType.FileAccess")</summary>
        public const byte FileAccess = 13;
        /// <summary>042: "4:ResType.WorkFlow", 即 PDF 文件</summary>
        public const byte WorkFlow = 4;
        /// <summary>042: "3:ResType.Ticket", 即 PDF 文件中的页面</summary>
        public const byte Ticket = 3;
        /// <summary>位图: 值未见于代码, 取点文件页(ResTypes.DotFilePage)</summary>
        public const byte Bitmap = 12;

        private readonly byte _value;

        public ResType(byte value)
        {
            _value = value;
        }

        public static implicit operator byte(ResType type)
        {
            return type._value;
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
