using System.Linq;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 解析器的默认行为: 依赖可以断开; 删除时依赖它的资源问其解析器是断开还是一起删除
    /// </summary>
    public class ResResolver
    {
        public bool BreakDepend(Resource res, Resource resDependOn)
        {
            res.DefaultBreakDepend(resDependOn);
            return true;
        }

        public void ChainDelete(Resource res, IDeleteContext<Resource> ctx)
        {
            var deleting = ctx as ResDeleteContext;
            foreach (var child in res.ResDependBy().ToList())
            {
                if (deleting != null && deleting.Contains(child))
                {
                    continue;
                }
                if (!ResourceExtension.Resolver(child.Type).BreakDepend(child, res))
                {
                    ctx.Delete(child);
                }
            }
            foreach (var depend in res.Depend_Parents.ToList())
            {
                res.RemoveDependOn(depend);
            }
            foreach (var depend in res.Depend_Children.ToList())
            {
                depend.Resource_Child.RemoveDependOn(depend);
            }
        }
    }
}
