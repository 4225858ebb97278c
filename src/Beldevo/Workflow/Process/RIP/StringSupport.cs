/*
 * Writes an IDictionary as a PostScript-style dictionary string, << key value ... >>. Keys become
 * /names, strings go in parentheses, enums become /names, and nested dictionaries and lists are
 * written recursively. CloneDict makes a copy in which nested dictionary values are cloned as
 * well.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;

namespace Beldevo.Workflow.Process.RIP
{
	public sealed class DictString
	{
		IDictionary _dic;
		StringBuilder _result;

		#region Constructor
		public DictString(IDictionary dic)
		{
			_dic = dic;
			_result = new StringBuilder();
		}

		public static string Convert(IDictionary dict)
		{
			return new DictString(dict).GenString();
		}
		#endregion
		
		#region 深度克隆字典
		public static IDictionary CloneDict(IDictionary dict)
		{
			IDictionary newDict;
			ICloneable c = dict as ICloneable;
			if (c == null)
			{
				newDict = new Hashtable(dict);
			}
			else
			{
				newDict = (IDictionary)c.Clone();
			}
			// Dictionary values are replaced by deep copies; other values, lists included, stay
			// shared with the source.
			foreach (DictionaryEntry de in dict)
			{
				IDictionary cd = de.Value as IDictionary;
				if (cd != null)
				{
					newDict[de.Key] = CloneDict(cd);
				}
			}
			return newDict;
		}
		#endregion
		
		#region Methods
		
		static string[] strBool = new string[] { "false", "true" };

		public string GenString()
		{
			if (_dic == null)
			{
				return "null";
			}
			_result.Append("<<");
			_result.Append(DicToString(_dic));
			_result.Append(">>");
			return _result.ToString();
		}

		string ConvertKeyObjToString(object obj)
		{
			if (obj is string)
			{
				string str = (string)obj;
				if (str.StartsWith("("))
					return str;
				if (str.StartsWith("/"))
					return str;
			}
			// Non-string keys, and strings without a leading ( or /, get a / prefix: the key
			// Resolution becomes /Resolution, but "/Size" stays as it is.
			return "/" + obj.ToString();
		}
		
		string ConvertObjToString(object obj)
		{
			string str;
			// string is tested first because it is also IEnumerable and would otherwise print as a
			// list of characters.
			if (obj is string)
			{
				str = "(" + obj + ")";
			}
			else if (obj is Enum)
			{
				str = "/" + obj.ToString();
			}
			else if (obj is Single)
			{
				// For example, 1.5f gives "1.5", while 1e-8f gives "0", since only seven decimal
				// places are kept.
				str = ((Single)obj).ToString("0.#######", CultureInfo.InvariantCulture); //科学计数法的格式为"0.######E+000"，ripresource要求仅为数字串。
			}
			else if (obj is IDictionary)
			{
				str = "<<" + DicToString(obj);
				str += ">>";
			}
			else if (obj is IList)
			{
				str = "[" + ArrayToString(obj);
				str += "]";
			}
			else if (obj is IEnumerable)
			{
				str = "[" + ArrayToString(obj);
				str += "]";
			}
			else if (obj is Boolean)
			{
				// Convert.ToInt32 gives 0 for false and 1 for true, which indexes strBool.
				str = strBool[ System.Convert.ToInt32((bool)obj) ];
			}
			else if (obj == null)
			{
				str = "null";
			}
			else
			{
				str = obj.ToString();
			}
			return str;
		}
		
		string ArrayToString(object obj)
		{
			string result = "";
			foreach (object value in (IEnumerable)obj)
			{
				result += ConvertObjToString(value);
				result += " ";
			}
			return result.TrimEnd();
		}
		
		string DicToString(object obj)
		{
			string result = "";
			foreach (DictionaryEntry pair in (IDictionary)obj)
			{
				result += ConvertKeyObjToString(pair.Key);
				result += " ";
				result += ConvertObjToString(pair.Value);
				result += " ";
			}
			return result.TrimEnd();
		}
		#endregion
		
	}
}
