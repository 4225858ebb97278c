using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace MivaTix.Print.Forms
{
    /// <summary>
    /// "Loading" notice while a report is made ready
    /// </summary>
    public class WaitFrm : Form
    {
        public WaitFrm()
        {
            Label label = new Label { Text = "正在加载打印数据，请稍候...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(label);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(260, 60);
        }
    }

    /// <summary>
    /// Choice among the templates of one report type
    /// </summary>
    public class ReportTemplateFrm : Form
    {
        private readonly string _rptID;
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };

        public ReportTemplateFrm(string aRptID)
        {
            _rptID = aRptID;
            Text = "请选择报表模板";
            Button ok = new Button { Text = "确定", Dock = DockStyle.Bottom };
            ok.Click += btnOK_Click;
            Controls.Add(_list);
            Controls.Add(ok);
            DataSet ds = SQLiteDB.GetDataSet(string.Format("Select RptID, RptName From FastReportFormat Where RptID = '{0}'", aRptID.Replace("'", "''")));
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                _list.Items.Add(dr["RptName"].ToString());
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (_list.SelectedIndex < 0)
            {
                return;
            }
            Close();
            ReportFastReport.TemplateName = _list.SelectedItem.ToString();
            PrintClass.PreviewReport(_rptID);
            ReportFastReport.TemplateName = null;
        }
    }

    /// <summary>
    /// Asks for a number of copies (1 to 10)
    /// </summary>
    public class CountFrm : Form
    {
        private readonly NumericUpDown _count = new NumericUpDown { Minimum = 1, Maximum = 10, Value = 1, Dock = DockStyle.Top };

        public int count = 0;

        public CountFrm(string aTitle)
        {
            Text = aTitle;
            Button ok = new Button { Text = "确定", Dock = DockStyle.Bottom };
            ok.Click += (s, e) => { count = (int)_count.Value; DialogResult = DialogResult.OK; };
            Controls.Add(_count);
            Controls.Add(ok);
            Size = new Size(240, 110);
        }
    }

    /// <summary>
    /// Number of copies of a supplementary print
    /// </summary>
    public class FrmCopyPage : CountFrm
    {
        public FrmCopyPage()
            : base("请输入打印份数")
        {
        }
    }

    /// <summary>
    /// Number of copies of an ASEAN back page (DM.pdf)
    /// </summary>
    public class PrintDMcount : CountFrm
    {
        public PrintDMcount()
            : base("请输入背页打印份数")
        {
        }
    }

    /// <summary>
    /// Notice on shipping marks, with the hotline to call
    /// </summary>
    public class MarkPrompt : Form
    {
        public string strlink = "";

        public MarkPrompt()
        {
            Text = "唛头提示";
            Size = new Size(320, 120);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Controls.Add(new Label { Text = "唛头内容过长，请调整后再打印。咨询电话：" + strlink, Dock = DockStyle.Fill });
        }
    }
}
