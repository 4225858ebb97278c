using System;
using System.Collections.Generic;
using Beldevo.Workflow.Process;

namespace Beldevo.Workflow.Document
{
    /// <summary>
    /// Useful method for doc
    /// </summary>
    public sealed class DocHelper
    {
        /// <summary>
        /// get the array of doc elements of form document.
        /// </summary>
        /// <param name="doc">is the doc being snapshoted</param>
        /// <returns>a array with all elements</returns>
        public static IDocItem[] Snapshot(IDocument doc)
        {
            var list = doc.Elements;
            lock (((System.Collections.IList)list).SyncRoot)
            {
                IDocItem[] items = new IDocItem[list.Count];
                list.CopyTo(items, 0);
                return items;
            }
        }

        /// <summary>
        /// Determine a doc item has been colored
        /// </summary>
        /// <param name="item">To judge</param>
        /// <returns>true if document that holds item was colored</returns>
        /// <remarks>t is idocitemcolored</remarks>
        public static bool IsColored(IDocItem item)
        {
            if (item.ItemData is IDocItemColored && ((IDocItemColored)item.ItemData).Colored)
                return true;
            return false;
        }
        /// <summary>
        /// return true when has invalid element
        /// </summary>
        public static bool IsInvalid ( IDocument doc )
        {
            foreach ( IDocItem item in doc.Elements )
                if ( item.Invalid ) return true;
            return false;
        }
        public static bool IsAllInvalid(IDocument doc)
        {
            foreach(IDocItem item in doc.Elements)
                if (!item.Invalid) return false;
            return true;                
        }

        /// <summary>
        /// 是否有过期元素
        /// </summary>
        public static bool IsOutdated ( IDocument doc )
        {
            foreach ( IDocItem item in doc.Elements )
                if ( item.Outdated ) return true;
            return false;
        }
    }
}
