/*
 * Extends the node-resolver lookup so that each resolver it finds by type ID goes through Config,
 * which wraps the resolver's output process in a FilterInput. The predicate tests the result's
 * ResType, and which test is used depends on the type ID.
 */
using System;

using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.JTP.DotVerify
{
	[ElecrocExtension( )]
	class FilterVerifyOutput
	{

		/// <summary>
		/// 服务端的扩展。
		/// 所有的内部扩展和模块都应该具有这样的形式，命名的规范是按照它内部的类的名字来，
		/// 如果它有很多个类，就在ExtMain的注释上标明。
		/// </summary>
		private static void ExtMain( IKeyedFactory<Type, object> hub )
		{
			// 所有扩展函数(也就是这个函数的内部)中的Wrap函数，都对应着Unwrap函数，用于删除这里的扩展。
			// 此函数表示给任务节点解析器添加节点类型信息
			hub.Wrap<IKeyedPackager<int, INodeResolver>>( 0, ( o, next ) => new KeyedDelegate<int, INodeResolver>( )
				{
					Next = ( IKeyedPackager<int, INodeResolver> )next( o ),
					FindCall = ( hub2, typeID ) =>
					{
						var call = hub2.Find( typeID );
						// A failed lookup is passed back as null, so unknown type IDs stay
						// unresolved and Config is never reached.
						if ( call == null ) return call;
						// Config runs every time the returned function builds a resolver, not once
						// per lookup.
						return hub3 => Config( call( hub3 ), typeID );
					}
				} );
		}

		private static INodeResolver Config( INodeResolver r, int typeID )
		{
			// Type IDs with a nonzero flag part skip filtering and return the resolver unchanged.
			if ( NodeTypeID.FlagPart( typeID ) != 0 )
				return r;

			//根据每个组件的需求，添加具体的过滤规则——目前暂定为：本组件输出必须是什么类型
			switch ( typeID )
			{
				case 165:
					r.Services.Wrap<INodeProcess>( NodeFlagID.Output, ( o, next ) => new FilterInput( )
					{
						Next = ( INodeProcess )next( o ),
						Call = e => ( e.ResType == ResType.FileAccess || e.ResType == ResType.Bitmap )//13:ResType.FileAccess
					} );
					break;
				case 28:
				case 29:
				case 44:
				case 166:
				case 240:
					r.Services.Wrap<INodeProcess>( NodeFlagID.Output, ( o, next ) => new FilterInput( )
					{
						Next = ( INodeProcess )next( o ),
						Call = e => ( e.ResType == ResType.FileAccess ) //13:ResType.FileAccess
					} );
					break;
				case 45:
				case 46:
					r.Services.Wrap<INodeProcess>( NodeFlagID.Output, ( o, next ) => new FilterInput( )
					{
						Next = ( INodeProcess )next( o ),
						Call = e => ( e.ResType == ResType.WorkFlow || e.ResType == ResType.Ticket )//4:ResType.WorkFlow 3:ResType.Ticket
					} );
					break;
				default:
					// Any ID not listed above gets the opposite test: it passes every ResType
					// except FileAccess.
					r.Services.Wrap<INodeProcess>( NodeFlagID.Output, ( o, next ) => new FilterInput( )
					{
						Next = ( INodeProcess )next( o ),
						Call = e => (( e.ResType != ResType.FileAccess ))
					} );
					break;
			}			

			return r;
		}
	}
}
