/*
 * Adapts the typed factory and packager interfaces onto another packager held in Next, and
 * forwards the wrap, removal, add and set calls to it unchanged. Only two operations can be
 * redirected. The key listing comes from KeysCall when that delegate is set, and lookups go
 * through the Finder object, which is handed Next as the packager to search. Next must be assigned
 * before use, and so must Finder before any lookup, because neither is checked for null.
 */
using System;
using System.Collections.Generic;


namespace Beldevo.Collections
{
    /// <summary>
    ///     强类型编织适配委托。
    /// </summary>
    public class TypedDelegate: ITypedFactory, ITypedPackager
    {
        #region Test Non-Public
            
            /// <summary>
            /// The packager that every call is forwarded to; assigning it changes the target for
            /// all later calls.
            /// </summary>
            public ITypedPackager Next { get; set; }

            /// <summary>
            ///     <see cref="ITypedCasting.Keys"/>
            /// </summary>
            public Func<IEnumerable<Type>> KeysCall { get; set; }

            /// <summary>
            ///     <see cref="ITypedCasting.Find"/>
            /// </summary>
            public ITypedFind Finder { get; set; }


            /// <summary>
            ///     <see cref="ITypedPackager.Wrap&lt;K&gt;"/>
            /// </summary>
            public void Wrap<K>
            (
             int order,
             Func<ITypedPackager, Func<ITypedPackager, K>, K> func
            )
            {
                // order is passed through as given. TypedDelegate keeps no wrapper list of its
                // own, so all wrapping state lives in Next.
                Next.Wrap<K>(order, func);
            }
            /// <summary>
            ///     <see cref="ITypedPackager.RemoveWrap&lt;K&gt;"/>
            /// </summary>
            public void RemoveWrap<K>
            (
             Func<ITypedPackager, Func<ITypedPackager, K>, K> func
            )
            {
                Next.RemoveWrap<K>(func);
            }
            /// <summary>
            ///     <see cref="ITypedPackager.RemoveAfter&lt;K&gt;"/>
            /// </summary>
            public void RemoveAfter<K>
            (
             Func<ITypedPackager, Func<ITypedPackager, K>, K> func
            )
            {
                Next.RemoveAfter<K>(func);
            }
            /// <summary>
            ///     <see cref="ITypedPackager.RemoveAll&lt;K&gt;()"/>
            /// </summary>
            public void RemoveAll<K>()
            {
                Next.RemoveAll<K>();
            }


            /// <summary>
            ///     <see cref="ITypedCasting.Keys"/>
            /// </summary>
            public IEnumerable<Type> Keys
            {
                get
                {
                    // When KeysCall is null the keys come from Next.Keys. Once KeysCall is set, it
                    // replaces Next's key list entirely rather than adding to it.
                    return
                        (KeysCall == null) ?
                            Next.Keys : KeysCall();
                }
            }

            /// <summary>
            ///     <see cref="ITypedCasting.Find&lt;K&gt;(ITypedFactory)"/>
            /// </summary>
            /// <typeparam name="K"></typeparam>
            /// <param name="factory"></param>
            /// <returns></returns>
            public Func<ITypedPackager, K> Find<K>()
            {
                // Finder decides how K is resolved. Passing Next makes it search the packager that
                // calls are forwarded to, not this adapter.
                return Finder.Find<K>(Next);
            }

        #endregion


        /// <summary>
        ///     <see cref="ITypedFactory.Remove&lt;K&gt;()"/>
        /// </summary>
        public void Remove<K>()
        {
            // Remove, Add and Set change only Next. KeysCall and Finder are left untouched, so
            // whatever they report is decided independently of these calls.
            Next.Remove<K>();
        }
        /// <summary>
        ///     <see cref="ITypedFactory.Add&lt;K&gt;"/>
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <param name="func"></param>
        public void Add<K>(Func<ITypedPackager, K> func)
        {
            Next.Add<K>(func);
        }
        /// <summary>
        ///     <see cref="ITypedFactory.Set&lt;K&gt;"/>
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <param name="func"></param>
        public void Set<K>(Func<ITypedPackager, K> func)
        {
            Next.Set<K>(func);
        }
    }
}
