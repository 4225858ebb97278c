/*
 * Helpers that create a proxy instance and derive proxy type names.
 */
using System;

namespace Beldevo.Ghost
{
	/// <summary>
	/// 帮助客户方法
	/// </summary>
	public sealed class ProxyHelper
	{
		/// <summary>
		/// 创建ProxyType        
		/// </summary>
		/// <param name="proxyType"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public static object Activate(Type proxyType,params object[] param)
		{
			return Activator.CreateInstance(proxyType, param);
		}


		public static string TypeName(string fullName)
		{
			return fullName.Substring(fullName.LastIndexOf('.') + 1);
		}
		
		/// <summary>
		/// 根据名称空间，类名和后缀生成代理的名字
		/// </summary>
        public static string CloakName(Type ghostType, string postfix)
		{
			// Only the class name is lower-cased: type My.Api.Widget with postfix "x" gives
			// "My.Api.Cloaks.widget_x".
			return string.Format("{0}.Cloaks.{1}_{2}", ghostType.Namespace, ghostType.Name.ToLower(), postfix);
		}
	}

}
