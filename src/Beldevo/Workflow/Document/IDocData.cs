using System;

namespace Beldevo.Workflow.Document
{
	public interface IDocData
	{
		/// <summary>
		/// Type of the data this source carries.
		/// </summary>
		Type DataType { get; }

		/// <summary>
		/// 指示数据已经过时, zebra是通过此flag来判定, 是否重新读取数据
		/// </summary>
		bool Outdated { get; }

		/// <summary>
		/// 指示数据是否有效, 有些数据源需要持续确认, 数据是否依然可用
		/// </summary>
		bool Invalid { get; }

		/// <summary>
		/// 数据的标志, zebra 通过比较此值, 来确定是否重新读取数据
		/// </summary>
		object Stamp { get; }

		/// <summary>
		/// Releases the data source.
		/// </summary>
		void Destroy();
	}
}
