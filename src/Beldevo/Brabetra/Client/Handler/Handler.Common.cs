/*
 * Sorts resources, or boxes holding them, by delegating to an IResourceInfoHandler chosen by
 * resource type, and builds detail records for loaded resources. SortContext packs the sort key,
 * direction and a KeyedCache of handlers found through ExtPoint.Services. The SortBox and Sort
 * extensions read that context, and each returns its input unchanged for ResSortType.Natural.
 * Mixed sequences are split by ResType so a handler only sorts its own type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Client.Handler
{
    /// <summary>
    /// Compares resources by ID alone, so two distinct objects with the same ID count as equal; the
    /// hash is the ID itself to stay consistent with that.
    /// </summary>
    public sealed class ResourceEquality : IEqualityComparer<IResource>
    {
        private ResourceEquality()
        {
        }

        public static readonly ResourceEquality Value = new ResourceEquality();

        public bool Equals(IResource x, IResource y)
        {
            return x.ID == y.ID;
        }

        public int GetHashCode(IResource obj)
        {
            return obj.ID;
        }
    }

    public class ResInfoContext
    {
        public ResSortType SortType;
        public bool Descent;

        public KeyedCache<int, IResourceInfoHandler> Finder;
    }

    public class BoxStatus : IResSortBox
    {
        public IResource Value { get; set; }
        public int Status { get; set; }


        public IResource Resource
        {
            get { return Value; }
        }
    }

    public static class HandlerHelper
    {
        public static IEnumerable<T> SortBox<T>(this IEnumerable<T> obj, int resType, ResInfoContext ctx)
            where T : IResSortBox
        {
            if (ctx.SortType == ResSortType.Natural) return obj;

            var handler = ctx.Finder.Make(resType);
            return handler.Sort(obj, ctx.SortType, ctx.Descent);
        }

        private class BoxBasic : IResSortBox
        {
            public IResource Resource { get; set; }
        }

        /// <summary>
        /// GroupBy keeps the order in which each ResType first appears, so the result is ordered by
        /// type first and sorted only within each type, e.g. input types 2, 8, 2 yield all type-2
        /// items and then all type-8 items.
        /// </summary>
        public static IEnumerable<T> SortBox<T>(this IEnumerable<T> obj, ResInfoContext ctx) where T : IResSortBox
        {
            if (ctx.SortType == ResSortType.Natural) return obj;

            return obj.GroupBy(o => o.Resource.ResType)
                .SelectMany(o => o.SortBox(o.Key, ctx));
        }


        public static IEnumerable<T> Sort<T>(this IEnumerable<T> obj, ResInfoContext ctx)
            where T : IResource
        {
            if (ctx.SortType == ResSortType.Natural) return obj;

            // Wrapping lets plain resources reuse SortBox; the cast back is valid because each box
            // holds the original element.
            var box = obj.Select(o => new BoxBasic {Resource = o}).SortBox(ctx)
                .Select(o => (T) o.Resource);
            return box;
        }

        public static ResInfoContext SortContext(this ResSortType sort, bool descent)
        {
            var finder = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>().CacheMake();
            return new ResInfoContext
                       {
                           Finder = finder,
                           SortType = sort,
                           Descent = descent,
                       };
        }


        public static ResInfoDetail[] DetailInfo(this DBContext db, int[] resID)
        {
            var finder = ExtPoint.Services.Find<IKeyedPackager<int, IResourceInfoHandler>>().CacheMake();
            return db.Load(resID).Select(res =>
                                       {
                                           var detail = finder.Make(res.ResType).DetailInfo(res);
                                           // JobID is set before the PdfResourceID lookup below,
                                           // which reads it from the detail.
                                           detail.JobID = res.JobID();
                                           // Only resources of type 8 get a PdfResID, and their
                                           // detail is cast to SurfaceDetail for that.
                                           if (res.ResType == 8)
                                           {
                                               (detail as SurfaceDetail).PdfResID = db.PdfResourceID(res.ID, res.DBRow.NodeID, detail.JobID);
                                           }
                                           return detail;
                                       }).ToArray();
        }


    }
}
