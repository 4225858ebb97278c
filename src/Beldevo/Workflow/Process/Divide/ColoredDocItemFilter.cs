/*
 * Splits out the items of a document whose data reports a given colored flag into a new adapter,
 * wrapped as a divided work item. Filter builds that adapter from the items present so far, and
 * returns null if none match. After that, ItemReady appends each later matching item and
 * DocumentReady completes the adapter when the source document completes.
 */
using System;
using System.Collections.Generic;
using Beldevo.Workflow.Document;

namespace Beldevo.Workflow.Process.Divide
{
    /// <summary>
    /// 分离标颜色节点
    /// </summary>
    [Serializable]
    public class ColoredDocItemFilter : IDocInFilter
    {
        private bool _color;

        public ColoredDocItemFilter(bool color)
        {
            _color = color;
        }

        /// <summary>
        /// Items whose data does not implement IDocItemColored never match, whichever colour was
        /// asked for.
        /// </summary>
        private bool Match(IDocItem item)
        {
            IDocItemColored dic = item.ItemData as IDocItemColored;
            if (dic == null)
                return false;
            return dic.Colored == _color;
        }

        public IDividedWorkItem Filter(IWorkItem input, IDocAdapter doc)
        {
            List<IDocItem> items = new List<IDocItem>();
            int i;
            for (i = 0; i < doc.Count; i++)
            {
                if (doc[i]!=null && Match(doc[i]))
                    items.Add(doc[i]);
            }
            // With nothing matching yet no divided item exists; FilterItemInput calls Filter again
            // when the next item becomes ready.
            if (items.Count == 0)
                return null;

            IDocAdapter2 adapter = DefaultDocAdapter.Activate(doc.DocumentName);
            for (i = 0; i < items.Count; i++)
            {
                // Matches are renumbered from 0, so source items 3 and 7 become items 0 and 1 of
                // the new adapter.
                adapter.Ready(i, items[i]);
            }
            // A source that is already complete gives an adapter that is complete at once, so no
            // DocumentReady call is needed.
            if (doc.Completed)
                adapter.Complete();
            return DividedWork.Activate(input, this, adapter);
        }

        public void ItemReady(IDividedWorkItem item, IDocAdapter doc, int inx)
        {
            if (Match(doc[inx]))
            {
                // Origin is the adapter that Filter passed to DividedWork.Activate; each new match
                // is placed at its current end.
                IDocAdapter2 adapter = (IDocAdapter2)item.Origin;
                adapter.Ready(adapter.Count, doc[inx]);
            }
        }

        public void DocumentReady(IDividedWorkItem item, IDocAdapter doc)
        {
            IDocAdapter2 adapter = (IDocAdapter2)item.Origin;
            adapter.Complete();
        }
    }
}
