/*
 * Maps color names to file names, and each member locks the instance. Add throws on a duplicate
 * color and the indexer throws on an unknown one, as Dictionary does.
 */
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Brabetra.JTP.Screen
{
	public class CIPImages
	{
		private Dictionary<string, string> _files	= new Dictionary<string,string>(6);

		public string this[string color]
		{
			get
			{
				lock (this)
					return _files[color];
			}
		}

		public string[] Colors
		{
			get
			{
				lock (this)
					return _files.Keys.ToArray();
			}
		}

		public void Add(string color, string file)
		{
			lock (this)
				_files.Add( color, file );
		}
	}
}
