
/*
 * Plain data holders with no logic beyond assignment. PrintInfoBillItems carries an array of
 * BillItem records, each with an invoice number, two flags and two copy counts. BillPoolItem pairs
 * a Bill with the DataGridViewRow it belongs to, plus an error counter and a printage number.
 * BillPush bundles page and copy counts with an output name, a PMConfigs object and an Anti
 * object, all set through its constructor.
 */
using MivaTix.Print.Services;
using System.Web.Services;

using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using FenneTec.Entities;

namespace FenneTec
{
    public class PrintInfoBillItems
    {
        /// <summary>
        /// There is no constructor, so this array stays null until the setter is called.
        /// </summary>
        private BillItem[] _BI;
        public BillItem[] BI
        {
            get { return _BI; }
            set { _BI = value; }
        }
    }
    public class BillItem
    {
        private string _InvoiceNo;
        public string InvoiceNo
        {
            get { return _InvoiceNo; }
            set { _InvoiceNo = value; }
        }

        private bool _PrintSignature;
        public bool PrintSignature
        {
            get { return _PrintSignature; }
            set { _PrintSignature = value; }
        }

        private bool _IsQATAR;

        public bool IsQATAR
        {
            get { return _IsQATAR; }
            set { _IsQATAR = value; }
        }

        /// <summary>
        /// Copy counts are kept as strings and nothing here parses them, so callers must convert
        /// them and handle text that is not a number.
        /// </summary>
        private string _CopyCount;
        public string CopyCount
        {
            get { return _CopyCount; }
            set { _CopyCount = value; }
        }

        private string _NewCopyCount;
        public string NewCopyCount
        {
            get { return _NewCopyCount; }
            set { _NewCopyCount = value; }
        }

    }

    public class BillPoolItem
    {
        private Bill _BILL;
        public Bill BILL
        {
            get { return _BILL; }
            set { _BILL = value; }
        }
        /// <summary>
        /// Only the reference to the grid row is stored, so changes made through either reference
        /// show up in both places.
        /// </summary>
        private DataGridViewRow _DGVR;
        public DataGridViewRow DGVR
        {
            get { return _DGVR; }
            set { _DGVR = value; }
        }
        /// <summary>
        /// The constructor sets this to 0, and nothing in this class ever changes it.
        /// </summary>
        private int _ErrorTally;
        public int ErrorTally
        {
            get { return _ErrorTally; }
            set { _ErrorTally = value; }
        }

        private string _PrintageNum;
        public string PrintageNum
        {
            get { return _PrintageNum; }
            set { _PrintageNum = value; }
        }

        /// <summary>
        /// Both arguments are stored as given, with no null check. PrintageNum starts as an empty
        /// string, not null.
        /// </summary>
        public BillPoolItem(Bill m_bill, DataGridViewRow m_DGVR)
        {
            BILL = m_bill;

            DGVR = m_DGVR;
            ErrorTally = 0;
            PrintageNum = "";
        }
    }

    public class BillPush
    {
        private string _totalPageCount;
        public string totalPageCount
        {
            get { return _totalPageCount; }
            set { _totalPageCount = value; }
        }

        private string _eCOOriginalCount;
        public string eCOOriginalCount
        {
            get { return _eCOOriginalCount; }
            set { _eCOOriginalCount = value; }
        }

        private string _eCOCopyCount;
        public string eCOCopyCount
        {
            get { return _eCOCopyCount; }
            set { _eCOCopyCount = value; }
        }

        private string _pmConfigsOutputName;
        public string pmConfigsOutputName
        {
            get { return _pmConfigsOutputName; }
            set { _pmConfigsOutputName = value; }
        }

        private PMConfigs _PMConfig;
        public PMConfigs PMConfig
        {
            get { return _PMConfig; }
            set { _PMConfig = value; }
        }
        private Anti _Anti;
        public Anti Anti
        {
            get { return _Anti; }
            set { _Anti = value; }
        }

        /// <summary>
        /// The six arguments map in order to the six properties. The count strings are stored
        /// without validation, so a value like "abc" is accepted as it is.
        /// </summary>
        public BillPush(string m_totalPageCount, string m_eCOOriginalCount, string m_eCOCopyCount, string m_pmConfigsOutputName, PMConfigs m_PMConfig, Anti m_Anti)
        {
            totalPageCount = m_totalPageCount;
            eCOOriginalCount = m_eCOOriginalCount;
            eCOCopyCount = m_eCOCopyCount;
            pmConfigsOutputName = m_pmConfigsOutputName;
            PMConfig = m_PMConfig;
            Anti = m_Anti;
        }
    }
}
