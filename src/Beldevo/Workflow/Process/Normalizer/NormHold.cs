/*
 * Bundles a borrowed normalization resource instance with its process host. It also exposes the
 * instance's COM host and embedded-font objects to the steps of a conversion.
 */
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.Normalizer;
using Beldevo.PDF;
using Beldevo.Interop;

namespace Beldevo.Workflow.Process.Normalizer
{
    /// <summary>
    /// 从工作项中分离出来的资源借用相关信息
    /// </summary>
    public sealed class NormHold
    {
        public readonly IResInstNorm Norm;
        public readonly IProcessHost Host;
        public NormHold(IResHold res)
        {
            // Casts res.Instance to IResInstNorm and res to IComputingHold. Either cast throws
            // InvalidCastException when the hold is of another kind.
            Norm = (IResInstNorm)res.Instance;
            Host = ((IComputingHold)res).Host;
        }
        public NormHold(IResInstNorm norm, IProcessHost host)
        {
            Norm = norm;
            Host = host;
        }
        /// <summary>
        /// 标准转换资源包含的独占式COM对象
        /// </summary>
        public IComHost ComHost { get { return Norm.COM_ComHost; } }
        /// <summary>
        /// 标准转换资源包含的独占式的嵌入字库对象
        /// </summary>
        public IEmbedFont EmbedFont { get { return Norm.COM_EmbedFont; } }
    }
}
