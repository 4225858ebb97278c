/*
 * Keeps a registry that maps each Type to one feature object, plus extension methods that read and
 * write it. FeaturesImp stores the entries and locks its dictionary on each change and lookup.
 * PluginHelper and PluginHelper<T> wrap it so callers key by a generic type argument instead of
 * passing a Type. TransientFilters is a plugin that registers itself in a site's plugin list on
 * Install. It owns a second, separate FeaturesImp that is created in Initiate and dropped in
 * Shutdown, and Filters() reaches that inner registry through the host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beldevo.Workflow.Resource;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public class FeaturesImp : IFeatures
    {
        /// <summary>
        /// Holds one object per Type key.
        /// </summary>
        private Dictionary<Type, object> _feat = new Dictionary<Type, object>();

        public void Feature(Type type, object obj)
        {
            // Dictionary.Add throws ArgumentException when the type is already present, so a
            // second registration fails instead of replacing the first. FilterChain.Chain removes
            // the old entry before adding a new head.
            lock (_feat) _feat.Add(type, obj);
        }

        public object Find(Type feature)
        {
            object plug;
            // TryGetValue leaves plug null when the type is absent, so Find returns null instead
            // of throwing.
            lock (_feat) _feat.TryGetValue(feature, out plug);
            return plug;
        }

        public ICollection Features()
        {
            // Returns the dictionary's live key collection, not a copy, so it reflects later
            // additions and removals.
            return _feat.Keys;
        }

        public void RemoveFeature(Type type)
        {
            lock (_feat) _feat.Remove(type);
        }
    }

    [Serializable]
    internal sealed class TransientFilters : IPlugin, IPluginInit
    {
        /// <summary>
        /// This field is not serialized, so after deserialization the inner registry stays null
        /// until Initiate runs again.
        /// </summary>
        [NonSerialized]
        private FeaturesImp _feat = null;

        public FeaturesImp Feat { get { return _feat; } }

        public void Initiate(IProcessHost host)
        {
            _feat = new FeaturesImp();
        }

        public void Shutdown(IProcessHost host)
        {
            _feat = null;
        }

        public void Install(IPlugSite site)
        {
            // Registered under the concrete TransientFilters type, which is the key that
            // PluginHelper.Filters looks up.
            site.Plugins.Feature<TransientFilters>(this);
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }

    public static class PluginHelper
    {
        public static T Find<T>(this IFeatures list) where T : class
        {
            // A null result casts without error, so an unregistered type yields null. An object
            // stored under typeof(T) that is not a T throws InvalidCastException.
            return (T)list.Find(typeof(T));
        }

        public static T Request<T>(this IFeatures list) where T : class
        {
            T plug = Find<T>(list);
            if (plug != null) return plug;

            throw new ArgumentException("requested plugin: " + typeof(T) + " not registered", "T");
        }

        public static T Find<T>(this IProcessHost host) where T : class
        {
            return Find<T>(host.Plugins);
        }

        public static T Request<T>(this IProcessHost host) where T : class
        {
            return Request<T>(host.Plugins);
        }

        public static void Remove<T>(this IFeatures list) where T : class
        {
            list.RemoveFeature(typeof(T));
        }

        public static void Feature(this IFeatures list, object obj)
        {
            // Keys by the runtime type of obj, so a later Find<T> that uses a base or interface
            // type will not see it. obj must not be null.
            list.Feature(obj.GetType(), obj);
        }

        public static void Feature<T>(this IFeatures list, T plugin) where T : class
        {
            // Keys by the static type argument T, which may be an interface, unlike the overload
            // above.
            list.Feature(typeof(T), plugin);
        }

        public static IFeatures Filters(this IProcessHost site)
        {
            // Throws NullReferenceException when no TransientFilters is installed, and returns
            // null outside the Initiate to Shutdown window.
            return site.Find<TransientFilters>().Feat;
        }

        public static T FindFilter<T>(this IProcessHost site) where T : class
        {
            return Find<T>(site.Filters());
        }

        public static T RequestFilter<T>(this IProcessHost site) where T : class
        {
            return Request<T>(site.Filters());
        }
    }

    /// <summary>
    /// Does the same lookups as PluginHelper, but T is fixed on the class so the type argument is
    /// given once.
    /// </summary>
    public static class PluginHelper<T> where T : class
    {
        public static T Find(IPlugSite site)
        {
            return PluginHelper<T>.Find(site.Plugins);
        }

        public static T Find(IFeatures list)
        {
            return (T)list.Find(typeof(T));
        }

        public static void Remove(IFeatures list)
        {
            list.RemoveFeature(typeof(T));
        }

        public static void Feature(IFeatures list, T plugin)
        {
            list.Feature(typeof(T), plugin);
        }
    }
}
