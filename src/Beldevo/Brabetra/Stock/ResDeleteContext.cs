using System;
using System.IO;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Process;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 一次连锁删除: 每个资源经其解析器删除一次, 登记的动作在数据行删除之后执行
    /// </summary>
    internal class ResDeleteContext : DeleteContext<Resource>
    {
        public ResDeleteContext(ElecrocDataContext data)
            : base(data)
        {
        }

        protected override void DeleteOnce(Resource res)
        {
            ExtPoint.Services.Fire(new ResourcePreDeleteArgs { Resource = res });
            ResourceExtension.Resolver(res.Type).ChainDelete(res, this);

            _data.NodeResIns.DeleteAllOnSubmit(res.NodeResIns.ToList());
            _data.StoreResources.DeleteAllOnSubmit(res.StoreResources.ToList());
            _data.Resources.DeleteOnSubmit(res);
            ExtPoint.Services.Fire(new ResourcePostDeleteArgs { Resource = res });
        }

        public override void DeleteFile(string path)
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
    }
}
