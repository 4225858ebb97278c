using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;
using Beldevo.Text;

namespace Beldevo.Brabetra.Client
{
    [ElecrocExtension]
    public class ResourceHandler
    {
        #region 扩展入口
        /// <summary>
        /// Registers two keyed packagers with the hub when the extension starts. The
        /// IResourceInfoHandler packager is registered empty and is what InfoHandler reads. The
        /// IJobResHandler packager is wrapped so that any key without its own handler still gets
        /// one.
        /// </summary>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Register<IKeyedPackager<int, IResourceInfoHandler>>(new KeyedPackager<int, IResourceInfoHandler>());
            hub.Register<IKeyedPackager<int, IJobResHandler>>(
                new KeyedDelegate<int, IJobResHandler>()
                {
                    Next = new KeyedPackager<int, IJobResHandler>(),
                    KeysCall = () => Enumerable.Range(0, 255),
                    FindCall = (next, type) =>
                    {
                        var makeInner = next.Find(type);
                        // Next is asked first, so a handler registered for a key replaces the
                        // fallback.
                        if (makeInner != null) return makeInner;  // 如果下层已经提供了Handler那么就不再提供，使用下层提供的.
                        // The fallback ignores its hub argument. The key is cast to byte, so 7
                        // gives ResType 7, and in the default unchecked context 300 would become
                        // 44.
                        return (hub2) => new SimpleJobResHandler() { ResType = (byte)type };
                    }
                });
        }
        #endregion

        /// <summary>
        /// 简单的
        /// </summary>
        private class SimpleJobResHandler : IJobResHandler
        {
            public byte ResType { get; set; }

            public IEnumerable<IResource> JobResAll(DBContext db, int jobID)
            {
                // Selects the job's resources whose Type equals this handler's ResType.
                return db.Resources().Where( o => o.JobID == jobID && o.Type == this.ResType ).MassWrap();
            }
        }
    }

    public static class ResInfoExtension
    {
        #region 取得指定资源的资源处理器ResInfoHandler
        public static IResourceInfoHandler InfoHandler(this IResource obj)
        {
            var h = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>();
            // The resource type is cast to int to serve as the packager key.
            return h.Make( (int) obj.ResType);  // 对应于一种资源类型的处理器
        }
        #endregion

        #region IEnumerable 排序 扩展
        /// <summary>
        /// These overloads differ from the LINQ ones by their bool parameter, so they are chosen
        /// only when that flag is passed; true switches to descending order.
        /// </summary>
        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> obj, Func<T, TKey> sort, bool descent)
        {
            if (descent) return obj.OrderByDescending(sort);
            return obj.OrderBy(sort);
        }
        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> obj, Func<T, TKey> sort, IComparer<TKey> comparer, bool descent)
        {
            if (descent) return obj.OrderByDescending(sort, comparer);
            return obj.OrderBy(sort, comparer);
        }
        public static IOrderedEnumerable<T> OrderByNameDef<T>(this IEnumerable<T> obj, Func<T, string> sort, bool descent)
        {
            // Names are compared with NaturalStringComparer.Value.
            return obj.OrderBy( sort, NaturalStringComparer.Value, descent );
        }
        public static IOrderedEnumerable<T> OrderByTimeDef<T>(this IEnumerable<T> obj, bool descent) where T: IResSortBox
        {
            // Sorts by the Stamp() value of each item's Resource.
            return obj.OrderBy(o => o.Resource.Stamp(), descent);
        }
        #endregion
    }
}
