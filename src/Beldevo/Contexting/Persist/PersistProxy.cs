/*
 * Stands in for a persisted object during serialization: only its type and id are written, and on
 * deserialization the formatter asks the proxy for the real object, which it requests by id from
 * the IPersistMan passed as the streaming context. The proxy passes itself to LoadObject and
 * offers NoContentLoad, which builds the instance bare, and Load, which hands a stream and
 * formatter to a constructor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

using Beldevo.PlatformServices;
using Beldevo.PlatformServices.Persist;

namespace Beldevo.Contexting.Persist
{
	[Serializable]
	public class PersistProxy : IPersistProxy, ISerializable, IObjectReference
	{
		private class LoadIndicator
		{
			private Stream		_stream;
			private IFormatter	_formatter;
			
			public LoadIndicator(Stream s,IFormatter fmt)
			{
				_stream = s;
				_formatter = fmt;
			}

			public IFormatter Formatter
			{
				get { return _formatter;}
			}

			public Stream InputStream
			{
				get
				{
					return _stream;
				}
			}
		}

		private Type _type;
		private object _id;

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.SetType(this.GetType());
			info.AddValue("_type",_type);
			info.AddValue("_objID",_id);
		}

		protected PersistProxy(SerializationInfo info, StreamingContext context)
		{
			_id = info.GetValue("_objID",typeof(object));
			_type = (Type)info.GetValue("_type",typeof(Type));
		}

		#endregion

		#region IObjectReference Members

		public object GetRealObject(StreamingContext context)
		{
			// Throws InvalidCastException unless the StreamingContext carries an IPersistMan as
			// its context object.
			IPersistMan pers = (IPersistMan)context.Context;
			return pers.LoadObject(_id,this);
		}

		#endregion

		public object NoContentLoad()
		{
			return Activator.CreateInstance(_type,true);
		}

		public object Load(Stream s,IFormatter f)
		{
			object[] args = new object[]{new LoadIndicator(s,f)};
			BindingFlags flags = BindingFlags.NonPublic | 
				BindingFlags.Public | BindingFlags.Instance;
			// Binds to a public or non-public instance constructor whose single parameter accepts
			// a LoadIndicator.
			return Activator.CreateInstance(_type,flags,null,null,null,args);
		}

		public PersistProxy(Type type,object id)
		{
			_id = id;
			_type = type;
		}
	}
}
