/*
 * Parses INI-style text into named sections of key/value strings, lets callers read, add and
 * remove entries, and writes them back out. Loading trims each line and opens a new Section on a
 * [name] line. It skips lines starting with # or ; and splits other non-empty lines at the first
 * '=' into the current section. The currentSection field is moved by loading, by writes and
 * removals, by SetCurSection and by GetValue(section, key), and GetValue(key) reads from it.
 * Comments, and entries that come before the first header, are not kept, so saving does not
 * reproduce them.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using System.IO;

using Beldevo.Collections;

namespace Beldevo.Text
{
	/// <summary>
	/// 本节点的键值对
	/// </summary>
	[Serializable]
	public class INIParser
    {
        /// <summary>
        /// A named string-to-string map. Keys are unique within a section, and they are written out
        /// in the dictionary's enumeration order.
        /// </summary>
        [Serializable]
		public class Section
        {
			#region 成员变量
			string name;
            Dictionary<string, string> _map;
			#endregion

			#region 方法
            public Section(string name)
            {
                this.name = name;
                _map = new Dictionary<string, string>(12);
            }


			public Section(string name,IDictionary<string,string> content)
			{
				this.name = name;
				_map = new Dictionary<string, string>(content);
			}

			/// <summary>
			/// 将本段内容复制一份
			/// </summary>
			/// <param name="secName">新段的段名</param>
			/// <returns>复制所得的段</returns>
			public Section Copy(string secName)
			{
				// The new section gets its own copy of the entries, so later changes to either
				// section do not affect the other.
				return new Section(secName,_map);
			}


			public string GetName()
            {
                return name;
			}

			public override string ToString()
			{
				return name;
			}

            public void SaveToStream(TextWriter writer)
            {
                // Writes the header, then key=value lines with no quoting. Reading the text back
                // trims each key and value, so spaces around stored strings do not survive a round
                // trip.
                writer.WriteLine("[" + name + "]");

                foreach (KeyValuePair<string,string> i in _map)
                {
                    writer.WriteLine(i.Key + "=" + i.Value);
                }

            }
			#endregion 方法

			/// <summary>
			/// 字典内容
			/// </summary>
			public IDictionary<string, string> Content
			{
				// Returns the live map, so edits through Content change the section directly.
				get { return _map; }
			}

			#region Indexer

            public string Name
            {
				get { return GetName(); }
            }

            public int Count
            {
				get { return _map.Count; }
            }

			/// <summary>
			/// 是否已经存在给定key的项
			/// </summary>
			public bool Exists(string key)
			{
				return _map.ContainsKey(key);
			}

            public string this[string key]
            {
                get 
				{
					string val;
					// A missing key yields null rather than throwing; the setter adds or
					// overwrites.
					_map.TryGetValue(key, out val);
					return val;
				}
                set 
				{ 
					_map[key] = value; 
				}
            }

			public void Add(string key,string val)
			{ 
				// Dictionary.Add throws ArgumentException if the key already exists; use the
				// indexer to overwrite.
				_map.Add(key,val);
			}

			public void Remove(string key)
			{ 
				_map.Remove(key);
			}
			
			#endregion
        }

		/// <summary>
		/// 注释的一般前缀
		/// </summary>
		public static readonly string[] COMMEMT_HEAD = new string[] { "#", ";" };

        /// <summary>
        /// 节点名对应的键值对
        /// </summary>
		private Dictionary<string, Section> _map; 
		
		/// <summary>
		/// 当前节点的引用
		/// </summary>
		private Section currentSection;

		#region 解析器构造
		public INIParser()
        {
			Initial();
        }

		/// <summary>
		/// 用给定的内容
		/// </summary>
		/// <param name="content"></param>
		public INIParser(string content)
		{
			// LoadStream already closes the reader at end of input; disposing an already closed
			// StringReader again does no harm.
			using (StringReader reader = new StringReader(content))
			{
				Initial();

				LoadStream(reader);
			}
		}
        
		/// <summary>
        /// 创建一个解析器
        /// </summary>
		/// <param name="reader">值读源</param>
        public INIParser(TextReader reader)
        {
			// Initial must run first because LoadStream adds to _map. The caller's reader is
			// closed once its end is reached.
			Initial();
			
			LoadStream(reader);
        }

		/// <summary>
		/// 重新读取一个文件
		/// </summary>
		public void ReloadStream(TextReader reader)
		{
			// Old sections are dropped and currentSection is cleared first. The new content
			// therefore does not merge with the old, and key lines before the first header are
			// discarded.
			_map.Clear();
			currentSection = null;

			LoadStream(reader);
		}
		#endregion

		#region Add
        /// <summary>
        /// 将一个设置保存在ini配置器中
        /// </summary>
        /// <param name="section">段名</param>
        /// <param name="key">键名</param>
        /// <param name="val">键值</param>
        public void Add(string section, string key, string val)
        {
			// Creates the section if needed. Add then throws ArgumentException when the key
			// already exists there, while the isOverride overload can replace it.
			currentSection = CreateSection(section);
			currentSection.Add(key, val);
        }

		/// <summary>
		/// 将一个设置保存在ini配置器中
		/// </summary>
		/// <param name="section">段名</param>
		/// <param name="key">键名</param>
		/// <param name="val">键值</param>
        public void Add(string section, string key, string val,bool isOverride)
        {
			currentSection = CreateSection(section);
			if (isOverride)
			{
				currentSection[key] = val;//如果是覆盖的则只是赋值
			}
			else
			{ 
				currentSection.Add(key, val); 
			}
        }

		//需要与字符串区分
		public void Add(string section, string key, object val)
		{
			// Floats and doubles use the invariant culture so the text always has '.' as decimal
			// point: 1.5 is stored as "1.5" and GetFloat can read it back. Other values use their
			// own ToString, and a null val throws NullReferenceException.
			if (val is float)
			{
				Add(section, key, ((float)val).ToString(CultureInfo.InvariantCulture));
			}
			else if (val is double)
			{
				Add(section, key, ((double)val).ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				Add(section, key, val.ToString());
			}
		}

		public void Add(string section, string key, object val, bool isOverride)
		{
			if (val is float)
			{
				Add(section, key, ((float)val).ToString(CultureInfo.InvariantCulture), isOverride);
			}
			else if (val is double)
			{
				Add(section, key, ((double)val).ToString(CultureInfo.InvariantCulture), isOverride);
			}
			else
			{
				Add(section, key, val.ToString(), isOverride);
			}
		}
        #endregion Add
			
		#region Searching

		/// <summary>
		/// 获取给定段的给定变量
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public string this[string section, string key]
		{
			get
			{
				Section p = this.GetSection(section);
				// A missing section gives string.Empty, but a missing key in an existing section
				// gives null, so callers must handle both.
				if (p != null)
				{
					return p[key];
				}
				return string.Empty;
			}
			set
			{
				// Setting creates the section on demand, overwrites any existing value and makes
				// that section current.
				currentSection = CreateSection(section);
				currentSection[key] = value;
			}
		}

		/// <summary>
		/// 判断指定的节是否存在
		/// </summary>
		public bool Exists(string secName)
		{
			return _map.ContainsKey(secName);
		}

		/// <summary>
		/// 判断指定节下的参数是否存在
		/// </summary>
		public bool Exists(string secName, string key)
		{
			Section section = GetSection(secName);
			if (section == null)
			{
				return false;
			}
			return section.Exists(key);
		}

		#endregion

		#region Remove

		/// <summary>
		/// 增加数据块
		/// </summary>
		/// <param name="section"></param>
		public void Add(Section section)
        {
			// _map.Add throws ArgumentException if a section with the same name is already
			// present; otherwise the added section becomes current.
			currentSection = section;
			_map.Add(section.Name, section);
        }

		/// <summary>
		/// 移除一个Setting
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <returns>要删除的项目的值</returns>
		public string Remove(string section, string key)
        {
			string val = null;
			// currentSection is repointed here and becomes null if the section does not exist.
			currentSection = GetSection(section);
            if (currentSection != null)
            {
				val = currentSection[key];//保存即将删除项目的值

				currentSection.Remove(key);
                // An emptied section is deleted. This also happens when the key was absent and the
                // section was already empty, such as one just made by CreateSection.
                if(currentSection.Count == 0)
                {
                    _map.Remove(currentSection.Name);
                    currentSection = null;
                }
            }
			return val;
        }

		/// <summary>
		/// 移除一整个section
		/// </summary>
		/// <param name="sectionName"></param>
		/// <returns></returns>
        public Section Remove(string sectionName)
        {
			Section section = GetSection(sectionName);
			if (section != null)
			{
				_map.Remove(sectionName);
			}
			// With an unknown name and no current section, both are null and this assignment
			// changes nothing.
			if (section == currentSection)
			{
				currentSection = null;
			}
            return section;
        }
		#endregion

		#region 更具体的数据类型
		
		/// <summary>
		/// 
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public bool GetIntBool(string section, string key)
        {
            int temp;
            temp = GetInt(section,key );
            // A missing or unparsable value reads as 0 and so as false; any non-zero number,
            // including -1, is true.
            if (temp == 0)
            {
                return false;
            }
            else
            {
                return true;
            }            
        }


		/// <summary>
		/// 获取一个描述段的整数
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		public int GetInt(string section, string key)
		{
			return GetInt(section, key, 0);
		}

        public int GetInt(string section, string key,int defaultValue)
        {
			string valStr = GetValue(section, key);
			// GetValue returns null for a missing section or key. An empty stored value still goes
			// to TryParse and falls back there.
			if (valStr == null)
            {
                return defaultValue;
            }
            int val;
            // int.TryParse uses the current culture with integer style, so "1.5" or "12abc" give
            // defaultValue.
            return int.TryParse(valStr, out val) ? val : defaultValue;
        }
        
        /// <summary>
        /// 获取指定的Float类型数值，为精确数值，能够反映浮点数精度
        /// </summary>
        /// <param name="section">段落</param>
        /// <param name="key">项目名称</param>
        /// <returns>数值，如果是空值或者转化格式错误，返回0</returns>
		public float GetFloat(string section, string key)
		{
			return GetFloat(section,key,0.0f);
		}

		public float GetFloat(string section, string key,float defaultValue)
        {
			string valueStr = GetValue(section, key);                       //读取字符串
			if (valueStr == null)                                  //判断字符串是否为空
			{
				return defaultValue;
			}
			float val;
			// NumberStyles.Any with the invariant culture accepts thousands separators, signs and
			// exponents: "1,000.5" parses to 1000.5.
			if (!float.TryParse(valueStr,NumberStyles.Any, CultureInfo.InvariantCulture,out val))
			{
				val = defaultValue;
			}

			return val;	//返回最精的数值
        }

		#endregion

		#region ValuesReading
        /// <summary>
        /// 获得给定项目的值,如果为空，则返回给定的默认值
        /// </summary>
        /// <param name="section">段落</param>
        /// <param name="key">项目名。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>获得的值。</returns>
		public string GetValue(string section, string key, string defaultValue)
		{
			// Only null is replaced; an empty string stored for the key is returned as it is.
			string val = GetValue(section,key);
			if(val == null)
			{
				val = defaultValue;
			}
			return val;
		}

		public Section CreateSection(string sectionName)
		{ 
			// Get-or-create: a new section is registered through Add(Section), which also makes it
			// current.
			Section section = GetSection(sectionName);
			if (section == null)
			{
				section = new Section(sectionName);
				Add( section);
			}
			return section;
		}
		
		/// <summary>
		/// 从给定的Setting段中读取指定的数据,返回一个字符串
		/// </summary>
		public string GetValue(string section, string key)
        {
            string val = null;
			// This lookup moves currentSection, to null if the section is missing, which changes
			// what GetValue(key) returns afterwards.
			currentSection = GetSection(section);
            if (currentSection != null)
            {
                val = currentSection[key];
            }
            return val;
        }


		/// <summary>
		/// 取得索定的段
		/// </summary>
		/// <param name="sectionName"></param>
		/// <returns>索定的段，或空</returns>
		public Section GetSection(string sectionName)
		{
			Section section;
			// Unknown names give null; a null name makes the dictionary throw
			// ArgumentNullException.
			_map.TryGetValue(sectionName, out section);
			return section;
		}

		/// <summary>
		/// 写文件
		/// </summary>
		/// <param name="writer"></param>
        public void SaveToStream(TextWriter writer)
        {
            // Sections come out in dictionary enumeration order, with no comments and no blank
            // lines between them.
            foreach(Section i in _map.Values)
            {
                i.SaveToStream(writer);
            }
        }

		/// <summary>
		/// 把当前对象转换成INI格式字符串
		/// </summary>
		/// <returns>转换所得的INI格式字符串</returns>
		public override string ToString()
		{
			StringBuilder strBuilder = new StringBuilder();
			StringWriter iniWriter = new StringWriter(strBuilder);
			SaveToStream(iniWriter);
			iniWriter.Close();
			return strBuilder.ToString();
		}
        #endregion // END OF ValuesReading

		#region 增加当前段方法
		/// <summary>
		/// 设定当前编辑段名
		/// </summary>
		/// <param name="sec">段名</param>
		public void SetCurSection(string sec)
		{
			// An unknown name leaves no current section, so GetValue(key) then returns null.
			currentSection = GetSection(sec);
		}

		/// <summary>
		/// 根据段名获得本设定段的setting值
		/// </summary>
		/// <param name="key">项目的键名</param>
		/// <returns>值，如果获取失败，要么本段不存在，要么key不存在。</returns>
		public string GetValue(string key)
		{
			string val = null;
			if (currentSection != null)
			{
				val = currentSection[key];
			}
			return val;
		}
        #endregion

        #region MethodsIniInitializationHelper
		/// <summary>
		/// 初始化
		/// </summary>
		private void Initial()
		{
			_map = new Dictionary<string, Section>(6);
		}
		
		/// <summary>
        /// 从输入流读出INI配置文件中的信息，生成相应的Section和Setting存入_map容器中
        /// </summary>
		/// <param name="reader">值读源</param>
		void LoadStream(TextReader reader)
		{
			for (; ; )
			{
				string line = reader.ReadLine(); //一次读一行数据
				if (line == null)
				{ // 到文件尾
					// The caller's reader is closed once input ends.
					reader.Close();

					break;
				}
				// The whole line is trimmed, so indented headers and comments are still
				// recognized.
				line = line.Trim();
				if (IsSection(line))
				{
					// Only the brackets are stripped: "[ net ]" yields the name " net " with its
					// spaces, and "[]" gives an empty name. A header repeating an existing name
					// makes _map.Add throw ArgumentException.
					string sectionName = line.Substring(1, line.Length - 2);
					currentSection = new Section(sectionName);
					_map.Add(sectionName,currentSection);
				}
				else if (!IsComment(line))
				{
					ParseString(line); //分析读出的值
				}
			}
		}

		/// <summary>
		/// 检测是否是一个段名，其标识为：左有"["，右有"]"
		/// </summary>
		private Boolean IsSection(String line)
		{
			Boolean result = false; //假设不是段落
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// 检测是否是注释
		/// </summary>
		private Boolean IsComment(String line)
		{
			Boolean result = false;  //假设不是注释
			for (int idx = 0; idx < COMMEMT_HEAD.Length; idx++)
			{
				// Only the start of a line is checked, so a ';' later in a line stays part of the
				// value.
				if (line.StartsWith(COMMEMT_HEAD[idx]))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// 分析非注释和Section名那一行
		/// </summary>
		/// <param name="line"></param>
		private void ParseString(string line)
		{
			if (line.Length > 0)
			{
                string key = "";
                string val = "";
				// The split is at the first '=', so "url=a=b" gives key "url" and value "a=b". A
				// line without '=' becomes a key with an empty value.
				int split = line.IndexOf("=");  //找到一条数据中等号的位置
				if (split == -1)
				{
					key = line;
					val = "";
				}
				else
				{
					key = line.Substring(0, split);
					val = line.Substring(split + 1);
				}
				// Entries before the first header have no section and are dropped. A key repeated
				// within one section makes Section.Add throw.
				if (currentSection != null)
                    currentSection.Add(key.Trim(), val.Trim());
			}
		}
		#endregion
    }
}
