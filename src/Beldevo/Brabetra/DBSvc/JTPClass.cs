/*
 * Defines numeric type codes for job task processors and a read-only record of one processor row
 * from the JTPs table. A JTPClass is filled once by Init, either from a row the caller already
 * holds or by looking up an ID through AccessDB, and afterwards only exposes the stored fields.
 * The path properties all derive from the same folder plus file name, replacing the extension part
 * to reach the initial template, the parameter file and the template folder. GetTPLNameList lists
 * the templates in that folder, creating the folder when it is absent.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.IO;

namespace Beldevo.Brabetra.DBSvc
{
    public class JTPType
    {
        /// <summary>
        /// The two hot-folder codes are negative, so they lie outside the 0 to 255 range that Init
        /// can read from the byte JTPType column.
        /// </summary>
        public const int HotFolder2 = -4, HotFolder = -1;
        /// <summary>
        /// C# has no octal literals, so the leading zeros in 028, 025, 054 and 034 are ignored and
        /// those values are 28, 25, 54 and 34; PDFPreview therefore has the same value as Preview.
        /// The device codes run consecutively from 167 to 177, directly after the print, screen and
        /// proof codes 160 to 166.
        /// </summary>
        public const int Replate = 14,
            Normalizer = 100,
            Impose = 9,
            Print = 160,
            Proof = 164,
            PdfMerge = 42,
            Preflight = 16,
            DataExport = 40,
            Export = 41,
            DeviceOutput = 166,
            TiffExport = 44,
            Tiff8bit = 47,
            Preview = 25,
            VerifyGen = 45,
            ColorPrint = 161,
            DoVerify = 46,
            OutputEPS = 43,
            DoubleBurn = 20,
            PDFTools = 19,
            Screen = 162,
            PEPScreen = 163,
            Proof2 = 165,
            GenCIP = 29,
            GenInk = 028,
            PDFPreview = 025,
            Trap = 18,
            BeldevoTrap = 17,
            BeldevoPreflight = 15,
            PDFDecrypt = 49,
            PDFColor = 054,
            PDFInk = 034,
            DropResolution = 64,
            NewImpose = 69,
            //BarCode Task and Marker task
            BarCode = 71,
            Marker = 83,
            //NewColorPrint
            InkSaveReport = 240,
            NewPrint = 241,
            NewColorPrint = 242,

            //device list
            OCEK6250 = 167,
            FZP5200 = 168,
            HPIndigo = 169,
            FZC7000 = 170,
            OceK135 = 171,
            OceK2110 = 172,
            Bizhub = 173,
            LSerial = 174,
            OKIC910 = 175,
            KM1060 = 176,

            FZV5200 = 177;
        /// <summary>客户端属性(005 JTPProperties)所用的名称: 同上面的类型; SCREEN_2、DIFF_SCREEN_2 代码未示其值, 取设备表之后的 178、179</summary>
        public const int SCREEN = Screen, DIFF_SCREEN = PEPScreen, SCREEN_2 = 178, DIFF_SCREEN_2 = 179,
            HOTFOLDER_2 = HotFolder2, TIFF_BASE_CHECK = Tiff8bit, LAYOUT_PROOF_FORM = Proof, NEW_PROOF_FORM = Proof2;
    }

    /// <summary>
    /// All attribute are read only!
    /// </summary>
    public class JTPClass
    {
        /// <summary>
        /// These backing fields are assigned only in Init and have no public setters, though
        /// subclasses can still write them because they are protected.
        /// </summary>
        protected string _name;
        protected int _id;
        protected int _type;
        protected int _status;
        /// <summary>
        /// _xmlLoc is joined to _xmlFile by plain concatenation, so it has to end with a path
        /// separator for the path properties to form a valid path.
        /// </summary>
        protected string _xmlLoc;
        protected string _xmlFile;
        protected string _machineName;
        protected string _version;
        protected string _users;
        protected int _BlanceID;
        protected int _useBlance;
        protected int _kernelID;

        public string Name { get { return _name; } }
        public int JtpID { get { return _id; } }
        public int JtpType { get { return _type; } }
        public int Status { get { return _status; } }
        /// <summary>
        /// No separator is inserted here; for example, D:\JTP\ followed by Impose.xml gives
        /// D:\JTP\Impose.xml.
        /// </summary>
        public string XmlPathName { get { return _xmlLoc + _xmlFile; } }
        public int BlanceID { get { return _BlanceID; } }
        public int useBlance { get { return _useBlance; } }
        public int kernelID { get { return _kernelID; } }
        /// <summary>
        /// The JTP's Initial.TPL file path.
        /// </summary>
        public String InitialTPLXmlPathName
        {
            // The file name is split at its last dot and _Initial is inserted before the
            // extension, so D:\JTP\ with Impose.xml becomes D:\JTP\Impose_Initial.xml. A file name
            // without a dot makes LastIndexOf return -1, and Substring then throws.
            get
            {
                int ext = _xmlFile.LastIndexOf(".");
                StringBuilder sb = new StringBuilder();
                sb.Append(_xmlLoc).Append(_xmlFile.Substring(0, ext));
                sb.Append("_Initial").Append(_xmlFile.Substring(ext));
                return sb.ToString();
            }
        }
        /// <summary>
        /// The JTP's TPL file's Directory path.
        /// </summary>
        public String TPLDirPathName
        {
            // This uses the same split as the initial path, but the extension is replaced by
            // .tpls, so Impose.xml yields the folder D:\JTP\Impose.tpls.
            get
            {
                int ext = _xmlFile.LastIndexOf(".");
                StringBuilder sb = new StringBuilder();
                sb.Append(_xmlLoc).Append(_xmlFile.Substring(0, ext));
                sb.Append(".tpls");
                return sb.ToString();
            }
        }
        public string MachineName { get { return _machineName; } }
        public string Version { get { return _version; } }
        public String PropertyXmlPathName
        {
            get
            {
                // _Para is inserted before the extension, giving D:\JTP\Impose_Para.xml for the
                // same example.
                int ext = _xmlFile.LastIndexOf(".");
                StringBuilder sb = new StringBuilder();
                sb.Append(_xmlLoc).Append(_xmlFile.Substring(0, ext));
                sb.Append("_Para").Append(_xmlFile.Substring(ext));
                return sb.ToString();
            }
        }
        public string Users { get { return _users; } }
        /// <summary>
        /// Get All TPL Name List.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetTPLNameList()
        {
            // Because the folder is created when it is missing, the listing below does not fail
            // for a new processor and returns just the two built-in names.
            string s = this.TPLDirPathName;
            if (!Directory.Exists(s))
            {
                Directory.CreateDirectory(s);
            }
            string[] files = Directory.GetFiles(this.TPLDirPathName, "*.xml");
            List<String> list = new List<String>();
			// default and initial always come first and correspond to no file in the folder, so
			// callers see them even when the folder holds no templates.
			list.Add("default");
			list.Add("initial");
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);
                string p = fi.Name;
                // The extension is stripped with a case-sensitive search for .xml, so Trap.xml
                // gives the entry Trap.
                int pindex = p.LastIndexOf(".xml");
                list.Add(p.Substring(0, pindex));
            }
			
            return list;
        }

        protected void Init(DataRow row)
        {
            // Every listed column must exist. JTPType and JTPStatus are unboxed as byte, so those
            // columns must hold byte values or the cast throws InvalidCastException, and the
            // stored numbers lie between 0 and 255.
            _name = Common.DBString(row["JTPName"]);
            _id = (int)row["JTPID"];
            _type = (byte)row["JTPType"];
            _status = (byte)row["JTPStatus"];
            // DBNull is checked explicitly because unboxing DBNull.Value to int would throw; a
            // null balance value is stored as 0.
            _BlanceID = row["BalanceID"] == System.DBNull.Value ? 0 : (int)row["BalanceID"];
            _useBlance = row["useBalance"] == System.DBNull.Value ? 0 : (int)row["useBalance"];
            _xmlLoc = Common.DBString(row["XMLLoc"]);
            _xmlFile = Common.DBString(row["XMLName"]);
            _machineName = Common.DBString(row["MachineName"]);
            _version = Common.DBString(row["JTPVersion"]);
            _users = Common.DBString(row["Users"]);
        }
        /// <summary>
        /// This constructor is used when the caller already has the row, so no database query is
        /// made.
        /// </summary>
        internal JTPClass(DataRow row)
        {
            Init(row);
        }
        public JTPClass(int JtpID)
        {
            AccessDB myDB = AccessDB.CreateInstance();
            try
            {
                // The ID is formatted straight into the SQL text as an integer.
                DataRow row = myDB.SelectSingle(string.Format("select * from JTPs where JTPID={0}", JtpID));
                Init(row);
            }
            catch
            {
                // Any failure, whether from the query or from Init (a missing row or a column of
                // unexpected type), is replaced by this one exception naming the ID, and the
                // original exception is discarded.
                throw new Exception(string.Format ("JTP {0} does not exist !", JtpID));
            }
            
        }
    }
}
