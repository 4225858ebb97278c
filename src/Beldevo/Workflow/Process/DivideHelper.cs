/*
 * Extension helpers that walk the parent chain of divided work items. A divided item points to its
 * Parent, and the walk stops at the first item that is not divided, which is the root. Lookups by
 * index type or origin type search that chain upward from the item itself. Snapshot copies a
 * divided list under its sync root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Beldevo.Workflow.Process
{
	public static class DivideHelper
	{
		public static IWorkItem Ancestor(this IWorkItem item)
		{
			return FindAncestor(item);
		}

		public static IWorkItem Ancestor(this IDividedWorkItem item)
		{
			return FindAncestor(item.Parent);
		}

		public static IWorkItem FindAncestor(IWorkItem item)
		{
			return item.Lineage().Last<IWorkItem>();
		}

		public static IEnumerable<IWorkItem> Lineage(this IWorkItem item)
		{
			// Yields the item itself first, then each parent, and ends after yielding the first
			// item that is not an IDividedWorkItem, so Last() of the sequence is the root.
			while (true)
			{
				yield return item;
				IDividedWorkItem div = item as IDividedWorkItem;
				if (div == null)
					break;
				item = div.Parent;
			}
			yield break;
		}

		public static T IndexOf<T>(this IDividedWorkItem item)
		{
			return (T)item.DivideIndex;
		}

		public static T IndexOf<T>(this IWorkItem item)
		{
			return IndexOf<T>((IDividedWorkItem)item);
		}

		public static IDividedWorkItem Find(IDividedWorkItem item, Type indexType)
		{
			if (indexType.IsInstanceOfType(item.DivideIndex))
				return item;

			// Parent is typed IWorkItem, so this call resolves to the other overload, which
			// returns null once the chain reaches an item that is not divided.
			return Find(item.Parent, indexType);
		}

		public static IDividedWorkItem Find(IWorkItem item, Type indexType)
		{
			IDividedWorkItem div = item as IDividedWorkItem;
			if (div == null)
				return null;

			return Find(div, indexType);
		}

		public static IDividedWorkItem FindAncestor(this IDividedWorkItem item, Type indexType)
		{
			return Find(item, indexType);
		}

		public static IDividedWorkItem AncestorWithIndex<T>(this IDividedWorkItem item)
		{
			// Unlike Find, First throws when no divided item in the chain has a T index.
			return
				item.Lineage()
					.OfType<IDividedWorkItem>()
						.First(o => o.DivideIndex is T);
		}

		public static T FindOrigin<T>(this IWorkItem item)
		{
			return item.Lineage().Select(o => o.Origin).OfType<T>().FirstOrDefault();
		}

		public static IWorkItem AncestorWithOrigin<T>(this IWorkItem item)
		{
			return item.Lineage().Where(o => o.Origin is T).FirstOrDefault();
		}

		public static IDividedWorkItem[] Snapshot(this IDividedInput di)
		{
			IList<IDividedWorkItem> list = di.Divided;
			// Count and CopyTo run under the same SyncRoot lock, so the array length matches what
			// is copied.
			lock (((ICollection)list).SyncRoot)
			{
				IDividedWorkItem[] arr = new IDividedWorkItem[list.Count];
				list.CopyTo(arr, 0);
				return arr;
			}
		}
	}
}
