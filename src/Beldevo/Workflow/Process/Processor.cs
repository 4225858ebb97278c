/*
 * Records an available processor: a name, a description and the Type that implements it. Name and
 * description are read and written under a lock on the instance, while the type is fixed at
 * construction. Feature creates a processor through ProcessorAct and registers it among a plug
 * site's plugins, and Find retrieves the IProcessor registered there.
 */
using System;
using Beldevo.Contexting;
using Beldevo.PlatformServices;
using Beldevo.Ghost;

namespace Beldevo.Workflow.Process
{
    /// <summary>
    /// <para>记录可用处理器。</para>
    /// </summary>
    [Serializable]
    [Beldevo.Ghost.PersistAttribute]
    [BornSave]
    public class Processor : Platformed, IProcessor
    {
        /// <summary>
        /// Both strings start empty, so Name and Descript are never null unless they are set to
        /// null.
        /// </summary>
        private string _name = string.Empty;
        private string _desc = string.Empty;
        /// <summary>
        /// Set only in the constructor, which is why Type is read without a lock.
        /// </summary>
        private Type _type;

        public Processor(Type type)
        {
            _type = type;
        }

        public Processor(string name, Type type)
            : this(type)
        {
            _name = name;
        }

        public string Name
        {
            get
            {
                lock (this) { return _name; }
            }
            [Updating]
            set
            {
                lock (this) { _name = value; }
            }
        }

        public Type Type
        {
            get
            {
                return _type;
            }
        }

        public string Descript
        {
            get
            {
                lock (this) { return _desc; }
            }
            [Updating]
            set
            {
                lock (this) { _desc = value; }
            }
        }

        public static IProcessor Feature(IPlugSite site, string name,Type type)
        {
            // The processor is created through ProcessorAct, then registered as an IProcessor
            // feature of the site's plugins.
            IProcessor proc= ProcessorAct.Activate(name, type);
            PluginHelper.Feature<IProcessor>(site.Plugins, proc);
            return proc;
        }

        public static IProcessor Find(IPlugSite site)
        {
            return Find(site.Plugins);
        }

        public static IProcessor Find(IFeatures feat)
        {
            // The lookup is by the IProcessor type, not by name.
            return PluginHelper.Find<IProcessor>(feat);
        }
    }
}
