/*
 * Carries a stream and a formatter as an activation attribute, so that a later activation step can
 * find them among the construction call's call-site attributes and restore the object from that
 * stream. Its context hooks add no properties and accept every context.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Contexts;

using Beldevo.Ghost;
using Beldevo.PlatformServices;
using Beldevo.Reflection;

namespace Beldevo.Contexting.Persist
{
    [AttributeUsage(AttributeTargets.Class)]
    sealed internal class LoadIndicator: Attribute, IContextAttribute
    {
        public LoadIndicator(Stream s, System.Runtime.Serialization.IFormatter f)
        {
            _form   = f;
            _stream = s;
        }

        public Stream Stream
        {
            get { return _stream; }
        }
        public System.Runtime.Serialization.IFormatter Formatter
        {
            get { return _form; }
        }

        public void GetPropertiesForNewContext(IConstructionCallMessage msg)
        {
        }

        /// <summary>
        /// Returning true means this attribute never asks for a new context; it only rides along as
        /// data.
        /// </summary>
        public bool IsContextOK(Context ctx, IConstructionCallMessage msg)
        {
            return true;
        }

        private Stream                          _stream;
        private System.Runtime.Serialization.IFormatter  _form;
    }
}
