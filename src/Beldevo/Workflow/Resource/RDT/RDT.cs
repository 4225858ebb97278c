using Beldevo.Workflow.Document;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Color;

namespace Beldevo.Workflow.Resource.RDT
{
    #region IResInstRDT 成员
    /// <summary>
    /// 版式资源
    /// </summary>
    public interface IResInstRDT
    {
        /// <summary>
        /// 模块名
        /// </summary>
        string ModuleName { get; set; }
    }
    #endregion
}
