#region
using System;
using System.Runtime.Serialization;
#endregion

namespace Beldevo.Workflow.Document
{
    /// <summary>
    /// Blank Item
    /// </summary>
    [Serializable]
    public class BlankItem : IDocItem2, ISerializable
    {
        /// <summary>
        /// BlankRef is what gets written to the stream; on deserialization GetRealObject hands back
        /// the shared Blank, so a round trip never yields a second BlankItem.
        /// </summary>
        [Serializable]
        private class BlankRef : IObjectReference
        {
            #region IObjectReference Members
            public object GetRealObject(StreamingContext context)
            {
                return Blank;
            }
            #endregion
        }
        /// <summary>
        /// Instance for deserialization
        /// </summary>
        public static readonly BlankItem Blank = new BlankItem();
        #region IDocItem2 Members
        /// <summary>
        /// Not support
        /// </summary>
        public object Stamp
        {
            get { return null; }
        }

        /// <summary>
        /// Not support
        /// </summary>
        /// <param name="stamp"> </param>
        /// <returns> </returns>
        public bool IsOutdated ( object stamp )
        {
            return false;
        }

        /// <summary>
        /// Not support
        /// </summary>
        /// <param name="data"> </param>
        /// <returns> </returns>
        public IDocItem2 NewVersion ( object data )
        {
            // The data is discarded and the same instance returned, so a blank never gains a newer
            // version.
            return this;
        }
        #endregion
        #region IDocItem Members

        /// <summary>
        /// Always BlankItem
        /// </summary>
        public Type ItemType
        {
            get { return typeof (BlankItem); }
        }

        /// <summary>
        /// Always this instance
        /// </summary>
        public object ItemData
        {
            get { return this; }
        }

        /// <summary>
        /// Refer to this instance
        /// </summary>
        public IDocItem Product
        {
            get { return this; }
        }

        /// <summary>
        /// No any tag
        /// </summary>
        public IProperties Tags
        {
            // A new NoProperty is built on every call, so callers never share one tags object.
            get { return new NoProperty ( ); }
        }

        /// <summary>
        /// Always false
        /// </summary>
        public bool Invalid
        {
            get { return false; }
        }

        /// <summary>
        /// Always false
        /// </summary>
        public bool Outdated
        {
            get { return false; }
        }

        /// <summary>
        /// Empty implementation
        /// </summary>
        public void Destroy ( )
        {
        }

        /// <summary>
        /// Own instance
        /// </summary>
        /// <returns></returns>
        public IDocItem Latest()
        {
            return this;
        }
        #endregion
        #region ISerializable Members
        void ISerializable.GetObjectData ( SerializationInfo info, StreamingContext context )
        {
            // No fields are stored: the formatter builds a BlankRef and resolves it to Blank,
            // keeping reference equality with BlankItem.Blank after deserialization.
            info.SetType ( typeof ( BlankRef ) );
        }
        #endregion
    }
}
