using System;
using System.Collections;

namespace Beldevo.Brabetra.Unit
{
    /// <summary>
    /// 页码选择: "All", "1-3,5", "{2+4}"; 只选不大于 nMaxPageNo 的页
    /// </summary>
    public class Selector
    {
        private ArrayList m_alPages;

        public Selector(string strSelect, int nMaxPageNo)
        {
            m_alPages = new ArrayList();
            FillPagesArray(strSelect.Trim().TrimStart('{').TrimEnd('}').Trim(), nMaxPageNo);
        }

        public ArrayList getSelectedPages()
        {
            return m_alPages.GetRange(0, m_alPages.Count);
        }

        protected void FillPagesArray(string strSelect, int nMaxPageNo)
        {
            if (string.Compare(strSelect, "All", true) == 0)
            {
                for (int i = 1; i <= nMaxPageNo; i++)
                {
                    m_alPages.Add(i);
                }
                return;
            }

            string[] arRanges = strSelect.Replace('+', '-').Split(',');
            foreach (string strRange in arRanges)
            {
                string[] arItems = strRange.Split('-');
                int nPageStart = int.Parse(arItems[0]);
                int nPageEnd = arItems.Length == 1 ? nPageStart : int.Parse(arItems[1]);
                for (int i = nPageStart; i <= nPageEnd && i <= nMaxPageNo; i++)
                {
                    if (!m_alPages.Contains(i))
                    {
                        m_alPages.Add(i);
                    }
                }
            }
        }
    }
}
