/*
 * Extension methods that derive a JTP's file paths from XMLLoc and XMLName and move its parameter
 * and template XML between disk and text or streams. Property calls pick a JTPProperties wrapper
 * by JTPType and feed it the root of the _Para file. JDF calls fetch a JdfWrapper keyed by JTPType
 * from the service hub, read parameters through LoadParamFile, and save a minimal document built
 * by CreateMinimal. Templates live in the .tpls directory, where TplXmlPathName maps names to
 * files; the name "initial" maps to the _Initial file instead.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Jdf.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Beldevo.Brabetra.JTP
{
    public static class JTPExtension
    {
        /// <summary>
        /// 获取初始化预检项xml路径名
        /// </summary>
        public static string InitialTPLXmlPathName(this JTPClass obj)
        {
            // The name is split at its last dot, so XMLLoc must end with a separator and XMLName
            // must contain a dot; with no dot, LastIndexOf gives -1 and Substring throws. For
            // example, XMLLoc "data\" and XMLName "scr.xml" give "data\scr_Initial.xml".
            int i = obj.XMLName.LastIndexOf(".");
            StringBuilder path = new StringBuilder();
            path.Append(obj.XMLLoc).Append(obj.XMLName.Substring(0, i));
            path.Append("_Initial").Append(obj.XMLName.Substring(i));
            return path.ToString();
        }

        public static string TPLDirPathName(this JTPClass obj)
        {
            string name = obj.XMLName;
            string loc = obj.XMLLoc;
            int i = name.LastIndexOf(".");
            StringBuilder path = new StringBuilder();
            path.Append(loc).Append(name.Substring(0, i));
            // This uses the same split but drops the extension, so "scr.xml" gives the directory
            // "data\scr.tpls".
            path.Append(".tpls");
            return path.ToString();

        }
        /// <summary>
        /// 获取预检项参数xml路径
        /// </summary>
        public static string PropertyXmlPathName(this JTPClass obj)
        {
            string name = obj.XMLName;
            string loc = obj.XMLLoc;
            int i = name.LastIndexOf(".");
            StringBuilder path = new StringBuilder();
            path.Append(loc).Append(name.Substring(0, i));
            // For example, "scr.xml" gives "data\scr_Para.xml", the file that LoadPropertyFile and
            // the dictionary overload of UpdateJTPProperties read.
            path.Append("_Para").Append(name.Substring(i));
            return path.ToString();
        }
        public static string LoadJTPProperties(this JTPClass obj)
        {
            byte type = obj.JTPType;
            // CreateInstance returns null for a type it does not map, and the LoadParam call below
            // then throws NullReferenceException.
            JTPProperties wrapper = JTPProperties.CreateInstance(type);

            if (type == (byte)JTPType.LAYOUT_PROOF_FORM || type == (byte)JTPType.NEW_PROOF_FORM)//对新建校版需特殊处理
            {
                ((NewProofProperties)wrapper).JtpID = obj.JTPID;
            }
            using (StringWriter sw = new StringWriter())
            {
                // The wrapper writes INI-style text for the root of the _Para file into sw, and
                // that text is returned.
                wrapper.LoadParam(sw, LoadPropertyFile(obj));
                return sw.ToString();
            }
        }
        public static string UpdateJTPProperties(this JTPClass obj)
        {
            JTPProperties wrapper = JTPProperties.CreateInstance(obj.JTPType);

            using (StringWriter sw = new StringWriter())
            {
                wrapper.UpdateParam(sw, LoadPropertyFile(obj));
                return sw.ToString();
            }
        }

        public static void UpdateJTPProperties(this JTPClass obj, System.Collections.IDictionary param)
        {
            JTPProperties wrapper = JTPProperties.CreateInstance(obj.JTPType);
            XmlDocFile xmlDoc = new XmlDocFile();
            xmlDoc.XmlResolver = null;
            try
            {
                // The file is loaded, changed in memory and saved back to the same path. Any
                // failure, including one from Save, is rethrown as a plain Exception without the
                // original as its inner exception.
                xmlDoc.Load(PropertyXmlPathName(obj));
                wrapper.UpdateParam(param, xmlDoc.DocumentElement);
                xmlDoc.Save(PropertyXmlPathName(obj));
            }
            catch
            {
                throw new Exception("Parameter file invalid !");
            }
        }
        public static void LoadXml(this JTPClass obj, Stream s)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            jdf.XMLLoc = obj.XMLLoc;
            // The wrapper gets the stream, XMLLoc as its location, and the root element of the
            // file at XmlPathName as its parameters.
            jdf.ReadJdf(s, LoadParamFile(obj.XmlPathName));
        }
        public static void SaveXml(this JTPClass obj, Stream s)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            // A fresh minimal element goes to WriteJdf with the stream, and then the element's
            // owning document is written to XmlPathName.
            XmlElement doc = jdf.CreateMinimal();
            jdf.WriteJdf(s, doc);
            doc.OwnerDocument.Save(obj.XmlPathName);
        }
        public static string LoadXml(this JTPClass obj)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            // Unlike the stream overload, this sets the wrapper's XMLLoc to the full XmlPathName.
            jdf.XMLLoc = obj.XmlPathName;
            return jdf.ReadJdf(LoadParamFile(obj.XmlPathName));
        }
        public static void SaveXml(this JTPClass obj, string s)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            XmlElement doc = jdf.CreateMinimal();
            jdf.WriteJdf(s, doc);
            doc.OwnerDocument.Save(obj.XmlPathName);
        }
        public static IEnumerable<string> GetTPLNameList(this JTPClass obj)
        {
            // The method is an iterator, so the directory is created and listed only when
            // enumeration starts, not when the method is called.
            String tplLoc = obj.TPLDirPathName();
            if (!Directory.Exists(tplLoc))
            {
                Directory.CreateDirectory(tplLoc);
            }
            string[] allTPLPathNames = Directory.GetFiles(obj.TPLDirPathName(), "*.xml");
            // The two built-in names always come first, even when the directory holds no
            // templates. File names follow with ".xml" cut off, so "night.xml" yields "night".
            yield return "default";
            yield return "initial";
            foreach (string fileXmlPathName in allTPLPathNames)
            {
                FileInfo fileInfo = new FileInfo(fileXmlPathName);
                string fileXmlName = fileInfo.Name;
                var fileXmlNameInt = fileXmlName.LastIndexOf(".xml");
                yield return fileXmlName.Substring(0, fileXmlNameInt);
            }
        }
        /// <summary>
        /// 根据模板名读取模板
        /// </summary>
        /// <param name="tplName">模板名</param>
        public static void LoadTplXml(this JTPClass obj, Stream s, string tplName)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            // Only "initial" is treated specially; every other name, including "default", resolves
            // to <name>.xml in the .tpls directory.
            if (tplName == "initial")
            {
                jdf.ReadJdf(s, LoadParamFile(obj.InitialTPLXmlPathName()));
            }
            else
            {
                jdf.ReadJdf(s, LoadParamFile(TplXmlPathName(obj, tplName)));
            }
        }
        public static string LoadTplXml(this JTPClass obj, string tplName)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            if (tplName == "initial")
            {
                return jdf.ReadJdf(LoadParamFile(obj.InitialTPLXmlPathName()));
            }
            else
            {
                return jdf.ReadJdf(LoadParamFile(TplXmlPathName(obj, tplName)));
            }
        }
        
        public static void SaveTplXml(this JTPClass obj, Stream s, string tplName)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            XmlElement xmlDoc = jdf.CreateMinimal();
            jdf.WriteJdf(s, xmlDoc);
            // Unlike the string overload below, this overload does not delete an existing file
            // before saving.
            xmlDoc.OwnerDocument.Save(TplXmlPathName(obj, tplName));
        }

        public static void SaveTplXml(this JTPClass obj, string s, string tplName)
        {
            IKeyedPackager<int, JdfWrapper> packager = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = packager.Make(obj.JTPType);
            XmlElement xmlDoc = jdf.CreateMinimal();
            jdf.WriteJdf(s, xmlDoc);
            string path = TplXmlPathName(obj, tplName);
            // save的时候会检查文件是否存在，存在则抛出异常，这里加上删除的逻辑，即如果重名了就覆盖
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            xmlDoc.OwnerDocument.Save(path);
        }
        /// <summary>
        /// 删除预检项的指定模板
        /// </summary>
        /// <param name="tplName">模板名字</param>
        public static bool DeleteTplXml(this JTPClass obj, string tplName)
        {
            // Any exception, including the ArgumentException for a name outside the template
            // directory, becomes false.
            try
            {
                string path = TplXmlPathName(obj, tplName);
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private static string TplXmlPathName(JTPClass obj, string tplName)
        {
            string dir = Path.GetFullPath(obj.TPLDirPathName());
            // GetFullPath resolves ".." parts, and the resulting directory is then compared,
            // ignoring case, with the .tpls directory. For example, "a" gives <dir>\a.xml and
            // passes, while "..\a" or "sub\a" lands in another directory and throws.
            string path = Path.GetFullPath(obj.TPLDirPathName() + "\\" + tplName + ".xml");
            if (!string.Equals(Path.GetDirectoryName(path), dir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid template name", "tplName");
            }
            return path;
        }
        /// <summary>
        /// 加载Xml参数文件
        /// </summary>
        static XmlElement LoadParamFile(string xmlFilePath)
        {
            XmlDocFile xmlDoc = new XmlDocFile();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(xmlFilePath);
            }
            catch
            {
                // Any load failure, such as a missing file or malformed XML, surfaces with the
                // same generic message.
                throw new Exception("Parameter file invalid !");
            }
            return xmlDoc.DocumentElement;
        }

        private static XmlElement LoadPropertyFile(this JTPClass obj)
        {
            XmlDocFile xmlDoc = new XmlDocFile();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(obj.PropertyXmlPathName());
            }
            catch
            {
                // This behaves like LoadParamFile but always reads the _Para file given by
                // PropertyXmlPathName.
                throw new Exception("Parameter file invalid !");
            }
            return xmlDoc.DocumentElement;
        }
    }
}
