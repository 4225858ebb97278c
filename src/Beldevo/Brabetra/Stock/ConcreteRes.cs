using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Beldevo.Brabetra.DataContractExtension;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源的基类: 包装一行 Resources; 详细信息 T 以 DataContract 的 XML 存于 Tag
    /// </summary>
    public class ConcreteRes<T> : IResource
        where T : ResDetail
    {
        private readonly Resource _row;

        /// <summary>
        /// 新的资源(尚未存入数据库)
        /// </summary>
        public ConcreteRes()
        {
            _row = new Resource();
        }

        public ConcreteRes(Resource res)
        {
            _row = res;
        }

        public Resource DBRow
        {
            get { return _row; }
        }

        public int ID
        {
            get { return _row.ID; }
        }

        public ResType ResType
        {
            get { return new ResType(_row.Type); }
        }

        public string Name
        {
            get { return _row.Name; }
            set { _row.Name = value; }
        }

        public string DisplayInfo
        {
            get { return _row.DisplayInfo; }
            set { _row.DisplayInfo = value; }
        }

        /// <summary>
        /// 资源的版本(UpdateStamp), 依赖关系记录的就是它
        /// </summary>
        public DateTime Version
        {
            get { return _row.LastUpdate ?? DateTime.MinValue; }
            set { _row.LastUpdate = value; }
        }

        /// <summary>
        /// 最后更新: 这里是版本; 文件资源的类以文件的修改时间另行实现
        /// </summary>
        public DateTime LastUpdate
        {
            get { return Version; }
        }

        public virtual T CopyInfo()
        {
            return _row.Tag == null ? null : _row.Tag.ReadFromXML<T>();
        }

        public ResDetail CopyDetail()
        {
            return CopyInfo();
        }

        public virtual void SetInfo(T info)
        {
            _row.Tag = info == null ? null : new XDocument().WriteToXML(info);
        }

        /// <summary>
        /// 数据库中原有的资源
        /// </summary>
        public bool IsLoaded()
        {
            return _row.ID != 0;
        }

        /// <summary>
        /// 新建的资源, 尚未提交
        /// </summary>
        public bool IsCreated()
        {
            return _row.ID == 0;
        }

        public void Delete()
        {
            _row.DeleteRow();
        }

        /// <summary>
        /// 记录本资源依赖资源 resID 的 stamp 版本
        /// </summary>
        public void AddDependOn(int resID, DateTime stamp)
        {
            var depend = _row.Depend_Parents.FirstOrDefault(o => o.Source == resID);
            if (depend == null)
            {
                depend = new Depend { Source = resID };
                depend.Resource_Child = _row;
            }
            depend.SourceStamp = stamp;
        }

        /// <summary>
        /// 记录本资源依赖 source 的当前版本
        /// </summary>
        public void AddDependOn(IResource source)
        {
            AddDependOn(source.ID, source.Stamp());
        }

        /// <summary>
        /// 设定本资源依赖 source(其当前版本)
        /// </summary>
        public void SetDependOn(IResource source)
        {
            AddDependOn(source);
        }

        /// <summary>
        /// 加网时所用设备曲线的反曲线, 存于详细信息
        /// </summary>
        public string AntiCureStr
        {
            get
            {
                T info = CopyInfo();
                return info == null ? null : info.AntiCureStr;
            }
            set
            {
                T info = CopyInfo() ?? Activator.CreateInstance<T>();
                info.AntiCureStr = value;
                SetInfo(info);
            }
        }

        /// <summary>
        /// 提交本资源所在工作单元(DBContext.Current)的修改
        /// </summary>
        public void SubmitChanges()
        {
            DBContext.Current.SubmitChanges();
        }

        protected static IEnumerable<Resource> ResDependOn(Resource res)
        {
            return res.ResDependOn();
        }

        protected static string[] LineSplit(string text)
        {
            return text == null ? null : text.Split('\n');
        }

        protected static string LineJoin(params object[] parts)
        {
            return string.Join("\n", parts);
        }

        protected static DateTime FileLastWrite(string pathName)
        {
            return File.Exists(pathName) ? File.GetLastWriteTime(pathName) : DateTime.MinValue;
        }
    }
}
