using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process
{
	/// <summary>
	/// 文档构造接口, 用于提供一个公共的操作文档的方法.
	/// 在解析文档或文档序列时忽略了文档中存放的文档元素的具体类型, 
	/// 而是直接通过这个接口的抽象实例进行操作. 文档的解析者只关心文档的元素种类, 
	/// 数量和操作上的顺序, 而不关心文档元素的具体处理
	/// </summary>
	public interface IDocBuilder
	{
		/// <summary>
		/// 对文档进行初始化, 在文档构造前使用此方法. 而不是使用构造器进行初始化
		/// </summary>
		void Initiate( IDocOrigin origin );

		/// <summary>
		/// 文档构造完毕的回调方法, 此方法的参数即所有信息均能同文档直接或者间接获取, 否则认为调用者参数传递错误
		/// 调用者不得修改或者在构造完马上销毁此文档. 应该在处理完所有后才能销毁文档. 由此于此相应的构造者也不能继续引用进一步处理
		/// 此文档
		/// </summary>
		/// <param name="origin"></param>
		void Complete( IDocOrigin origin );

		/// <summary>
		/// 取结果的文档元素
		/// </summary>
		IDocItem2 Product( int inx );

		/// <summary>
		/// 文档构造者通知此构造者的文档已经成功地构造完成, 会触发intercept下游的Available
		/// </summary>
		void Ready( int inx, IDocItem2 item );

		/// <summary>
		/// Reports that the element at inx changed after it was already ready.
		/// </summary>
		void Updated( int inx, IDocItem2 item );
	}
}
