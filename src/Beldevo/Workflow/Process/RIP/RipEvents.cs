using System;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process.RIP
{
    /// <summary>
    /// 一个版面的 TIFF 页已写成(其各分色的点文件): 产品
    /// </summary>
    [Serializable]
    public class TiffPageReadyArgs : EventArgs
    {
        public IDocItem Item { get; set; }
    }

    /// <summary>
    /// 点文件改名后的最终路径
    /// </summary>
    [Serializable]
    public class BmpRenameArgs : EventArgs
    {
        public string FinalPathName { get; set; }
    }

    /// <summary>
    /// 一个分色的点文件写成时的路径
    /// </summary>
    [Serializable]
    public class BmpRawPathNameArgs : EventArgs
    {
        public string Color { get; set; }
        public string PathName { get; set; }
    }
}
