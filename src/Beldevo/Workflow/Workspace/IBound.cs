using System;
using System.Collections;

namespace Beldevo.Workflow.Workspace
{
	/// <summary>
	/// A base that products are built on; Destroy also removes those products.
	/// </summary>
	public interface IBound
	{
		// 获得或设置文档的属性列表
		IDictionary Property { get; }

		// 文档属性索引器
		object this[object key] { get; set; }

		// 文档名称
		string Name { get; set; }

		// 文档数据路径
		string DataPath { get; set; }

		// 最后访问时间
		DateTime LastAccess { get; set; }

		// 获取产生该文档的文档列表,不返回null
		DocList Documents { get; }

		// 获取产生该文档的执行列表,不返回null
		ExecList Executions { get; }

		// 指定类型的文档, productType为null时, 返回所有文档
		DocList Products( Type productType );

		// 销毁基础, 包括基于该基础的产品以及本基础, 返回过程是否完成
		bool Destroy();
	}
}
