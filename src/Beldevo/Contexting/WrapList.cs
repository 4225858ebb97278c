using System;
using System.Collections;

namespace Beldevo.Contexting
{
    /// <summary>
    ///     Base of an object that keeps its content in an inner list and reads it
    ///     through <see cref="ReadList"/> (whose SyncRoot guards it).
    /// </summary>
    [Serializable]
    public abstract class WrapList
    {
        public abstract IList Inner { get; }

        protected IList ReadList
        {
            get { return Inner; }
        }
    }

    /// <summary>
    ///     A list made with the capacity it is expected to hold.
    /// </summary>
    [Serializable]
    public class BoundList : ArrayList
    {
        public BoundList(int capacity)
            : base(capacity)
        {
        }
    }
}
