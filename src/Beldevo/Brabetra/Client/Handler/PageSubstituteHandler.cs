/*
 * Keeps a per-job XML log of page substitutions and serves the requests that write, read and clear
 * it. PageSubstituteHandler performs the substitution, then AddRecord appends one Replaced element
 * per old-to-new pair plus Node elements holding the page details of both nodes. GetAllRecords
 * flattens the Replaced elements, and GetRecords the Node elements for chosen ids, into
 * pipe-separated strings. Every access goes through LoadLogFile, which creates an empty Log
 * document when the file is missing. Writes are serialized by a static lock; reads take no lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.PageSubstitute;
using System.Xml;
using System.IO;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Client.Handler
{
    public class PageReplacedLog
    {
        int jobID;
        /// <summary>
        /// Static, so one lock serializes AddRecord across every instance and every job in the
        /// process.
        /// </summary>
        static readonly object logLock = new object();
        public PageReplacedLog(int jobID)
        {
            this.jobID = jobID;
        }

        public void ClearHistory()
        {
            // After deletion, the next read or write recreates an empty log through LoadLogFile.
            File.Delete(LogFile);
        }

        public string[] GetRecords(int[] NodeID)
        {
            //节选
            XmlElement root = LoadLogFile().DocumentElement;
            // Each replacement adds a Node element for the old node and one for the new node, so
            // an id replaced more than once yields several records, in document order.
            XmlNodeList list = root.SelectNodes("Node");
            int id = 0;
            return list.Cast<XmlElement>().Select(e =>
            {
                string nid = e.GetAttribute("NodeID");
                // id is shared by every call of the lambda. A NodeID that fails to parse leaves it
                // 0, so that element matches only when the request includes 0.
                int.TryParse(nid, out id);

                if (NodeID.Contains(id))
                {
                    string PathName = e.GetAttribute("PathName");
                    string PageNo = e.GetAttribute("PageNo");
                    string OrgPageNo = e.GetAttribute("OrgPageNo");
                    string PageType = e.GetAttribute("PageType");
                    string TypePageNo = e.GetAttribute("TypePageNo");
                    string PageFlags = e.GetAttribute("PageFlags");
                    string SrcFileName = e.GetAttribute("SrcFileName");
                    string PartName = e.GetAttribute("PartName");
                    string ReplacedByName = e.GetAttribute("ReplacedByName");

                    // The fields are joined in a fixed order starting with NodeID. Ids not
                    // requested return null, which the Where drops.
                    return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}", nid, PathName, PageNo, OrgPageNo,
                        PageType, TypePageNo, PageFlags, SrcFileName, PartName, ReplacedByName);
                }
                else return null;
            }).Where(o => o != null).ToArray();

        }

        /// <summary>
        /// 返回日志文档的全部历史记录，按时间排列
        /// LogFile Grammer: “记录号”|“被替换节点”|“替换后节点”|“替换时间”|“替换用户”
        /// </summary>
        public string[] GetAllRecords()
        {
            XmlElement root = LoadLogFile().DocumentElement;
            // Replaced elements are read in document order, which is the order AddRecord appended
            // them.
            XmlNodeList list = root.SelectNodes("Replaced");
            return list.Cast<XmlElement>().Select(e =>
                                         {
                                             string id = e.GetAttribute("ID");
                                             string strBy = e.GetAttribute("By");
                                             string strTo = e.GetAttribute("To");
                                             string strTime = e.GetAttribute("Time");
                                             string strUser = e.GetAttribute("User");
                                             return string.Format("{0}|{1}|{2}|{3}|{4}", id, strBy, strTo, strTime, strUser);
                                         }
                                   ).Where(o => o != null).ToArray(); 
        }

        public void AddRecord(Dictionary<string,string> replacedMap,string user)
        {
            // The whole read, modify and save runs under the lock, so two writers in this process
            // cannot both read the same last ID or overwrite each other's entries.
            lock(logLock)
            { 
            //添加到历史记录
            XmlDocument doc = LoadLogFile();
            XmlElement root = doc.DocumentElement;
            
            long id = 1;
                XmlNodeList nodes = root.SelectNodes("Replaced");
                // New IDs continue from the last Replaced element. If it has ID 7 and replacedMap
                // holds two pairs, they get 8 and 9; an empty log starts at 1.
                XmlElement last = null; if (nodes.Count > 0) last = (XmlElement)nodes[nodes.Count - 1];
            if (last != null)
            {
                id = long.Parse(last.GetAttribute("ID")) + 1; //在最后一个条目的基础上赋值id
            }
            foreach (var rplMap in replacedMap)
            { 
            XmlElement ne = doc.CreateElement("Replaced");                
            ne.SetAttribute("ID", id.ToString());
                ne.SetAttribute("By", rplMap.Key);
                ne.SetAttribute("To", rplMap.Value);

            string sTime = DateTime.Now.ToString();
            ne.SetAttribute("Time", sTime);
            ne.SetAttribute("User", user);
            root.AppendChild(ne);

                //记录被更换的节点
                int[] nodeID = new int[2]; 
                // Keys and values are node ids as strings; a non-numeric one becomes 0 before the
                // detail lookup.
                int.TryParse(rplMap.Key,out nodeID[0]);
                int.TryParse(rplMap.Value, out nodeID[1]);
                ResInfoDetail[] pages; 
                using (var db = DBContext.Default())
                {
                    // pages[0] is taken as the replaced node's detail and pages[1] as the
                    // replacing node's, following the order of nodeID. Both are cast to
                    // PagePDFDetail, and the cast throws for any other detail type.
                    pages = db.DetailInfo(nodeID);
                }
                PagePDFDetail page = (PagePDFDetail)pages[0];
                XmlElement eOld = doc.CreateElement("Node");
                eOld.SetAttribute("NodeID", rplMap.Key);
                eOld.SetAttribute("PathName", page.PathName);
                eOld.SetAttribute("PageNo", page.PageNo.ToString());
                eOld.SetAttribute("OrgPageNo", page.OrgPageNo.ToString());
                eOld.SetAttribute("PageType", page.TypeCode.ToString());
                eOld.SetAttribute("TypePageNo", page.TypePageNo.ToString());
                eOld.SetAttribute("PageFlags", page.PageFlags.ToString());
                eOld.SetAttribute("SrcFileName", page.SrcFileName);
                eOld.SetAttribute("PartName", page.PartName);
                eOld.SetAttribute("ReplacedByName", page.ReplacedByName);
                root.AppendChild(eOld);

                page = (PagePDFDetail)pages[1];
                XmlElement eNew = doc.CreateElement("Node");
                eNew.SetAttribute("NodeID",  rplMap.Value);
                eNew.SetAttribute("PathName", page.PathName);
                eNew.SetAttribute("PageNo", page.PageNo.ToString());
                eNew.SetAttribute("OrgPageNo", page.OrgPageNo.ToString());
                eNew.SetAttribute("PageType", page.TypeCode.ToString());
                eNew.SetAttribute("TypePageNo", page.TypePageNo.ToString());
                eNew.SetAttribute("PageFlags", page.PageFlags.ToString());
                eNew.SetAttribute("SrcFileName", page.SrcFileName);
                eNew.SetAttribute("PartName", page.PartName);
                eNew.SetAttribute("ReplacedByName", page.ReplacedByName);
                root.AppendChild(eNew);

                id++;
            }


            // FileMode.Create truncates the file, so the whole document, old entries included, is
            // written back.
            using (FileStream fs = new FileStream(LogFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                doc.Save(fs);
            }
            }
        }
        /// <summary>
        /// 打开记录日志文档，如文档不存在将创建此文档
        /// </summary>
        private XmlDocument LoadLogFile()
        {
            XmlDocument doc = new XmlDocFile();
            doc.XmlResolver = null;    //不允许ＤＴＤ定义
            string logFile = LogFile;
            FileInfo fi = new FileInfo(logFile);
            // A missing file is created holding only an empty Log root, so the Load below finds a
            // document element.
            if (!fi.Exists)
            {
                FileStream fs = fi.Create();
                doc.AppendChild(doc.CreateElement("Log"));
                doc.Save(fs);
                fs.Close();
            }
            try
            {
                doc.Load(LogFile);
            }
            catch 
            {
                // A file that exists but fails to load is reported through ExceptionBase.Raise
                // with its path.
                ExceptionBase.Raise(ErrorNo.FormatExceptionString, logFile);
            }
            return doc;
        }

        public string LogFile
        {
            // No separator is added, so the file name is appended directly to whatever JobPath
            // returns.
            get { return ExtPoint.Services.Find<ISystemPath>().JobPath(jobID) + "ReplacedLog.xml"; }
        }


    }
    [RequestType(typeof(PageSubstituteRequest))]
    class PageSubstituteHandler : RequestHandlerNR<PageSubstituteRequest>
    {
        public override void Process(PageSubstituteRequest ps)
        {
            // Logging runs only after Process returns, so AddRecord's detail lookup follows the
            // substitution.
            new PageSubstituteService().Process(ps.strOldList, ps.strNewList);

            //外传一个字典，格式是：被替换节点，替换后版本节点
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // strNewList is indexed with the same i, so it needs at least as many entries as
            // strOldList. A repeated old id keeps only its last new id in the map.
            for (int i = 0; i < ps.strOldList.Length; i++)
                dict[ps.strOldList[i]] = ps.strNewList[i];
            new PageReplacedLog(ps.JobID).AddRecord(dict,ps.User);

        }
    }
    [RequestType(typeof(GetPageSubstituteLog))]
    class GetPageSubstituteLogHandler : RequestHandler<GetPageSubstituteLog, RetPageSubstituteLog>
    {
        public override RetPageSubstituteLog Process(GetPageSubstituteLog msg)
        {
            return new RetPageSubstituteLog
            {
                Log = new PageReplacedLog(msg.JobID).GetAllRecords()
            };
        }
    }

    [RequestType(typeof(GetNodeSubstituteLog))]
    class GetNodeSubstituteLogHandler : RequestHandler<GetNodeSubstituteLog, RetNodeSubstituteLog>
    {
        public override RetNodeSubstituteLog Process(GetNodeSubstituteLog msg)
        {
            return new RetNodeSubstituteLog
            {
                Log = new PageReplacedLog(msg.JobID).GetRecords(msg.NodeID)
            };
        }
    }

    [RequestType(typeof(ClearPageSubstituteLog))]
    class ClearPageSubstituteLogHandler : RequestHandlerNR<ClearPageSubstituteLog>
    {
        public override void Process(ClearPageSubstituteLog msg)
        {
            new PageReplacedLog(msg.JobID).ClearHistory();
        }
    }

}
