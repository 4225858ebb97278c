using System;
using System.Collections;
using System.IO;

namespace Beldevo.Brabetra.Util
{
    /// <summary>
    /// 服务器端的INI读取器：Beldevo.Utils.INIFileAccessor，加上以Hashtable取一段、读后可不关闭读源
    /// </summary>
    public class INIFileAccessor : Beldevo.Utils.INIFileAccessor
    {
        public INIFileAccessor()
        {
        }

        public INIFileAccessor(string content)
            : base(content)
        {
        }

        public INIFileAccessor(TextReader reader)
            : base(reader)
        {
        }

        /// <param name="reader">值读源</param>
        /// <param name="closeReader">读完后是否关闭读源</param>
        public INIFileAccessor(TextReader reader, bool closeReader)
            : base(ReadAll(reader, closeReader))
        {
        }

        /// <summary>
        /// 取得一段的全部键值，段不存在时为null
        /// </summary>
        public new Hashtable GetSection(string sectionName)
        {
            Section section = base.GetSection(sectionName);
            if (section == null)
                return null;
            return new Hashtable((IDictionary)section.Content);
        }

        private static string ReadAll(TextReader reader, bool closeReader)
        {
            string content = reader.ReadToEnd();
            if (closeReader)
                reader.Close();
            return content;
        }
    }
}
