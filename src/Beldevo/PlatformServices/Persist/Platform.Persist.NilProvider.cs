using System;
using System.Threading;
using System.IO;
using System.Collections;


namespace Beldevo.PlatformServices.Persist
{
    /// <summary>
    ///     空持久化服务。
    /// </summary>
    public class NilPersist: IPersistProvider
    {
        /// <summary>
        ///     动态增长的临时标识。
        /// </summary>
        private int _id;

        /// <summary>
        ///     固定标识。
        /// </summary>
        /// <returns></returns>
        public object FixedID(int index)
        {
            // Fixed IDs are zero or negative (index 3 gives -3), while NextID starts at 1. The two
            // ranges stay apart for any index of zero or more.
            return -index;
        }

        /// <summary>
        ///     生成标识。
        /// </summary>
        /// <returns></returns>
        public object NextID()
        {
            // Atomic, and the first call returns 1. After int.MaxValue calls the counter wraps to
            // negative values.
            return Interlocked.Increment(ref _id);            
        }

        /// <summary>
        ///     读取序列化
        /// </summary>
        public Stream ObjectReader(object id)
        {
            // Always throws, because nothing is ever stored to read back.
            throw new NotSupportedException("Unexpected !");
        }

        /// <summary>
        ///     序列化写。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Stream ObjectWriter(object id)
        {
            // Everything written goes to Stream.Null and is discarded.
            return Stream.Null;
        }

        /// <summary>
        ///     删除序列化文件。
        /// </summary>
        /// <param name="dead"></param>
        public void Delete(ICollection dead)
        {
            // nothing
        }

        /// <summary>
        ///     持久化快照。
        /// </summary>
        /// <returns></returns>
        public object Snapshot()
        {
            // There is never a snapshot. Purge ignores whatever it receives.
            return null;
        }

        /// <summary>
        ///     删除序列化文件。
        /// </summary>
        /// <param name="snapshot"></param>
        /// <param name="alive"></param>
        public void Purge(object snapshot, ICollection alive)
        {
            // nothing
        }
        

        /// <summary>
        /// One shared instance, so all users share a single ID counter.
        /// </summary>
        private static NilPersist _inst = new NilPersist();

        /// <summary>
        ///     单例。
        /// </summary>
        public static NilPersist Instance
        {
            get
            {
                return _inst;
            }
        }
    }
    /// <summary>
    ///     <see cref="NilPersist"/>
    /// </summary>
    public class NilWrapper: IPersistProvider
    {
        /// <summary>
        ///     内部的实现。
        /// </summary>
        private IPersistProvider _inner;


        #region create impl object

            /// <summary>
            ///     依据接口情况创建一个合适的实现。
            /// </summary>
            /// <param name="inner"></param>
            /// <returns></returns>
            public static NilWrapper Wrap(IPersistProvider inner)
            {
                // Never wraps twice. A provider that implements IPersistProvider2 gets NilWrapper2
                // so that interface is kept. A null inner is not rejected here.
                if(inner is NilWrapper)
                    return (NilWrapper)inner;
                else
                if (inner is IPersistProvider2)
                    return new NilWrapper2(inner);
                else
                    return new NilWrapper(inner);
            }

        #endregion
        

        #region accessor

            /// <summary>
            ///     内部的实现。
            /// </summary>
            public IPersistProvider Inner
            {
                get
                {
                    return _inner;
                }
            }


            /// <summary>
            ///     固定标识。
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public object FixedID(int index)
            {
                return _inner.FixedID(index);
            }

            /// <summary>
            ///     生成标识。
            /// </summary>
            /// <returns></returns>
            public object NextID()
            {
                return _inner.NextID();
            }

            /// <summary>
            ///     读取序列化
            /// 
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            public Stream ObjectReader(object id)
            {
                return _inner.ObjectReader(id);
            }

            /// <summary>
            ///     序列化写。
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            public Stream ObjectWriter(object id)
            {
                // Writes are always discarded. Reads, IDs, deletes and purges still reach the
                // inner provider.
                return Stream.Null;
            }

            
            /// <summary>
            ///     删除序列化文件。
            /// </summary>
            /// <param name="dead"></param>
            public void Delete(ICollection dead)
            {
                _inner.Delete(dead);
            }

            /// <summary>
            ///     持久化快照。
            /// </summary>
            /// <returns></returns>
            public object Snapshot()
            {
                return _inner.Snapshot();
            }

            /// <summary>
            ///     删除序列化文件。
            /// </summary>
            /// <param name="snapshot"></param>
            /// <param name="alive"></param>
            public void Purge(object snapshot, ICollection alive)
            {
                _inner.Purge(snapshot, alive);
            }

        #endregion


        #region construct

            /// <summary>
            ///     <see cref="_inner"/>
            /// </summary>
            public NilWrapper(IPersistProvider inner)
            {
                _inner = inner;
            }

        #endregion
    }
    /// <summary>
    ///     <see cref="NilWrapper"/>
    /// </summary>
    public class NilWrapper2: NilWrapper, IPersistProvider2
    {
        /// <summary>
        ///     <see cref="NilWrapper.NilWrapper"/>
        /// </summary>
        public NilWrapper2(IPersistProvider inner): base(inner)
        {
            // nothing
        }

        /// <summary>
        ///     提交。
        /// </summary>
        public void Commit()
        {
            // nothing
        }

        /// <summary>
        ///     回退。
        /// </summary>
        public void Revert()
        {
            // nothing
        }
    }
}
