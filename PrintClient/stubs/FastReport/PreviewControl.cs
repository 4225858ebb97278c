// Stand-in for FastReport .NET's preview control: shows the prepared report's text lines on a page.
using System;
using System.Drawing;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Preview
{
    public class PreviewControl : UserControl
    {
        private int _pageNo = 1;

        public event EventHandler PageChanged;

        public Report Report { get; set; }
        public bool ToolbarVisible { get; set; }
        public UIStyle UIStyle { get; set; }
        public bool UseBackColor { get; set; }
        public Point PageOffset { get; set; }

        public int PageCount
        {
            get { return Report == null ? 0 : Report.PreparedPageCount; }
        }

        public int PageNo
        {
            get { return _pageNo; }
            set
            {
                if (value < 1 || value > Math.Max(1, PageCount))
                {
                    return;
                }
                _pageNo = value;
                Invalidate();
                if (PageChanged != null)
                {
                    PageChanged(this, EventArgs.Empty);
                }
            }
        }

        public void First()
        {
            PageNo = 1;
        }

        public void Prior()
        {
            PageNo = _pageNo - 1;
        }

        public void Next()
        {
            PageNo = _pageNo + 1;
        }

        public void Last()
        {
            PageNo = PageCount;
        }

        public void RefreshReport()
        {
            Invalidate();
        }

        /// <summary>
        /// Prints the report shown
        /// </summary>
        public void Print()
        {
            Report.PrintPrepared();
        }

        public void Find()
        {
        }

        public void PageSetup()
        {
        }

        public void EditPage()
        {
        }

        public void EditWatermark()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Report == null)
            {
                return;
            }
            Rectangle page = new Rectangle(PageOffset.X, PageOffset.Y, 595, 842);
            e.Graphics.FillRectangle(Brushes.White, page);
            float y = page.Top + 20;
            foreach (string line in Report.PreparedLines)
            {
                e.Graphics.DrawString(line, Font, Brushes.Black, page.Left + 20, y);
                y += Font.Height;
            }
        }
    }
}
