namespace Beldevo.Workflow.Document
{
	/// <summary>
	/// Callbacks an element uses to tell its owner it was updated or destroyed.
	/// </summary>
	public interface IDocItemProperty
	{
		/// <summary>
		/// 处理元素更新事件, 在元素更新后的实现中, 告知元素所有者
		/// </summary>
		/// <param name="item"></param>
		void ItemUpdated( IDocItem item );

		/// <summary>
		/// 处理元素销毁时间, 在元素销毁时的实现中, 告知元素的所有者
		/// </summary>
		/// <param name="item"></param>
		void ItemDestroy( IDocItem item );
	}
}
