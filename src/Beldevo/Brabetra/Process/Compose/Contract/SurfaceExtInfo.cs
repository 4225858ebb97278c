namespace Beldevo.Brabetra.Process.Compose.Contract
{
    /// <summary>
    /// 拼版(Ganging)分析的版面来源: 写入版面模板的扩展信息
    /// </summary>
    public class SurfaceExtInfo
    {
        /// <summary>拼版节点</summary>
        public int GangingNodeID { get; set; }

        /// <summary>产生版面的拼版(Impose)节点</summary>
        public int ImposeNodeID { get; set; }

        public int JobID { get; set; }

        public int SurfaceID { get; set; }

        public string SurfaceName { get; set; }

        /// <summary>覆盖原版面</summary>
        public bool OverrideOriginal { get; set; }
    }
}
