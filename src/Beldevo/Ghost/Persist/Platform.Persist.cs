/*
 * Wraps a persistable object in a cloak that batches save requests and swaps the object it fronts
 * between live, loading and saving forms. PersistCloak counts Hold/Release nesting and turns
 * Update calls made while held into a single DoUpdate, which hands the object to its owner's Save.
 * PersistCloak<N> holds the current inner object plus a SavingCloak, and serializes itself only as
 * an ID and an activator type. LockContent and UnlockContent bracket serialization so that the
 * inner object is the saving form while it runs. PersistCloakEx adds a countdown that unloads the
 * object to a stream from the owner after enough Dissociate calls.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Beldevo.PlatformServices;
using Beldevo.PlatformServices.Persist;


namespace Beldevo.Ghost.Persist
{
    /// <summary>
    ///     持久化对象的外壳。
    /// </summary>
    [Serializable]
    public abstract class PersistCloak : IPersistable
    {
        #region Private Fields

            private IProxy _skin;

            private IPersistMan _owner;


            /// <summary>
            /// Nesting depth of Hold/Enter calls; Update defers saving while this is above zero.
            /// </summary>
            private int _hold;

            /// <summary>
            /// Number of Update calls deferred while held. Only whether it is nonzero matters,
            /// because all of them collapse into one DoUpdate.
            /// </summary>
            private int _update;

        #endregion
    

        #region Public Properties

            /// <summary>
            ///     当前对象的所有者。
            /// </summary>
            public IPersistMan Owner
            {
                get
                {
                    return _owner;
                }
            }
            /// <summary>
            ///     外壳的门面对象。
            /// </summary>
            public IProxy Skin
            {
                get
                {
                    return _skin;
                }
            }

        #endregion


        #region Protected Methods

            /// <summary>
            ///     不允许持久化的阻塞。
            /// </summary>
            protected void Enter()
            {
                lock (this)
                    ++_hold;
            }

            /// <summary>
            ///     允许持久化的解锁。
            /// </summary>
            protected void Leave()
            {
                lock (this)
                {
                    // Each call must pair with an Enter. An inner Release only lowers the count,
                    // and only the outermost one can save. Example: Hold, Hold, Update, Release
                    // leaves _hold at 1 and _update at 1 with no save. The next Release drops
                    // _hold to 0, clears _update and calls DoUpdate once.
                    if (--_hold > 0)
                        return;

                    if (_update == 0)
                        return;

                    _update = 0;
                }

                // DoUpdate runs after the lock has been released, so the owner's Save does not run
                // while this object's monitor is held.
                DoUpdate();
            }

        #endregion


        #region Public Methods
        
            /// <summary>
            ///     <see cref="Enter"/>
            /// </summary>
            public void Hold()
            {
                Enter();
            }
            /// <summary>
            ///     <see cref="Leave"/>
            /// </summary>
            public void Release()
            {
                Leave();
            }

            /// <summary>
            ///     请求更新。
            /// </summary>
            public void Update()
            {
                lock (this)
                {
                    if (_hold > 0)
                    {
                        // While held, the request is only recorded, and the outermost Leave
                        // performs it. Example: two Updates while held raise _update to 2 but
                        // still produce a single save.
                        ++_update;
                        return;
                    }

                    _update = 0;
                }

                DoUpdate();
            }

            /// <summary>
            ///     执行更新。
            /// </summary>
            protected virtual void DoUpdate()
            {
                // Passes the cloak itself cast to IPersist. In this base class that cast yields
                // null unless a subclass implements IPersist, as PersistCloak<N> does.
                Owner.Save(this as IPersist);
            }

        #endregion


        #region IPersist Membe
                
            public IPersist Persist
            {
                get
                {
                    // The setter discards its value, so Persist always reports this object.
                    return this as IPersist;
                }
                set
                {
                    // nothing
                }
            }

        #endregion


        #region Constructor

            protected void Init(IProxyInit skin)
            {
                _skin = skin.Proxy;
                // The owner comes from the process-wide Platform.Host rather than from skin, so
                // Owner is whatever persistence service the host exposes when Init runs.
                _owner = Platform.Host.Persist;
            }

        #endregion
    }
    /// <summary>
    ///     持久化对象的外壳。
    /// </summary>
    [Serializable]
    public abstract class PersistCloak<N> : PersistCloak, IPersist, ISerializable, IProxy
        where N: class
    {
        #region Private Field

            /// <summary>
            /// Not serialized, so after deserialization _inner is null until SwitchInner sets it,
            /// for example through FixLoaded or FixUnloaded.
            /// </summary>
            [NonSerialized]
            protected N _inner;

            /// <summary>
            /// The saving-side cloak. Its Inner is the object Save writes and the source of
            /// NextProxy, so it must be set before those are used or FixLoaded, LockContent or
            /// UnlockContent runs.
            /// </summary>
            private SavingCloak<N> _saveProtect;

            private object _persistID;

        #endregion


        #region Public Properties
        
            /// <summary>
            ///     门面对象的真实类型。
            /// </summary>
            public abstract Type ActivatorType { get; }

            /// <summary>
            ///     外壳的内部对象，包括<c>NonCloak</c>和<c>LoadCloak</c>两种。
            /// </summary>
            public N Next
            {
                get
                {
                    return _inner;
                }
            }

            /// <summary>
            ///     <see cref="SavingCloak"/>
            /// </summary>
            public SavingCloak<N> Saving
            {
                get
                {
                    return this._saveProtect;
                }
                set
                {
                    this._saveProtect = value;
                }
            }


            /// <summary>
            ///     更新用于持久化的对象。
            /// </summary>
            /// <param name="next"></param>
            public void FixLoaded(N next)
            {
                // build
                SwitchInner(next);
                // Both this cloak and the saving cloak now point at next, so later saves write the
                // freshly loaded object.
                Saving.SwitchInner(next);
            }

            /// <summary>
            ///     结束持久化。
            /// </summary>
            public void PostLoaded()
            {
                Owner.Loaded(this);
            }

            /// <summary>
            ///     更新用户的代理对象。
            /// </summary>
            /// <param name="next"></param>
            public void FixUnloaded(N next)
            {
                // break
                SwitchInner(next);
                // This cloak keeps the proxy in next. Clearing the saving cloak's inner leaves
                // Save and NextProxy without a live object.
                Saving.SwitchInner(null);                
            }

            /// <summary>
            ///     序列化之前的阻塞。
            /// </summary>
            public void LockContent()
            {
                // ensure
                Saving.StartBlock();
                // The order matters: the saving cloak is blocked before it is installed as the
                // inner object. The `as N` cast yields null if SavingCloak<N> is not itself an N.
                SwitchInner(Saving as N);
            }
            
            /// <summary>
            ///     序列化之后的解锁。
            /// </summary>
            public void UnlockContent()
            {
                // restore                
                SwitchInner(Saving.Inner);
                // The inner object is restored from Saving.Inner before FinishBlock, which
                // reverses LockContent's order.
                Saving.FinishBlock();
            }
        
        #endregion


        #region IPersist Impl
        
            public IPersistable Host
            {
                get
                {
                    return this.Skin as IPersistable; 
                }
            }


            public bool IsLoad
            {
                get
                {
                    // True while the inner object is a LoadingCloak<N>; both Load and
                    // PersistCloakEx.Dissociate branch on this.
                    return this.Next is LoadingCloak<N>;
                }
            }

            
            public object PersistID
            {
                get
                {
                    if(_persistID == null)
                    {
                        lock(this)
                        {
                            // Double-checked locking: the unlocked test skips the lock once an ID
                            // exists, and the second test stops two threads from both generating
                            // one.
                            if(_persistID == null)
                            {
							    Owner.GenerateID(this);
							}
						}
					}

                    // Returns whatever _persistID holds after GenerateID. The getter never assigns
                    // it itself, so the result stays null unless the owner sets PersistID through
                    // the setter.
                    return this._persistID;
				}
				set
				{
				    this._persistID = value;
				}
            }


            public void Load()
            {
                LoadingCloak<N> load = this.Next as LoadingCloak<N>;

                // Load does nothing unless the inner object is a LoadingCloak<N>.
                if (load != null)
                    load.Load();
            }

            public void Save(Stream s, IFormatter f)
            {
                // Writes the saving cloak's inner object rather than this cloak, so the stream
                // holds the actual content.
                f.Serialize(s, this.Saving.Inner);
            }
        
        #endregion


        #region ISerializable Member
        
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                // The cloak is serialized as a PersistSkin that carries only the persist ID and
                // ActivatorType, so the inner object never enters this graph. Reading PersistID
                // here may generate an ID as a side effect.
                new PersistSkin
                ( 
                    (this as IPersist).PersistID, 
                    this.ActivatorType 
                ).GetObjectData(info, context);
            }

        #endregion


        #region IProxy

            IProxy IProxy.Next
            {
                get
                {
                    return NextProxy;
                }
            }

            /// <summary>
            ///     门面对象的内部适配器对象。
            /// </summary>
            public IProxy NextProxy
            {
                get
                {
                    return Saving.Inner as IProxy;
                }
            }

            void IProxy.Initialize(IProxyInit skin)
            {
                Init(skin);

                // Only when the inner object implements ILoadFixup is it fixed up and
                // initialization passed on to the next proxy. That proxy repeats this step for its
                // own inner object.
                ILoadFixup fix = _inner as ILoadFixup;

                if (fix != null)
                {
                    fix.Fixup(skin.Proxy, this);

                    IProxy proxy = NextProxy;

                    if (proxy != null)
                        proxy.Initialize(skin);
                }
            }

        #endregion
        

        #region Constructor
        
            /// <summary>
            ///     插入运行时代理对象。
            /// </summary>
            /// <param name="next"></param>
            protected void InitNextCloak(N next)
            {
                // nothing
            }

            /// <summary>
            ///     插入输入适配器对象。
            /// </summary>
            /// <param name="load"></param>
            protected void InitLoad(N load)
            {
                // nothing
            }

            /// <summary>
            ///     切换的内部对象。
            /// </summary>
            public void SwitchInner(N inner)
            {
                // A plain field write with no lock; IsLoad, Load and Next see the new value
                // immediately.
                _inner = inner;
            }
        
        #endregion
    }
    /// <summary>
    ///     持久化对象的外壳。
    /// </summary>
    [Serializable]
    public abstract class PersistCloakEx<N> : PersistCloak<N>, IPersist2
        where N: class
    {
        #region Incubate 

            /// <summary>
            ///     序列化，孵化对象。
            /// </summary>
            /// <param name="s"></param>
            /// <param name="f"></param>
            /// <returns></returns>
            protected abstract bool Unload(Stream s, IFormatter f);

            /// <summary>
            ///     剩余的孵化周期。
            /// </summary>
            public int RemainingCycles
            {
                get
                {
                    lock(this)
                        return _cycles;
                }
            }

            /// <summary>
            ///     休眠的状态。
            /// </summary>
            public bool Sleeping
            {
                get
                {
                    // The cloak is sleeping once the countdown reaches zero or below. That
                    // includes the state before any ResetCycles call, since _cycles starts at 0.
                    return RemainingCycles <= 0;
                }
            }
            
            /// <summary>
            ///     推进一个孵化周期。
            /// </summary>
            /// <returns></returns>
            public bool Dissociate()
            {
                // IsLoad is read without the lock. A cloak whose inner object is a LoadingCloak<N>
                // neither counts down nor unloads.
                if (IsLoad)   // lock free
                    return false;

                // Example: after ResetCycles(3), the first two calls leave 2 and then 1 and return
                // false. The third call brings _cycles to 0 and calls Unload. Later calls keep
                // decrementing below zero and try Unload each time while IsLoad stays false.
                lock (this)
                    if (--_cycles > 0)
                        return false;

                // Unload runs outside the lock, so the stream work does not hold this object's
                // monitor.
                return Unload();
            }

            /// <summary>
            ///     重置推进周期。
            /// </summary>
            /// <param name="life"></param>
            public void ResetCycles(int life)
            {
                lock (this)
                    _cycles = life;
            }

            private bool Unload()
            {
                IFormatter f;

                // The owner supplies the stream and formatter for this ID. A null stream makes the
                // result false without calling the abstract overload.
                Stream s = Owner.Unload(PersistID, out f);

                return s != null && Unload(s, f);
            }

        #endregion


        #region protected Fields

            /// <summary>
            /// The remaining countdown; it is read and written only under lock(this).
            /// </summary>
            private int _cycles;

        #endregion
    }
}
