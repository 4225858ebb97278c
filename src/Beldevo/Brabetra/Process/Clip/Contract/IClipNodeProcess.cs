using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Process.Clip.Contract
{
    /// <summary>
    /// 清版节点的处理: 从页面裁出一块, 成为节点的输出
    /// </summary>
    public interface IClipNodeProcess
    {
        /// <summary>从 src 裁出 param 所给的矩形; 返回 0 为成功</summary>
        int Commit(IResource src, ClipParameters param);
    }

    /// <summary>
    /// 裁切的参数: 目标文件名与矩形(点)
    /// </summary>
    public class ClipParameters
    {
        public string DesFileName { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }
    }
}
