/*
 * Represents an input file as a stock resource whose name is its file path, and writes its detail
 * record through the database context. InxFile reads the file name and last-write time from that
 * path. InxResInfo and its SubInxFileInfo entries are the serialized detail that WriteInxResource
 * passes to SetInfo after it loads or creates the resource by type and name.
 */
using System;
using System.Linq;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using System.IO;
using System.Runtime.Serialization;

namespace Beldevo.Brabetra
{
    [Serializable]
    public class InxFile : Stock.ConcreteRes<InxResInfo>, Stock.IResource
    {
        public InxFile(DB.Resource res)
            : base(res)
        { }

        public InxFile()
        { }

        public string RelativePath
        {
            get;
            set;
        }

        /// <summary>
        /// Passes straight through to the base name, which the other properties here treat as the
        /// file path.
        /// </summary>
        public string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        /// <summary>
        /// Falls back to the bare file name when no display text is stored. Setting it also stamps
        /// Version with the file's current last-write time.
        /// </summary>
        public string Label
        {
            get
            {
                return DisplayInfo ?? FileName;
            }
            set
            {
                DisplayInfo = value;
                Version = LastUpdate;
            }
        }

        public string PathName
        {
            get
            {
                return Name;
            }
        }

        public string FileName
        {
            get
            {
                return Path.GetFileName(PathName);
            }
        }

        /// <summary>
        /// Read from the file system each time it is asked for, through FileLastWrite on the path.
        /// </summary>
        public System.DateTime LastUpdate
        {
            get
            {
                return FileLastWrite(PathName);
            }
        }

        /// <summary>
        /// Returns the first parent dependency whose parent resource has type XPRESSO, or null when
        /// there is none.
        /// </summary>
        protected DB.Depend DependPDL()
        {
            return DBRow.Depend_Parents.FirstOrDefault(r => r.Resource_Parent.Type == ResType.XPRESSO);
        }

        public override void SetInfo(InxResInfo info)
        {
            base.SetInfo(info);
        }
    }

    #region InxFile数据协议
    /// <summary>
    /// XPresso输入文件的部分数据结构
    /// </summary>
    [DataContract]
    public class SubInxFileInfo : System.IComparable<SubInxFileInfo>
    {
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public int pageNum { get; set; }
        [DataMember]
        public int fromPage { get; set; }
        [DataMember]
        public int toPage { get; set; }

        #region IComparable 成员

        public int CompareTo(SubInxFileInfo other)
        {
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// Inx文件的数据结构
    /// </summary>
    [DataContract]
    public class InxResInfo : Stock.ResDetail
    {
        [DataMember]
        public int totalCount { get; set; }
        [DataMember]
        public int baseTemplatePage { get; set; }
        [DataMember]
        public int formReuseType { get; set; }
        [DataMember]
        public int encrypted { get; set; }
        [DataMember]
        public string createTime { get; set; }
        /// <summary>
        /// Both this and createTime are kept as strings in the serialized data rather than as typed
        /// date or number values.
        /// </summary>
        [DataMember]
        public string fileSize { get; set; }

        //与拼大版文件共有
        [DataMember]
        public SubInxFileInfo[] subInxFiles { get; set; }
    }
    #endregion
}

namespace Beldevo.Brabetra
{
    public static class InxFileExtension
    {
        /// <summary>
        /// 创建Inx文件资源
        /// </summary>
        /// <returns></returns>
        public static int CreateInxResource()
        {
            return 0;
        }

        /// <summary>
        /// 创建Inx文件资源
        /// </summary>
        /// <param name="db"></param>
        /// <param name="resType"></param>
        /// <param name="pathName"></param>
        /// <param name="name"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static InxFile WriteInxResource(this DBContext db, byte resType, string pathName, string name, InxResInfo info)
        {
            // Looks the resource up by type and name, creating it when needed; nothing in this
            // method submits the context.
            InxFile inx = db.LoadOrCreate<InxFile>(resType, name);
            inx.SetInfo(info);
            return inx;
        }
    }
}
