/*
 * Orders work items with higher Priority first and, on equal priority, earlier EnqueuedTime first.
 * The same rule appears in the object overload, in the IComparer<IWorkItem> implementation reached
 * through the static Comparer, and in SortKey. Sort reads each item's key once and sorts keys and
 * items together.
 */
using System;
using System.Collections.Generic;

namespace Beldevo.Workflow.Process
{
    [Serializable]
    public class WorkItemComparer : IComparer<IWorkItem>
    {
        [Serializable]
        public struct SortKey : IComparable
        {
            private int _priority;

            private DateTime _enqueued;

            public int CompareTo(object obj)
            {
                // Unboxing throws on a null or non-SortKey argument.
                SortKey sk = (SortKey)obj;
                if (Priority == sk.Priority)
                {
                    return EnqueuedTime.CompareTo(sk.EnqueuedTime);
                }
                // Example: this key has priority 7 and the other 2, giving 2 - 7 = -5, so this key
                // comes first.
                return sk.Priority - Priority;
            }

            public int Priority
            {
                get
                {
                    return _priority;
                }
            }

            public DateTime EnqueuedTime
            {
                get
                {
                    return _enqueued;
                }
            }

            public static SortKey Index(IWorkItem item)
            {
                SortKey sk;
                sk._priority = item.Priority;
                sk._enqueued = item.EnqueuedTime;
                return sk;
            }
        }

        public static readonly IComparer<IWorkItem> Comparer = new WorkItemComparer();

        public int Compare(object x, object y)
        {
            IWorkItem i1 = (IWorkItem)x;
            IWorkItem i2 = (IWorkItem)y;
            if (i1.Priority == i2.Priority)
            {
                return i1.EnqueuedTime.CompareTo(i2.EnqueuedTime);
            }
            return i2.Priority - i1.Priority;
        }

        public static int Compare(IWorkItem x, IWorkItem y)
        {
            // Goes through the interface, which reaches the explicit implementation below.
            return Comparer.Compare(x, y);
        }

        public static IWorkItem[] Sort(IWorkItem[] items)
        {
            int cnt = items.Length;
            SortKey[] skey = new SortKey[cnt];
            for (int i = 0; i < cnt; i++)
            {
                skey[i] = SortKey.Index(items[i]);
            }
            // Sorts the items in place by their matching keys and returns the same array;
            // Array.Sort is not stable, so items with equal priority and time may come in any
            // order.
            Array.Sort<SortKey, IWorkItem>(skey, items);
            return items;
        }

        int IComparer<IWorkItem>.Compare(IWorkItem i1, IWorkItem i2)
        {
            if (i1.Priority == i2.Priority)
            {
                return i1.EnqueuedTime.CompareTo(i2.EnqueuedTime);
            }
            return i2.Priority - i1.Priority;
        }
    }
}
