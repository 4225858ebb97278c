/*
 * Tracks the resource instances a host uses and connects them to the host's acquire plugin while
 * the host runs. EnqueueTrigger2 registers a ResourceMan2 as the host's IResCluster at install. On
 * Host2StartedArgs it registers the host's IAcquire with each resource and polls the resources
 * whenever an item is enqueued. On Host2PreStopArgs it undoes both. ResourceAllocator2 resolves
 * the acquirer and the cluster from the host services on every access instead of caching them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Collections;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{

    public class ResourceMan2 : IResCluster
    {
        private List<IResInst> _list = new List<IResInst>(2);

        public ICollection Items { get { return _list; } }

        public bool Broken
        {
            get
            {
                // Broken only when every instance is unavailable. An empty list also counts as
                // broken, because All returns true on no elements.
                lock (_list) return _list.All((IResInst e) => !e.Resource.Instance.Available);
            }
        }

        public void Add(IResInst instance)
        {
            lock (_list) _list.Add(instance);
        }

        public void Remove(IResInst instance)
        {
            lock (_list) _list.Remove(instance);
        }
    }

    public class ResourceAllocator2
    {
        public IProcessHost2 Host { get; set; }

        protected IAcquire Request
        {
            get { return Host.Services.Make<IAcquire>(); }
        }

        protected IResCluster Cluster
        {
            get { return Host.Services.Make<IResCluster>(); }
        }

        public IEnumerable<IResInst> ReadList
        {
            // Casts each cluster item to IResInst as it is enumerated.
            get { return Cluster.InstAs<IResInst>(); }
        }

        public void Poll()
        {
            foreach (var rec in ReadList) rec.Resource.Poll();
        }

        public void PollIfActive()
        {
            // Polls only while an activity hold can be taken. The finally releases that hold even
            // if a resource's Poll throws.
            if (Host.Activity.StartActive()) {
                try {
                    Poll();
                }
                finally {
                    Host.Activity.ReleaseHold();
                }
            }
        }

        public void Register()
        {
            // Each resource is given the IAcquire resolved at that moment, and Unregister resolves
            // it again through Make.
            foreach (var rec in ReadList) rec.Resource.Register(Request);
        }

        public void Unregister()
        {
            foreach (var rec in ReadList) rec.Resource.Unregister(Request);
        }
    }

    public class EnqueueTrigger2 : IPluginInit2, IPlugin2
    {
        public void Initiate(IProcessHost2 host)
        {
            var feat = new ResourceAllocator2 { Host = host };
            // One delegate instance is kept so the stop handler disconnects exactly what the start
            // handler connected.
            EventHandler<ItemEnqueuedArgs> call = delegate(object o, ItemEnqueuedArgs a) { feat.PollIfActive(); };
            host.Signal.Connect(delegate(object o, Host2StartedArgs a)
            {
                a.Host.Signal.Connect(call); feat.Register();
            });
            host.Signal.Connect(delegate(object o, Host2PreStopArgs a)
            {
                // Resources are unregistered before the enqueue handler is disconnected, which
                // reverses the start order.
                feat.Unregister();
                a.Host.Signal.Disconnect(call);
            });
        }

        public void Shutdown(IProcessHost2 host) { }

        public void Install(IProcessHost2 host)
        {
            host.Plugin(this);
            host.Services.Register((IResCluster)(new ResourceMan2()));
        }
    }
}
