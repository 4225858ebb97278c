using System;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// 文档数据来源
	/// </summary>
	public interface IDocOrigin
	{
		// 文档名称
		string DocName { get; }

		// 文档类型
		Type DocType { get; }

		// 数据来源的相关路径
		string DataPath { get; }

		// 是否覆盖原文件
		bool Overwrite { get; }

		// 日志记录接口
		IExecLog Log { get; }

		// 构造产生的相关的流程的上下文
		IExecItem Scope { get; }

		// 原始的流程文件
		IWorkItem Origin { get; }

		// 数据可用事件接口
		IDocAdapter Adapter { get; }
	}
}
