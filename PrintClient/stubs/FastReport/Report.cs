// Stand-in for FastReport .NET (commercial report engine, not to be had here): a report keeps its pages,
// the data registered to it and its parameters; preparing lays the data out as text lines on its pages,
// the preview paints them and printing writes them as a job to the printer's spool (FenneTec.PrinterAPI).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Xml;
using FastReport.Data;
using FastReport.Preview;

namespace FastReport
{
    public class Report : Component, ISupportInitialize
    {
        private readonly List<ReportPage> _pages = new List<ReportPage>();
        private readonly Dictionary<string, DataSourceBase> _dataSources = new Dictionary<string, DataSourceBase>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly List<string> _lines = new List<string>();
        private string _resource;

        public Report()
        {
            PrintSettings = new PrintSettings();
            _pages.Add(new ReportPage { Name = "MainPage" });
        }

        public event EventHandler FinishReport;

        public PrintSettings PrintSettings { get; private set; }

        public PreviewControl Preview { get; set; }

        /// <summary>
        /// The report's definition (FRX), as the designer embeds it: its pages are read from it
        /// </summary>
        public string ReportResourceString
        {
            get { return _resource; }
            set
            {
                _resource = value;
                ReadPages(value);
            }
        }

        /// <summary>
        /// Pages laid out by the last Prepare
        /// </summary>
        public int PreparedPageCount { get; private set; }

        /// <summary>
        /// The text lines of the prepared report
        /// </summary>
        public IList<string> PreparedLines
        {
            get { return _lines.AsReadOnly(); }
        }

        public void Load(string aFileName)
        {
            ReportResourceString = File.ReadAllText(aFileName);
        }

        public void RegisterData(DataSet aData)
        {
            foreach (DataTable table in aData.Tables)
            {
                _dataSources[table.TableName] = new DataSourceBase(table);
            }
        }

        public DataSourceBase GetDataSource(string aAlias)
        {
            DataSourceBase source;
            return _dataSources.TryGetValue(aAlias, out source) ? source : null;
        }

        public void SetParameterValue(string aName, object aValue)
        {
            _parameters[aName] = aValue;
        }

        public object GetParameterValue(string aName)
        {
            object value;
            return _parameters.TryGetValue(aName, out value) ? value : null;
        }

        public object FindObject(string aName)
        {
            return _pages.Find(p => p.Name == aName);
        }

        /// <summary>
        /// Lays the parameters and data out, page by page
        /// </summary>
        public bool Prepare()
        {
            _lines.Clear();
            foreach (KeyValuePair<string, object> parameter in _parameters)
            {
                _lines.Add(parameter.Key + " = " + parameter.Value);
            }
            foreach (DataSourceBase source in _dataSources.Values)
            {
                _lines.Add("[" + source.Name + "]");
                foreach (DataRow row in source.Table.Rows)
                {
                    _lines.Add(string.Join(" | ", Array.ConvertAll(row.ItemArray, v => Convert.ToString(v))));
                }
            }
            PreparedPageCount = _pages.Count;
            if (FinishReport != null)
            {
                FinishReport(this, EventArgs.Empty);
            }
            return true;
        }

        public void Show()
        {
            Prepare();
            ShowPrepared();
        }

        public void ShowPrepared()
        {
            if (Preview != null)
            {
                Preview.Report = this;
                Preview.RefreshReport();
            }
        }

        public void Refresh()
        {
            Prepare();
        }

        /// <summary>
        /// No report designer here: the design is left as it is
        /// </summary>
        public void Design(bool aModal)
        {
        }

        /// <summary>
        /// Prints the prepared report on PrintSettings.Printer (else the default printer): a job in its spool
        /// </summary>
        internal void PrintPrepared()
        {
            if (PreparedPageCount == 0)
            {
                Prepare();
            }
            string printer = string.IsNullOrEmpty(PrintSettings.Printer) ? FenneTec.PrinterAPI.DefaultPrinter : PrintSettings.Printer;
            List<string> job = new List<string>();
            job.Add("Pages: " + (string.IsNullOrEmpty(PrintSettings.PageNumbers) ? "1-" + PreparedPageCount : PrintSettings.PageNumbers));
            job.Add("Copies: " + PrintSettings.Copies);
            job.AddRange(_lines);
            FenneTec.PrinterAPI.SpoolText(printer, "Report", job);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void ReadPages(string aFrx)
        {
            if (string.IsNullOrEmpty(aFrx))
            {
                return;
            }
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(aFrx);
            XmlNodeList nodes = doc.SelectNodes("//ReportPage");
            if (nodes.Count == 0)
            {
                return;
            }
            _pages.Clear();
            foreach (XmlNode node in nodes)
            {
                _pages.Add(new ReportPage { Name = node.Attributes["Name"] == null ? "Page" + (_pages.Count + 1) : node.Attributes["Name"].Value });
            }
        }
    }

    public class ReportPage
    {
        public ReportPage()
        {
            Watermark = new Watermark();
            LeftMargin = TopMargin = RightMargin = BottomMargin = 10f;
            PaperWidth = 210f;
            PaperHeight = 297f;
        }

        public string Name { get; set; }
        public Watermark Watermark { get; set; }
        public float LeftMargin { get; set; }
        public float TopMargin { get; set; }
        public float RightMargin { get; set; }
        public float BottomMargin { get; set; }
        public float PaperWidth { get; set; }
        public float PaperHeight { get; set; }
    }

    public class Watermark
    {
        public System.Drawing.Image Image { get; set; }
    }

    public class PrintSettings
    {
        public PrintSettings()
        {
            Copies = 1;
            ShowDialog = true;
        }

        public string Printer { get; set; }
        public bool ShowDialog { get; set; }
        public string PageNumbers { get; set; }
        public int Copies { get; set; }
    }
}

namespace FastReport.Data
{
    /// <summary>
    /// A table registered to a report
    /// </summary>
    public class DataSourceBase
    {
        public DataSourceBase(DataTable aTable)
        {
            Table = aTable;
        }

        public string Name
        {
            get { return Table.TableName; }
        }

        public DataTable Table { get; private set; }

        public int RowCount
        {
            get { return Table.Rows.Count; }
        }
    }
}

namespace FastReport.Utils
{
    public enum UIStyle
    {
        VisualStudio2005,
        Office2003,
        Office2007Blue,
        Office2007Silver,
        Office2007Black,
        VistaGlass
    }

    /// <summary>
    /// The engine's texts: a locale file (FRL) is only checked to be there
    /// </summary>
    public static class Res
    {
        public static string LocaleFile { get; private set; }

        public static void LoadLocale(string aFileName)
        {
            if (!File.Exists(aFileName))
            {
                throw new FileNotFoundException("locale not found", aFileName);
            }
            LocaleFile = aFileName;
        }
    }
}
