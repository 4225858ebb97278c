using Beldevo.PDF.Creator;
using Beldevo.PDF;

namespace Beldevo.Workflow.Resource.Normalizer
{
	///<summary>
	/// 标准转换服务的接口
	/// </summary>
	/// <remarks>
	/// 规定标准转换服务需要的接口
	/// </remarks>
	public interface IResInstNorm:IResInst, IResourceImp
	{
        /// <summary>/// 标准转换独占COM引用/// </summary>
        IPDFCreatorFace COM_NormFace { get;}

        /// <summary>/// 标准转换的字库管理COM引用/// </summary>
        IPDFCreatorFont COM_NormFont { get;}

        /// <summary>/// 標準转换托管引用/// </summary>
		Interop.IComHost COM_ComHost { get;}

        /// <summary>/// 标准转换独占内嵌字库COM引用/// </summary>
        IEmbedFont COM_EmbedFont { get;}

        /// <summary>
        /// 标准转换执行标准话
        /// </summary>
        /// <param name="item">标准化项目</param>
        /// <returns>执行结果代码</returns>
        uint Process(ref NormItem item);

        /// <summary>
        /// 取消标准转换执行
        /// </summary>
        /// <returns>执行结果代码</returns>
        uint Cancel();

        /// <summary>
        /// 标准转换资源是否已经崩溃
        /// </summary>
        uint Broken { get; }
	}
}
