/*
 * Builds a SpotItem for a named spot colour from XML and text tables under the server root. The
 * JDF given to the constructor names the spot table file. FetchSpotInfo loads that table and
 * returns a fixed proof-line colour when the JDF turns check lines on. Otherwise it searches the
 * table's own Spot entries, then the system table files the table lists, and falls back to a black
 * item. Percentages become bytes in SepCMYK, and every returned item carries a tone curve of at
 * least two points.
 */
namespace Beldevo.Brabetra.JTP.Proof.JDF {
    using Beldevo.Color.IJP;
    using Beldevo.Brabetra;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Linq;
    using System.Security.Policy;
    

    internal class FillSpotInfo {
        public string m_strSpotTablePath;
        private bool m_bSystemSpotFirst;
        private bool m_bGlobalCurveFirst;
        public XmlDocument _jdf;

        /// <summary>
        /// The path is built once from the server root and cached in the public field, so a value
        /// assigned to m_strSpotTablePath beforehand is used as is.
        /// </summary>
        public string SpotTableBasePath {
            get {
                if (string.IsNullOrEmpty(m_strSpotTablePath)) {
                    m_strSpotTablePath = SolvoVio.Instance.ServerRoot;
                    m_strSpotTablePath += @"\Resources\Spots\";
                }
                return m_strSpotTablePath;
            }
        }

        /// <summary>
        /// FZ_SpotTable is read from the JDF on every access; a table named 'Std' gives the base
        /// path followed by 'Std.spt'.
        /// </summary>
        public string SpotTableFile {
            get {
                string file = SpotTableBasePath + GetSpotTableName(_jdf);
                file += ".spt";
                return file;
            }
        }

        public FillSpotInfo(XmlDocument doc) {
            _jdf = doc;
        }

        public void FetchSpotInfo(string spotName, out SpotItem spotinfo) {
            string file = SpotTableFile;
            XmlDocument doc = new XmlDocument();
            doc.Load(file);

            // Both flags are reset on each call. The custom table is therefore searched before the
            // system tables, and a system match takes its curve from the table's GlobalCurve
            // element.
            m_bSystemSpotFirst = false;
            m_bGlobalCurveFirst = false;
            bool isCheckLineOn = GetIsCheckLineOn(_jdf);

            // A proof-line name gets the fixed proof colour only when FZ_CheckLine is true;
            // otherwise it is looked up like any other spot.
            if (NameConst.IsProofLine(spotName)) {
                if (isCheckLineOn) {
                    FetchProofLineSpot(spotName, out spotinfo);
                    return;
                }
            }

            bool isFetch = false;
            if (m_bSystemSpotFirst) {
                isFetch = SearchSystemSpotTalbe(doc, spotName, out spotinfo);
                if (isFetch) return;
                isFetch = SearchCustomSpotTable(doc, spotName, out spotinfo);
                if (isFetch) return;
                SetAsBlackSheet(spotName, out spotinfo);
            }
            else {
                isFetch = SearchCustomSpotTable(doc, spotName, out spotinfo);
                if (isFetch) return;
                isFetch = SearchSystemSpotTalbe(doc, spotName, out spotinfo);
                if (isFetch) return;
                SetAsBlackSheet(spotName, out spotinfo);
            }
        }

        /// <summary>
        /// Uses the first ProofSpot element of ProofLineSpotTable.pspt. CmykVal holds
        /// space-separated percentages, each multiplied by 2.55 with 0.5 added before truncation:
        /// 100 gives 255 and 0 gives 0. A value that fails to parse becomes 0, and SepCMYK has four
        /// slots, so CmykVal must hold at most four values.
        /// </summary>
        protected void FetchProofLineSpot(string spotName, out SpotItem spot) {
            spot = new SpotItem();
            spot.SepCMYK = new byte[4];
            spot.tSpotName = spotName;

            string spotPath = SpotTableBasePath + "ProofLineSpotTable.pspt";
            XmlDocument doc = new XmlDocument();
            doc.Load(spotPath);
            XmlElement e = (XmlElement)doc.SelectSingleNode(".//ProofSpot");
            string[] cmyk = e.GetAttribute("CmykVal").Split(' ');
            for (int i = 0; i < cmyk.Length; i++) {
                Single.TryParse(cmyk[i], NumberStyles.Any, CultureInfo.InvariantCulture, out float f);
                spot.SepCMYK[i] = (byte)(f * 2.55 + 0.5);
            }
            spot.bIsLab = 0;
            spot.bSpotUseICC = 1;
            spot.Transparency = 0;
            SetDefaultCurveValue(ref spot);
        }

        /// <summary>
        /// SelectSingleNode returns null when Proof2_ColorSetting is absent, so that element is
        /// required; a missing attribute yields an empty table name.
        /// </summary>
        protected string GetSpotTableName(XmlDocument doc) {
            var root = doc.DocumentElement;
            var refElem = (XmlElement)root.SelectSingleNode(".//Proof2_ColorSetting");
            string spotFile = refElem.GetAttribute("FZ_SpotTable");
            return spotFile;
        }

        /// <summary>
        /// True only when the attribute reads 'true' in any letter case; a missing attribute reads
        /// as an empty string and so gives false.
        /// </summary>
        protected bool GetSystemSpotFirstInfo(XmlDocument doc) {
            bool bSystemFirst = false;
            var root = doc.DocumentElement;
            var refElem = (XmlElement)root.SelectSingleNode(".//SystemSpotRef");
            string strSystemFirst = refElem.GetAttribute("SystemSpotFirst").ToLower();
            if (string.Compare(strSystemFirst, "true", true) == 0)
                bSystemFirst = true;
            return bSystemFirst;
        }

        protected bool GetGlobalCurveFirst(XmlDocument doc) {
            bool bGlobalCurve = false;
            var root = doc.DocumentElement;
            var refElem = (XmlElement)root.SelectSingleNode(".//GlobalCurve");
            string isGlobalCurve = refElem.GetAttribute("GlobalCurveFirst").ToLower();
            if (string.Compare(isGlobalCurve, "true", true) == 0)
                bGlobalCurve = true;
            return bGlobalCurve;
        }

        protected bool GetIsCheckLineOn(XmlDocument doc) {
            bool isCheckLineOn = false;
            var root = doc.DocumentElement;
            var refElem = (XmlElement)root.SelectSingleNode(".//Proof2_ColorSetting");
            string isCheckLine = refElem.GetAttribute("FZ_CheckLine").ToLower();
            if (string.Compare(isCheckLine, "true", true) == 0)
                isCheckLineOn = true;
            return isCheckLineOn;
        }

        /// <summary>
        /// Tries each PantoneTable listed in the loaded spot table, in document order, as
        /// '&lt;base&gt;System Spots\&lt;Name&gt;.sts', and stops at the first file that holds the
        /// name. With no match, the returned item carries only the name, with no colour or curve.
        /// </summary>
        protected bool SearchSystemSpotTalbe(XmlDocument doc, string spotName, out SpotItem spotinfo) {
            bool isFetched = false;
            var root = doc.DocumentElement;
            var pantoneTables = root.SelectNodes(".//PantoneTable");
            string[] ss = pantoneTables.Cast<XmlElement>().Select(e => e.GetAttribute("Name")).ToArray();
            spotinfo = new SpotItem();
            spotinfo.tSpotName = spotName;
            foreach (string tabname in ss) {
                string path = SpotTableBasePath + @"System Spots\" + tabname + ".sts";
                isFetched = MatchPantoneTable(path, spotName, ref spotinfo);
                if (isFetched) {
                    // set curve
                    if (m_bGlobalCurveFirst) {
                        SetDefaultCurveValue(ref spotinfo);
                    }
                    else {
                        // This curve is read from the GlobalCurve element of the loaded spot
                        // table, not from the JDF.
                        var e = (XmlElement)root.SelectSingleNode(".//GlobalCurve");
                        string curve = e.GetAttribute("Curve").Trim();
                        SetCustomCurveValue(curve, ref spotinfo);
                    }
                    break;
                }
            }
            return isFetched;
        }

        /// <summary>
        /// Scanned values become bytes by truncation, unlike the rounding used for custom spots.
        /// For Lab, L 50 gives 127.5, stored as 127, and a and b are shifted by 128, so a = -20
        /// gives 108. For CMYK, 50 percent also gives 127 and 100 gives 255. A missing file or an
        /// unmatched name returns false and leaves spotInfo untouched.
        /// </summary>
        protected bool MatchPantoneTable(string strTablePath, string name, ref SpotItem spotInfo) {
            float[] val;
            bool isLab = false;
            if (File.Exists(strTablePath)) {
                bool isScaned = ScanSystemSpotFile(strTablePath, name, out val, out isLab);
                if (isScaned) {
                    spotInfo.SepCMYK = new byte[4];
                    if (isLab) {
                        spotInfo.bIsLab = 1;
                        spotInfo.SepCMYK[0] = (byte)(val[0] * 255 / 100);
                        spotInfo.SepCMYK[1] = (byte)(val[1] + 128);
                        spotInfo.SepCMYK[2] = (byte)(val[2] + 128);
                        spotInfo.SepCMYK[3] = 0;
                    }
                    else {
                        spotInfo.bIsLab = 0;
                        spotInfo.SepCMYK[0] = (byte)(val[0] * 255 / 100f);
                        spotInfo.SepCMYK[1] = (byte)(val[1] * 255 / 100f);
                        spotInfo.SepCMYK[2] = (byte)(val[2] * 255 / 100f);
                        spotInfo.SepCMYK[3] = (byte)(val[3] * 255 / 100f);
                    }
                    spotInfo.bSpotUseICC = 1;
                    spotInfo.Transparency = 0;
                    return true;
                }
            }
            else {
                return false;
            }
            return false;
        }

        public static bool ScanSystemSpotFile(string strPath, string strColorName, out float[] fVal, out bool isLab) {
            isLab = false;
            fVal = new float[4];

            char[] charArray1 = new char[] { '\r', '\n' };
            char[] charArray2 = new char[] { '\t' };
            string content;
            FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, System.Text.Encoding.ASCII);
            try {
                char[] b = new char[fs.Length];
                int length = br.Read(b, 0, (int)fs.Length);
                content = new string(b, 0, length);
                int nIndex = content.IndexOf(strColorName);
                while (true) {
                    // 匹配没有找到、或到字符串0号位置、或色块名前后有空格
                    if (nIndex == -1 || nIndex == 0 || (content[nIndex - 1] == '\n' && content[nIndex - 2] == '\r' && content[nIndex + strColorName.Length] == '\t')) {
                        break;
                    }
                    nIndex = content.IndexOf(strColorName, nIndex + 1);
                }
                if (nIndex == -1) {
                    return false;
                }
                nIndex = content.IndexOfAny(charArray2, nIndex); // 色块后的COLOR空格
                nIndex++;
                int end = content.IndexOfAny(charArray1, nIndex); // 下一行结束符
                content = content.Substring(nIndex, end - nIndex); // 色块名后的数据
                string[] ss = content.Split(charArray2);
                if (ss.Length == 3) {
                    isLab = true;
                }
                for (int i = 0; i < ss.Length; i++) {
                    fVal[i] = (float)Convert.ToDouble(ss[i]);
                }
            }
            catch {
                return false;
            }
            finally {
                // These closes run on the success path, on a caught exception and on the early
                // false return alike.
                fs.Close();
                br.Close();
            }
            return true;
        }

        protected void SetDefaultCurveValue(ref SpotItem spotInfo) {
            spotInfo.SpotNodeX = new float[2];
            spotInfo.SpotNodeY = new float[2];
            spotInfo.SpotNodeX[0] = 0;
            spotInfo.SpotNodeX[1] = 100;
            spotInfo.SpotNodeY[0] = 0;
            spotInfo.SpotNodeY[1] = 100;
        }

        /// <summary>
        /// Fewer than two parsed points fall back to the straight line from 0,0 to 100,100. An
        /// empty curve string splits into one empty entry, so it falls back too.
        /// </summary>
        protected void SetCustomCurveValue(string curve, ref SpotItem spotInfo) {
            float[] nx;
            float[] ny;
            GetCurveControlVal(curve, out nx, out ny);
            if (nx.Length < 2) // 至少两个控制点
            {
                nx = new float[2];
                ny = new float[2];
                nx[0] = 0;
                nx[1] = 100;
                ny[0] = 0;
                ny[1] = 100;
            }
            spotInfo.SpotNodeX = nx;
            spotInfo.SpotNodeY = ny;
        }

        /// <summary>
        /// Entries are space-separated 'x,y' pairs: '0,0 50,60 100,100' gives x {0, 50, 100} and y
        /// {0, 60, 100}. A part that fails to parse, or a missing y, stays 0.
        /// </summary>
        protected void GetCurveControlVal(string strCurve, out float[] x, out float[] y) {
            string[] strVal = strCurve.Split(' ');
            x = new float[strVal.Length];
            y = new float[strVal.Length];
            for (int i = 0; i < strVal.Length; i++) {
                string[] strxy = strVal[i].Split(',');
                Single.TryParse(strxy[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x[i]);
                if (strxy.Length > 1)
                    Single.TryParse(strxy[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y[i]);
            }
        }

        /// <summary>
        /// Matches Spot Name attributes ignoring case and takes the first hit. Every custom spot
        /// gets the fixed straight curve '0,0 100,100' rather than the table's GlobalCurve.
        /// </summary>
        protected bool SearchCustomSpotTable(XmlDocument doc, string spotName, out SpotItem spotinfo) {
            bool isFetch = false;
            spotinfo = new SpotItem();
            var root = doc.DocumentElement;
            var spots = root.SelectNodes(".//Spot");
            for (int i = 0; i < spots.Count; i++) {
                var e = (XmlElement)spots[i];
                string spotname = e.GetAttribute("Name");
                if (string.Compare(spotname, spotName, true) == 0) {
                    spotinfo.tSpotName = spotName;
                    string curve = string.Empty;
                    curve = "0,0 100,100";
                    SetCustomCurveValue(curve, ref spotinfo);
                    SetCustomSpotValue(e, ref spotinfo);
                    isFetch = true;
                    break;
                }
            }
            return isFetch;
        }

        /// <summary>
        /// Value holds up to four space-separated percentages, converted like the proof-line
        /// values, so 100 gives 255 and an unparsable entry gives 0.
        /// </summary>
        protected void SetCustomSpotValue(XmlElement e, ref SpotItem spotitem) {
            spotitem.SepCMYK = new byte[4];
            spotitem.Transparency = 0;
            spotitem.bIsLab = 0;
            string[] cmykVal = e.GetAttribute("Value").Split(' ');
            for (int i = 0; i < cmykVal.Length; i++) {
                Single.TryParse(cmykVal[i], NumberStyles.Any, CultureInfo.InvariantCulture, out float f);
                spotitem.SepCMYK[i] = (byte)(f * 2.55 + 0.5);
            }
            spotitem.bSpotUseICC = 1;
        }

        /// <summary>
        /// Fallback when no table holds the name: the fourth SepCMYK byte is 255, the others are 0,
        /// and the curve is the straight default.
        /// </summary>
        protected void SetAsBlackSheet(string spotName, out SpotItem spotitem) {
            spotitem = new SpotItem();
            spotitem.SepCMYK = new byte[4];
            spotitem.tSpotName = spotName;
            spotitem.bIsLab = 0;
            spotitem.bSpotUseICC = 1;
            spotitem.SepCMYK[0] = 0;
            spotitem.SepCMYK[1] = 0;
            spotitem.SepCMYK[2] = 0;
            spotitem.SepCMYK[3] = 255;
            SetDefaultCurveValue(ref spotitem);
            spotitem.Transparency = 0;
        }
    }
}
