/*
 * Handles an AddInxFile request by reading an index XML file from the job's INX folder and saving
 * its attributes and sub-entries as an InxFile resource in the database. Process joins the
 * request's path and name and passes them, with the job ID, to Load. Load reads the FileAttribute
 * attributes, collects one SubInxFileInfo per usable NumK child, and writes everything in one
 * auto-committed database callback. The result is the resource ID, or -1 when any step throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra;
using System.Xml;
using System.IO;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Client.Handler
{
    [RequestType(typeof(AddInxFile))]
    class AddInxFileHandler : RequestHandler<AddInxFile, RetInt>
    {

        public override RetInt Process(AddInxFile arg)
        {
            // arg.path is used twice: as a prefix of the file path here, and as the RelativePath
            // stored on the resource.
            string strInxPath = Path.Combine(arg.path, arg.name);
            int id = Load(strInxPath, arg.path, arg.jobID);
            return new RetInt() { Value = id };
        }

        /// <summary>
        /// Returns the resource ID, or -1 if anything throws: file not found, a missing required
        /// node or attribute, an unparsable number, or a database error.
        /// </summary>
        public int Load(string strInxFile, string relPath, int jobID)
        {
            // Optional attributes keep these defaults (0 or empty) when they are absent.
            int nBaseTemplatePage = 0, nEncrypt = 0, iPreview = 0;
            string strPageSize, createTime;
            strPageSize = string.Empty; createTime = string.Empty;
            int nFormReuseType = 0;
            int ret = -1;

            try
            {
                string inx;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = true;
                // With no resolver, the XML load does not fetch external DTDs or entities.
                xmlDoc.XmlResolver = null;
                string strJobPath_MyChange = ExtPoint.Services.Find<ISystemPath>().JobPath(jobID);
                strJobPath_MyChange = Path.Combine(strJobPath_MyChange, "INX");
                // For example, path "a" and name "b.inx" become <job path>/INX/a/b.inx.
                strInxFile = Path.Combine(strJobPath_MyChange, strInxFile);
                // The full path is kept as the key and Name of the database resource.
                inx = strInxFile;

                xmlDoc.Load(strInxFile);

                #region 读取文件属性

                XmlElement root = xmlDoc.DocumentElement;
                XmlNode nodeFA = root.SelectSingleNode("FileAttribute");
                // Num, TotalPages and TimeStamp are required; if one is missing, the null access
                // throws and Load returns -1.
                int nPageNum = int.Parse((nodeFA.Attributes["Num"].Value));
                int nTotalPage = int.Parse((nodeFA.Attributes["TotalPages"].Value));
                if (nodeFA.Attributes["PageSize"] != null)
                    strPageSize = nodeFA.Attributes["PageSize"].Value;
                XmlAttribute xmlAttr = nodeFA.Attributes["BaseTemplatePage"];
                if (xmlAttr != null)
                    nBaseTemplatePage = int.Parse(xmlAttr.Value);
                xmlAttr = nodeFA.Attributes["FormReuseType"];
                if (xmlAttr != null)
                    nFormReuseType = int.Parse(xmlAttr.Value);
                xmlAttr = nodeFA.Attributes["Encrypt"];
                if (xmlAttr != null)
                    nEncrypt = int.Parse(xmlAttr.Value);
                xmlAttr = nodeFA.Attributes["PreviewExist"];
                if (xmlAttr != null)
                    iPreview = int.Parse(xmlAttr.Value);
                createTime = nodeFA.Attributes["TimeStamp"].Value;
                #endregion

                #region 读取Num*节点、增加子节点数据

                List<SubInxFileInfo> list = new List<SubInxFileInfo>();
                // Num gives the count of children to look for. For example, Num="3" probes Num1,
                // Num2 and Num3 under FileAttribute, and a missing one is skipped.
                for (int i = 0; i < nPageNum; i++)
                {
                    string numName = string.Format("Num{0}", i + 1);
                    XmlNode nodeNum = nodeFA.SelectSingleNode(numName);
                    XmlNode node;
                    char[] splitter = { ' ' };
                    if (nodeNum != null)
                    {
                        SubInxFileInfo subInfo = new SubInxFileInfo();
                        // Name, PageNum and PageRange must exist inside each NumK node, or the
                        // whole load fails with -1.
                        node = nodeNum.SelectSingleNode("Name");
                        subInfo.name = node.InnerText;

                        node = nodeNum.SelectSingleNode("PageNum");
                        subInfo.pageNum = int.Parse(node.InnerText);

                        node = nodeNum.SelectSingleNode("PageRange");
                        // The range is split on spaces with empty parts dropped, so "1  5" gives
                        // pages 1 to 5. Any other part count skips the entry through continue.
                        string[] temprange = node.InnerText.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                        if (temprange.Length == 2)
                        {
                            subInfo.fromPage = int.Parse(temprange[0]);
                            subInfo.toPage = int.Parse(temprange[1]);
                        }
                        else
                            continue;
                        list.Add(subInfo);

                    }
                }

                #region 使用BDD+Info进行inx结点信息的数据库保存
                // The PageSize string is stored as fileSize.
                var info = new InxResInfo()
                {
                    totalCount = nTotalPage,
                    formReuseType = nFormReuseType,
                    baseTemplatePage = nBaseTemplatePage,
                    encrypted = nEncrypt,
                    createTime = createTime,
                    fileSize = strPageSize,
                    subInxFiles = list.ToArray(),
                };

                DBTrans.Snapshot().AutoCommit(db =>
                {
                    // ret is set inside the callback, and only after SubmitChanges has run, so a
                    // failure before that point leaves it at -1.
                    var res = db.LoadOrCreate<InxFile>(ResType.InxFile, inx);
                    res.Name = inx;
                    res.Label = Path.GetFileName(inx);
                    res.RelativePath = relPath;
                    res.SetJobID(jobID);
                    res.SetInfo(info);
                    db.SubmitChanges();
                    ret = res.ID;
                });
                #endregion
                #endregion

            }
            catch
            {
                // Any exception maps to -1, which Process returns as Value.
                ret = -1;
            }
            return ret;
        }
    }
}
