/*
 * Class-level marker attributes that each report an ActivatorLevel through ICloakAttribute:
 * Platform for EntranceAttribute, Persist for PersistAttribute and PersistExAttribute, and
 * Intercept for the rest. None of them is inherited by subclasses of the marked class. Some carry
 * extra data, such as a lifecycle count, a firing type or an initial capacity.
 */
using System;

namespace Beldevo.Ghost {
	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class EntranceAttribute : Attribute,ICloakAttribute
	{
		#region ICloakAttribute Members

		public ActivatorLevel Level
		{
			get { return ActivatorLevel.Platform; }
		}

		#endregion
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class PersistAttribute : Attribute,ICloakAttribute
	{
		#region ICloakAttribute Members

		public ActivatorLevel Level
		{
			get { return ActivatorLevel.Persist;}
		}

		#endregion
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class PersistExAttribute : PersistAttribute
	{
		/// <summary>
		/// Zero when the parameterless constructor is used.
		/// </summary>
		private int _cycles;
		
		public PersistExAttribute():this(0){}
		public PersistExAttribute(int cycles)
		{
			_cycles = cycles;
		}

		public int LifeCycles
		{
			get { return _cycles; }	
		}
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class LoadFiringAttribute : Attribute,ICloakAttribute
	{
		private Type _type;

		public LoadFiringAttribute(){}

		public LoadFiringAttribute(Type type)
		{
			_type = type;
		}

		public Type FireType
		{
			get { return _type; }
		}

		#region ICloakAttribute Members

		public ActivatorLevel Level
		{
			get { return ActivatorLevel.Intercept; }
		}

		#endregion

		public static Type FiringType(Type ghostType)
		{
			LoadFiringAttribute attr = (LoadFiringAttribute) Attribute.GetCustomAttribute(
				ghostType, typeof(LoadFiringAttribute), false);
			// Throws NullReferenceException when ghostType itself lacks the attribute, since the
			// lookup ignores base classes; returns null when the attribute was applied without a
			// type.
			return attr.FireType;
		}
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class MethodProxyAttribute : Attribute,ICloakAttribute
	{
		#region ICloakAttribute Members

		/// <summary>
		/// Implemented explicitly, so Level is reachable only through an ICloakAttribute reference.
		/// </summary>
		ActivatorLevel ICloakAttribute.Level
		{
			get { return ActivatorLevel.Intercept; }
		}

		#endregion
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class,Inherited=false)]
	public class MapLikeAttribute : Attribute,ICloakAttribute
	{
		public int InitialCapacity
		{
			get;
			set;
		}

		/// <summary>
		/// There is no parameterless constructor, so every use must give a capacity.
		/// </summary>
		public MapLikeAttribute(int initCapacity)
		{
			this.InitialCapacity = initCapacity;
		}

		#region ICloakAttribute Members
		public ActivatorLevel Level
		{
			get { return ActivatorLevel.Intercept; }
		}

		#endregion
	}
}
