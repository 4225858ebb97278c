/*
 * Contracts for the proof-color resource. One gives its module name. The other exposes a temp
 * path, the component host and the TIFF-processing COM interface, and offers Kill plus a Process
 * call that returns an int.
 */
using Beldevo.Workflow.Document;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Color;
using Beldevo.Color.ProofColor;

namespace Beldevo.Workflow.Resource.ProofColor
{
    #region IResInstIJP 成员
    /// <summary>
    /// 版式资源
    /// </summary>
    public interface IResInstProofColor
    {
        /// <summary>
        /// 模块名
        /// </summary>
        string ModuleName { get; set; }
    }
    #endregion

    /// <summary>
    /// Process takes ProcessedFileInfo by ref, so it can update the caller's copy as well as return
    /// its int code.
    /// </summary>
    public interface IImageProofColor
    {
        string TempPath
        {
            get;
        }
        /// <summary>
        /// 定制时需要编译的名称
        /// </summary>
        IComHost ComHost
        {
            get;
        }
        /// <summary>
        /// 调用的接口
        /// </summary>
        Color.ProofColor.ITIFFProc ComFace
        {
            get;
        }
        /// <summary>
        /// 引起的进程被杀死
        /// </summary>
        void Kill();

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <returns></returns>
        int Process(ref ProcessedFileInfo item);
    }

}
