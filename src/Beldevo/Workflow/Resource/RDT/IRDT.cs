/*
 * Contract for the RDT resource: a temp path, the component host and the IRDT128 COM interface,
 * plus Kill and a Process call.
 */
using Beldevo.Workflow.Document;
using Beldevo.Interop;
using Beldevo.Workflow.Resource;
using Beldevo.Color;

namespace Beldevo.Workflow.Resource.RDT 
{
    /// <summary>
    /// Process takes RDTItem by ref, so changes reach the caller alongside the int result.
    /// </summary>
    public interface IImageRDT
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
        IRDT128 ComFace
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
        int Process(ref RDTItem item);
    }

}
