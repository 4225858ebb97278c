using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 一次连锁删除: 每个资源经其解析器删除一次, 文件在数据行删除之后才删
    /// </summary>
    internal class ResDeleteContext : IDeleteContext<Resource>
    {
        private readonly ElecrocDataContext _data;
        private readonly HashSet<Resource> _deleted = new HashSet<Resource>();
        private readonly List<Action> _flawAware = new List<Action>();

        public ResDeleteContext(ElecrocDataContext data)
        {
            _data = data;
        }

        public bool Contains(Resource res)
        {
            return _deleted.Contains(res);
        }

        public void Delete(Resource res)
        {
            if (res == null || !_deleted.Add(res))
            {
                return;
            }
            ExtPoint.Services.Fire(new ResourcePreDeleteArgs { Resource = res });
            ResourceExtension.Resolver(res.Type).ChainDelete(res, this);

            _data.NodeResIns.DeleteAllOnSubmit(res.NodeResIns.ToList());
            _data.StoreResources.DeleteAllOnSubmit(res.StoreResources.ToList());
            _data.Resources.DeleteOnSubmit(res);
            ExtPoint.Services.Fire(new ResourcePostDeleteArgs { Resource = res });
        }

        public void DeleteFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        public void RegisterFlawAware(Action action)
        {
            _flawAware.Add(action);
        }

        public void RegisterDefered(Action action)
        {
            _flawAware.Add(action);
        }

        /// <summary>
        /// 执行登记的善后动作, 失败的不影响其他的
        /// </summary>
        public void Finish()
        {
            foreach (var action in _flawAware)
            {
                try
                {
                    action();
                }
                catch (Exception)
                {
                }
            }
            _flawAware.Clear();
        }
    }
}
