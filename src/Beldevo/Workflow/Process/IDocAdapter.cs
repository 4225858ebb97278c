using System;

using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process
{
	public interface IDocAdapter
	{
		/// <summary>
		/// 文档名称
		/// </summary>
		string DocumentName { get; }

		/// <summary>
		/// 元素索引器
		/// </summary>
		IDocItem this[int inx] { get; }

		/// <summary>
		/// 指定元素是否可用
		/// </summary>
		bool IsReady( int inx );

		/// <summary>
		/// 文件的尺寸
		/// </summary>
		int Count { get; }

		/// <summary>
		/// 指示文档的生产是否已经完成, 文档的尺寸是否是最终的尺寸
		/// </summary>
		bool Completed { get; }

		/// <summary>
		/// 元素可用事件
		/// 产生者必需满足: NotifyAlso in OriginPublisher (在最后一个元素可用之后触发, 原位置通知)
		/// </summary>
		event EventHandler<DocItemAvailArgs> Available;
	}

	public interface IDocAdapter2 : IDocAdapter
	{
		/// <summary>
		/// 设置文档指定位置的元素, 视信号需求触发通知事件
		/// 实现中, 如果该位置的文档还没有ready, 要触发ready事件, 如果我们有intercept holder,
		/// 就需要intercept holder的ready, 否则自行处理ready就行了; 这之后, 还需要检查是否complete,
		/// 如未complete, 肯定有intercept holder, 进行通知, 如已经complete, 则由自身至complete处理.
		/// 
		/// 方法的执行成为元素对应元素的状态为: 元素尺寸范围内的, 为ready, 尺寸之外的, 为已经触发了ready, 但无数据.
		/// </summary>
		/// <param name="inx"></param>
		/// <param name="item"></param>
		void Ready( int inx, IDocItem item );

		/// <summary>
		/// Same as Ready but without raising the ready notification; FireReady can raise it later.
		/// </summary>
		void ReadyNoFire( int inx, IDocItem item );

		/// <summary>
		/// 完成, 完成后文件的size不再变化
		/// 实现上, 方法执行后, 所有在该方法执行之后的Ready操作, 都引发error
		/// 实现者要对当前的size, 对应尺寸范围内的item触发available事件
		/// </summary>
		void Complete();

		/// <summary>
		/// 触发已经Ready
		/// 1. OrgPublisher触发ready event,
		/// </summary>
		void FireReady( int inx );

		/// <summary>
		/// Raises ready for count elements starting at inx.
		/// </summary>
		void FireReady( int inx, int count );
	}
}
