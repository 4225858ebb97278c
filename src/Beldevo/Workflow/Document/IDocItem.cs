using System;

namespace Beldevo.Workflow.Document
{
	/// <summary>
	/// 文档元素的接口
	/// </summary>
	public interface IDocItem
	{
		// 数据类型
		Type ItemType { get; }

		// 数据本身
		object ItemData { get; }

		// 产生本元素的流程元素
		IDocItem Product { get; }

		// 本元素携带的属性集合
		IProperties Tags { get; }

		// 指示数据是否有效
		bool Invalid { get; }

		// 数据是否是过期的
		bool Outdated { get; }

		void Destroy();

		/// <summary>
		/// Returns the latest form of this element.
		/// </summary>
		IDocItem Latest();
	}

	public interface IDocItem2 : IDocItem
	{
		/// <summary>
		/// Version marker of the data, checked by IsOutdated.
		/// </summary>
		object Stamp { get; }

		bool IsOutdated( object stamp );

		/// <summary>
		/// Builds another element of the same kind around new data.
		/// </summary>
		IDocItem2 NewVersion( object data );
	}

	/// <summary>
	/// 建议文档元素
	/// </summary>
	public interface IDocItemColored
	{
		/// <summary>
		/// 指示元素是否建议做套色
		/// </summary>
		bool Colored { get; }
	}
}
