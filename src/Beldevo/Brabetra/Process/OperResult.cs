using System.Xml;

namespace Beldevo.Brabetra.Process
{
    /// <summary>
    /// 一次工艺的结果: 作业、工艺、结果码(0 成功)与工艺 JDF
    /// </summary>
    public class OperResult
    {
        public int JobID { get; set; }

        public int ProcID { get; set; }

        public int Result { get; set; }

        public XmlElement JDF { get; set; }
    }
}
