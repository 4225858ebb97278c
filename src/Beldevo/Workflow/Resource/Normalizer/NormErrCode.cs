/*
 * Lists uint codes for loading or activating the normalization resource; zero means no error.
 */
using System;

namespace Beldevo.Workflow.Resource.Normalizer
{
	/// <summary>
	/// 标准转换服务资源类型定义加载或激活异常代码
	/// </summary>
	[Serializable]
	public enum NormErrCode : uint
	{
		NoError = 0,
		FailLoad			= 0xFFFF0001,
		DCOMBroken			= 0xFFFF0002,
	}
}
