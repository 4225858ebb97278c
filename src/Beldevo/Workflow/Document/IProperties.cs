/*
 * Keyed property bag with its own sync object. Find returns a bool and takes the value by
 * reference.
 */
using System.Collections;

namespace Beldevo.Workflow.Document
{
	public interface IProperties
	{
		// 属性集合
		ICollection Properties { get; }

		// 同步对象
		object SyncRoot { get; }

		// 索引器
		object this[object inx] { get; set; }

		bool ContainsKey( object key );

		void Add( object key, object val );

		bool Find( object key, ref object val );

		object Remove( object key );
	}
}
