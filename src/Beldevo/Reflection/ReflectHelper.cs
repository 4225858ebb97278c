/*
 * Reflection helpers that set fields or properties from parallel name and string-value arrays,
 * invoke methods by name, and turn an object's serializable fields into name and value arrays and
 * back. The field and property setters convert each string with Convert.ChangeType, and every
 * Invoke overload funnels into one InvokeEx that picks static or instance binding from the target.
 */
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections;
using System;

namespace Beldevo.Reflection
{
	/// <summary>
	/// 反射管理器
	/// </summary>
	/// <remarks>可通过反射机制对象属性</remarks>
	public sealed class ReflectHelper
	{
		/// <summary>
		/// Method SetField.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public static void SetFields(object obj, string[] key, string[] val)
		{
			SetFields(obj, key, val, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.NonPublic);
		}
		public static void SetFields(object obj, string[] key, string[] val, BindingFlags flags)
		{
			Type type = obj.GetType();
			// Instance is always added, so static fields are never matched; names not found are
			// skipped silently, and val must be at least as long as key. E.g. key {"count"} with
			// val {"3"} sets an int field Count to 3, since the default lookup ignores case.
			flags |= BindingFlags.Instance;
			for (int i = 0; i < key.Length; ++i)
			{
				FieldInfo field = type.GetField(key[i], flags);
				if (field != null)
				{
					field.SetValue(obj, Convert.ChangeType(val[i], field.FieldType));
				}
			}
		}

		/// <summary>
		/// Method SetProperty.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="key"></param>
		/// <param name="val"></param>
		public static void SetProperty(object obj, string[] key, string[] val)
		{
			// Unlike SetFields, the default finds only public properties.
			SetProperty(obj, key, val, BindingFlags.IgnoreCase | BindingFlags.Public);
		}
		public static void SetProperty(object obj, string[] key, string[] val, BindingFlags flags)
		{
			Type type = obj.GetType();
			flags |= BindingFlags.Instance;
			for (int i = 0; i < key.Length; ++i)
			{
				PropertyInfo prop = type.GetProperty(key[i], flags);
				if (prop != null)
				{
					prop.SetValue(obj, Convert.ChangeType(val[i], prop.PropertyType), null);
				}
			}
		}

		public static Object InvokeEx(Type type, Object target, String method, params Object[] args)
		{
			// Public members only; InvokeAny adds non-public ones.
			return InvokeEx(type, BindingFlags.Public, target, method, args);
		}

		public static Object Invoke(Object target, String method, params Object[] args)
		{
			return InvokeEx(target.GetType(), target, method, args);
		}

		public static Object Invoke(Type type, String method, params Object[] args)
		{
			return InvokeEx(type, null, method, args);
		}

		public static Object InvokeAny(Object target, String method, params Object[] args)
		{
			return InvokeAnyEx(target.GetType(), target, method, args);
		}

		public static Object InvokeAny(Type type, String method, params Object[] args)
		{
			return InvokeAnyEx(type, null, method, args);
		}

		public static Object InvokeAnyEx(Type type, Object target, String method, params Object[] args)
		{
			return InvokeEx(type, BindingFlags.Public | BindingFlags.NonPublic, target, method, args);
		}

		public static Object InvokeEx(Type type, BindingFlags flags, Object target, String method, params Object[] args)
		{
			flags |= BindingFlags.InvokeMethod;
			// A null target means a static call, otherwise an instance call; InvokeMember picks
			// the overload matching args and throws MissingMethodException if none matches.
			if (target == null)
			{
				flags |= BindingFlags.Static;
			}
			else
			{
				flags |= BindingFlags.Instance;
			}
			return type.InvokeMember(method, flags, null, target, args);
		}

		public static void Serialize(Object obj, out string[] key, out object[] val)
		{
			// GetSerializableMembers throws SerializationException for a type not marked
			// serializable.
			MemberInfo[] mems = FormatterServices.GetSerializableMembers(obj.GetType());
			Object[] og = FormatterServices.GetObjectData(obj, mems);
			ArrayList keyl = new ArrayList(mems.Length);
			ArrayList vall = new ArrayList(mems.Length);
			for (int i = 0; i < mems.Length; ++i)
			{
				// Fields declared by MarshalByRefObject itself are left out, so the result holds
				// only fields of the derived types.
				if (mems[i].DeclaringType != typeof(MarshalByRefObject))
				{
					vall.Add(og[i]);
					keyl.Add(mems[i].Name);
				}
			}
			key = new string[keyl.Count];
			val = new object[vall.Count];
			keyl.CopyTo(key);
			vall.CopyTo(val);
		}

		public static void Deserialize(Object obj, string[] key, object[] val)
		{
			MemberInfo[] mems = FormatterServices.GetSerializableMembers(obj.GetType());
			ArrayList memsl = new ArrayList(key.Length);
			ArrayList objsl = new ArrayList(key.Length);
			foreach (MemberInfo m in mems)
			{
				for (int i = 0; i < key.Length; ++i)
				{
					// Names match case-sensitively; keys with no matching member are ignored, and
					// members with no key keep their current value.
					if (m.Name == key[i])
					{
						memsl.Add(m);
						objsl.Add(val[i]);
						break;
					}
				}
			}
			MemberInfo[] mi = new MemberInfo[memsl.Count];
			object[] vi = new object[objsl.Count];
			memsl.CopyTo(mi);
			objsl.CopyTo(vi);
			// Values are assigned as given, with no type conversion, so each must already have its
			// field's type, as the output of Serialize does.
			FormatterServices.PopulateObjectMembers(obj, mi, vi);
		}
	}

}
