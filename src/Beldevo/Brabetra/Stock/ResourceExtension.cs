using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.DB;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 资源的读取、创建、依赖关系与连锁删除
    /// </summary>
    public static class ResourceExtension
    {
        /// <summary>
        /// 没有注册解析器的资源类型: 依赖可以断开, 删除时只删自己
        /// </summary>
        private class Unresolved : ResResolver, IResResolver
        {
            public IResource Wrap(Resource res)
            {
                throw new NotSupportedException(string.Format("No IResResolver for resource type {0}", res.Type));
            }
        }

        private static readonly IResResolver _unresolved = new Unresolved();

        internal static IResResolver Resolver(byte type)
        {
            var finder = ExtPoint.Services.Find<IResResolverFinder>();
            var resolver = finder == null ? null : finder.MakeTry(type);
            return resolver ?? _unresolved;
        }

        #region 读取与创建
        public static IResource WrapRes(this Resource res)
        {
            return Resolver(res.Type).Wrap(res);
        }

        /// <summary>items 中其资源(id 取得资源 ID)仍在的</summary>
        public static IEnumerable<T> ResExist<T>(this DBContext db, IEnumerable<T> items, Func<T, int> id)
        {
            var ids = items.Select(id).ToList();
            var exist = new HashSet<int>(db.Context.Resources.Where(o => ids.Contains(o.ID)).Select(o => o.ID));
            return items.Where(o => exist.Contains(id(o))).ToList();
        }

        public static IResource Load(this DBContext db, int resID)
        {
            var res = TryLoad(db, resID);
            if (res == null)
            {
                throw new KeyNotFoundException(string.Format("Resource {0} not found", resID));
            }
            return res;
        }

        /// <summary>资源 resID, 按其次序</summary>
        public static IEnumerable<IResource> Load(this DBContext db, IEnumerable<int> resID)
        {
            return resID.Select(o => db.Load(o)).ToList();
        }

        public static IResource TryLoad(this DBContext db, int resID)
        {
            var row = db.ResourceFromID(resID);
            return row == null ? null : row.WrapRes();
        }

        /// <summary>类型为 type 的全部资源(经其类型的解析器)</summary>
        public static IEnumerable<IResource> LoadByType(this DBContext db, int type)
        {
            return db.Context.Resources.Where(o => o.Type == type).AsEnumerable().Select(o => o.WrapRes()).ToList();
        }

        public static IQueryable<Resource> Resources(this DBContext db)
        {
            return db.Context.Resources;
        }

        /// <summary>
        /// 按名称取得资源, 没有则为 null
        /// </summary>
        public static T TryLoadByName<T>(this DBContext db, string name)
            where T : IResource
        {
            var row = db.ResourceFromName(name);
            return row == null ? default(T) : (T)Activator.CreateInstance(typeof(T), row);
        }

        /// <summary>
        /// 按名称取得资源(经其类型的解析器), 没有则为 null
        /// </summary>
        public static IResource TryLoadByName(this DBContext db, string name)
        {
            var row = db.ResourceFromName(name);
            return row == null ? null : row.WrapRes();
        }

        /// <summary>
        /// ids 所指的资源(每个一次), 只包装数据行
        /// </summary>
        public static IEnumerable<IResource> JoinResource(this IEnumerable<int> ids, IQueryable<Resource> res)
        {
            var set = ids.Distinct().ToList();
            return res.Where(o => set.Contains(o.ID)).AsEnumerable().Select(o => (IResource)new ConcreteRes<ResDetail>(o));
        }

        /// <summary>
        /// 按名称取得资源(经其类型的解析器), 没有则抛出
        /// </summary>
        public static IResource LoadByName(this DBContext db, string name)
        {
            var res = TryLoadByName(db, name);
            if (res == null)
            {
                throw new KeyNotFoundException(string.Format("Resource {0} not found", name));
            }
            return res;
        }

        public static T LoadByName<T>(this DBContext db, string name)
            where T : IResource
        {
            var res = TryLoadByName<T>(db, name);
            if (res == null)
            {
                throw new KeyNotFoundException(string.Format("Resource {0} not found", name));
            }
            return res;
        }

        /// <summary>
        /// 按类型与名称取得资源, 没有则新建一个(提交时插入)
        /// </summary>
        public static T LoadOrCreate<T>(this DBContext db, byte type, string name)
            where T : IResource, new()
        {
            var row = db.Context.Resources.FirstOrDefault(o => o.Type == type && o.Name == name);
            if (row != null)
            {
                return (T)Activator.CreateInstance(typeof(T), row);
            }
            var res = new T();
            res.DBRow.Type = type;
            res.DBRow.Name = name;
            db.Context.Resources.InsertOnSubmit(res.DBRow);
            return res;
        }
        /// <summary>
        /// 按类型与名称取得资源(只包装数据行), 没有则新建一个(提交时插入)
        /// </summary>
        public static IResource LoadOrCreate(this DBContext db, byte type, string name)
        {
            return db.LoadOrCreate<ConcreteRes<ResDetail>>(type, name);
        }

        /// <summary>
        /// 新建 type 类型、名为 name 的资源(提交时插入)
        /// </summary>
        public static T CreateNew<T>(this DBContext db, byte type, string name)
            where T : IResource, new()
        {
            var res = new T();
            res.DBRow.Type = type;
            res.DBRow.Name = name;
            db.Context.Resources.InsertOnSubmit(res.DBRow);
            return res;
        }

        /// <summary>
        /// 连锁删除资源(在当前的 DBTrans 之中)
        /// </summary>
        public static void Delete(this DBContext db, IResource res)
        {
            res.Delete();
        }

        /// <summary>资源行经其类型的解析器包装</summary>
        public static IEnumerable<IResource> MassWrap(this IEnumerable<Resource> rows)
        {
            return rows.AsEnumerable().Select(o => o.WrapRes()).ToList();
        }

        /// <summary>只包装了数据行的资源再经其类型的解析器包装</summary>
        public static IEnumerable<IResource> MassWrap(this IEnumerable<IResource> res)
        {
            return res.Select(o => o.DBRow.WrapRes()).ToList();
        }

        /// <summary>节点的输入资源的 ID(每个一次)</summary>
        public static IEnumerable<int> RefResID(this IQueryable<Node> nodes)
        {
            return nodes.SelectMany(o => o.NodeResIns).Select(o => o.ResID).Distinct().ToList();
        }
        #endregion

        #region 资源的属性
        public static DateTime Stamp(this IResource res)
        {
            return res.DBRow.LastUpdate ?? DateTime.MinValue;
        }

        public static int NodeID(this IResource res)
        {
            return res.DBRow.NodeID;
        }

        public static int JobID(this IResource res)
        {
            return res.DBRow.JobID;
        }

        public static void SetJobID(this IResource res, int jobID)
        {
            res.DBRow.JobID = jobID;
        }
        #endregion

        #region 依赖关系
        /// <summary>
        /// res 所依赖(由之生成)的资源
        /// </summary>
        public static IEnumerable<Resource> ResDependOn(this Resource res)
        {
            return res.Depend_Parents.Select(o => o.Resource_Parent);
        }

        /// <summary>
        /// 依赖(由之生成) res 的资源
        /// </summary>
        public static IEnumerable<Resource> ResDependBy(this Resource res)
        {
            return res.Depend_Children.Select(o => o.Resource_Child);
        }

        /// <summary>
        /// 记录 res 依赖 source 的 stamp 版本; 已有的依赖只更新版本
        /// </summary>
        public static Depend AddDependOn(this Resource res, Resource source, DateTime stamp)
        {
            var depend = res.Depend_Parents.FirstOrDefault(o => o.Resource_Parent == source);
            if (depend == null)
            {
                depend = new Depend();
                depend.Resource_Parent = source;
                depend.Resource_Child = res;
            }
            depend.SourceStamp = stamp;
            return depend;
        }

        /// <summary>
        /// 去掉一条依赖(提交时删除)
        /// </summary>
        public static void RemoveDependOn(this Resource res, Depend depend)
        {
            depend.Resource_Parent = null;
            res.Depend_Parents.Remove(depend);
        }

        /// <summary>
        /// 把依赖 depend 改为依赖 value; depend 为 null 则新加, value 为 null 则去掉
        /// </summary>
        public static void UpdateDepend(this Resource res, Depend depend, IResource value)
        {
            if (value == null)
            {
                if (depend != null)
                {
                    res.RemoveDependOn(depend);
                }
                return;
            }
            if (depend == null)
            {
                res.AddDependOn(value.DBRow, value.Stamp());
                return;
            }
            depend.Resource_Parent = value.DBRow;
            depend.SourceStamp = value.Stamp();
        }

        /// <summary>
        /// res 由之生成(所依赖)的资源
        /// </summary>
        public static IEnumerable<IResource> DependOn(this IResource res)
        {
            return res.DBRow.ResDependOn().Select(o => o.WrapRes()).ToList();
        }

        /// <summary>
        /// 由 res 生成(依赖它)的资源
        /// </summary>
        public static IEnumerable<IResource> DependBy(this IResource res)
        {
            return res.DBRow.ResDependBy().Select(o => o.WrapRes()).ToList();
        }

        /// <summary>
        /// 由 res 生成(依赖它)的资源; T 为 res 的类型
        /// </summary>
        public static IEnumerable<IResource> DependBy<T>(this T res)
            where T : IResource
        {
            return DependBy((IResource)res);
        }

        /// <summary>
        /// 直接与间接依赖 res 的全部资源(res 在前): 由近及远, 每个一次
        /// </summary>
        public static IEnumerable<IResource> DependByTree<T>(this T res)
            where T : IResource
        {
            var seen = new HashSet<Resource> { res.DBRow };
            var ret = new List<IResource> { res };
            var level = new List<Resource> { res.DBRow };
            while (level.Count > 0)
            {
                level = level.SelectMany(o => o.ResDependBy()).Where(o => seen.Add(o)).ToList();
                ret.AddRange(level.Select(o => o.WrapRes()));
            }
            return ret;
        }

        /// <summary>
        /// res 所依赖的最初的资源(自身不再依赖别的); res 不依赖别的则为它自己
        /// </summary>
        public static IEnumerable<IResource> DependRoots<T>(this T res)
            where T : IResource
        {
            var tree = res.DependOnTree().Concat(new IResource[] { res });
            return tree.Where(o => !o.DBRow.Depend_Parents.Any()).ToList();
        }

        /// <summary>
        /// res 直接与间接依赖的全部资源: 由近及远, 每个一次
        /// </summary>
        public static IEnumerable<IResource> DependOnTree(this IResource res)
        {
            var seen = new HashSet<Resource> { res.DBRow };
            var ret = new List<IResource>();
            var level = new List<Resource> { res.DBRow };
            while (level.Count > 0)
            {
                level = level.SelectMany(o => o.ResDependOn()).Where(o => seen.Add(o)).ToList();
                ret.AddRange(level.Select(o => o.WrapRes()));
            }
            return ret;
        }

        public static void DefaultBreakDepend(this Resource res, Resource resDependOn)
        {
            foreach (var depend in res.Depend_Parents.Where(o => o.Resource_Parent == resDependOn).ToList())
            {
                res.RemoveDependOn(depend);
            }
        }
        #endregion

        /// <summary>
        /// 经资源类型的解析器连锁删除 res(在当前的 DBTrans 之中), 然后执行解析器登记的文件清理
        /// </summary>
        public static void DeleteRow(this Resource res)
        {
            var ctx = new ResDeleteContext(ResDeleteContext.UnitData());
            ctx.Delete(res);
            ctx.Finish();
        }
    }
}
