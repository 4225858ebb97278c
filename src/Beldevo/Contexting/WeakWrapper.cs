/*
 * A weak reference usable as a hash key: its hash code is fixed from the wrapped object at
 * construction, so it stays stable after the target is collected, and two wrappers are equal when
 * they point at the same live object.
 */
using System;
using System.Runtime.Serialization;

namespace Beldevo.Contexting
{
	[Serializable]
	public class WeakWrapper : WeakReference
	{
		[NonSerialized]
		private int _hashcode;

		public override int GetHashCode()
		{
			return _hashcode;
		}

		public override bool Equals(object obj)
		{
			if(base.Equals(obj))
			{
				return true;
			}
			if(obj is WeakWrapper)
			{
				object target = Target;
				if(target == null)
				{
					return false;
				}
				return (target == ((WeakWrapper)obj).Target);
			}
			return false;
		}

		public WeakWrapper(Object wrapped):base(wrapped)
		{
			// Throws NullReferenceException for a null wrapped object.
			_hashcode = wrapped.GetHashCode();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		protected WeakWrapper(SerializationInfo info, StreamingContext context) : 
			base(info, context)
		{
			if(Target == null)
			{
				_hashcode = base.GetHashCode();
			}
			else
			{
				_hashcode = Target.GetHashCode();
			}
		}
	}
}
