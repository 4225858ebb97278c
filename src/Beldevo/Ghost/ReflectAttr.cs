/*
 * Reflection marker attributes, with static helpers that read them from a type without looking at
 * base types: NoCloak marks interfaces, IgnoreInterface lists interfaces per class, and NoActivate
 * excludes classes.
 */
using System;

namespace Beldevo.Ghost 
{
	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class MasterInterfaceAttribute : Attribute
	{
		private Type _type;

		public Type MasterType
		{
			get { return _type; }
		}
		public MasterInterfaceAttribute(Type interfaceType)
		{
			_type = interfaceType;
		}
	}
	
	[Serializable]
	[AttributeUsage(AttributeTargets.Interface,Inherited=false)]
	public class NoCloakAttribute : Attribute
	{
		public static bool Defined(Type intfType)
		{
			return intfType.IsDefined(typeof(NoCloakAttribute),false);
		}
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,AllowMultiple=true,Inherited=false)]
	public class IgnoreInterfaceAttribute : Attribute
	{
		private Type _type;

		public Type IgnoreType
		{
			get { return _type; }
		}
		
		public static Type[] Ignored(Type cls)
		{
			// AllowMultiple permits several; the result has one entry per applied attribute and is
			// empty, not null, when there are none.
			Object[] attrs = cls.GetCustomAttributes(typeof(IgnoreInterfaceAttribute),false);
			Type[] types = new Type[attrs.Length];
			for(int i=0;i<attrs.Length;++i)
			{
				types[i] = ((IgnoreInterfaceAttribute)attrs[i]).IgnoreType;
			}
			return types;
		}

		public IgnoreInterfaceAttribute(Type interfaceType)
		{
			_type = interfaceType;
		}
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,AllowMultiple=false,Inherited=false)]
	public class NoActivateAttribute : Attribute
	{
		public static bool NoActivate(Type type)
		{
			// Abstract types, which include interfaces and static classes, count as not
			// activatable whether or not the attribute is present.
			if(type.IsAbstract)
			{
				return true;
			}
			return type.IsDefined(typeof(NoActivateAttribute),false);
		}
	}
}
