using System.Collections.Generic;

namespace Beldevo.Workflow.Document
{
	public interface IDocument
	{
		/// <summary>
		/// 指示文档是否是流程产生的搁章
		/// </summary>
		bool IsProduct { get; }

		/// <summary>
		/// 数据源的路径
		/// </summary>
		string DataPath { get; }

		/// <summary>
		/// 文档名称
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Read-only at this level; DocumentImp adds a setter.
		/// </summary>
		string Tag { get; }

		/// <summary>
		/// 索引器, 获取或设置元素
		/// </summary>
		/// <param name="inx"></param>
		/// <returns></returns>
		IDocItem this[int inx] { get; set; }

		/// <summary>
		/// 文档包含的元素集合
		/// </summary>
		IList<IDocItem> Elements { get; }

		/// <summary>
		/// 销毁
		/// </summary>
		void Destroy();
	}
}
