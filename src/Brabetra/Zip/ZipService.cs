/*
 * Packs the files of one job process into a fresh zip archive and records the result in an XML
 * status file. Every path sits under a job folder read from the local machine registry.
 * ZipNeededFiles first dumps the process's RunInfo rows to RunInfo.xml and collects the input file
 * names listed in the job's JDF. It then builds the archive from RunInfo.xml, the dongle info file
 * when present, and either every listed resource or only the JDF. When the archive succeeds it
 * writes clientZipStatus.xml; a failure while zipping returns false.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using Microsoft.Win32;
using System.Data;
using System.Data.SqlClient;
using Beldevo.Brabetra.DBSvc;

namespace Brabetra.Zip
{
    public class ZipService
    {
        /// <summary>
        /// Reads the JobPath value under the Elecroc key in HKLM; a missing key or value makes this
        /// throw rather than return null.
        /// </summary>
        public static string GetJobPath()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Beldevo\\Elecroc");
            string jobPath = regKey.GetValue("JobPath").ToString();
            return jobPath;
        }

        /// <summary>
        /// Fills a DataSet named RunInfo with the rows for procID through AccessDB, overwrites
        /// RunInfo.xml in the job folder with them and returns that path.
        /// </summary>
        public static string GetRunInfoFromProcessID(int procID)
        {
            string sFilePath = GetJobPath();
            sFilePath += "\\RunInfo.xml";

            string sConnectString = "Integrated Security=true;initial catalog=Brabetra;data source=.";
            DataSet ds = new DataSet("RunInfo");
            string sSql = string.Format(@"Select * From RunInfo where ProcessID = {0}", procID);
            var sda = AccessDB.CreateInstance();
            sda.FillDataSet(ds, "Table", sSql);
            ds.WriteXml(sFilePath);

            return sFilePath;
        }

        /// <summary>
        /// Gathers the FileName of each FileSpec under the in_Pdl and in_Page RunLists, skipping
        /// empty names, then appends the JDF path itself last. Returns an empty list when the JDF
        /// file does not exist.
        /// </summary>
        public static List<string> GetResIn(int procID)
        {
            List<string> resInPdl = new List<string>();
            string jdfPath = GetJobPath();
            // The JDF is named by procID as eight lowercase hex digits, e.g. 255 gives
            // 000000ff.jdf.
            string jdfName = string.Format("{0:x8}", procID);
            jdfPath = jdfPath + "\\" + jdfName;
            jdfPath += ".jdf";

            XmlDocument jdfDoc = new XmlDocument();
            if (File.Exists(jdfPath))
            {
                jdfDoc.Load(jdfPath);
                XmlNode root = jdfDoc.DocumentElement;
                // ResourcePool is looked up only as a direct child of the root element.
                XmlNode resPool = root.SelectSingleNode("ResourcePool");
                XmlNodeList resPdl = resPool.SelectNodes("RunList[@ID='in_Pdl']//FileSpec");
                XmlNodeList resPage = resPool.SelectNodes("RunList[@ID='in_Page']//FileSpec");
                string pdl = string.Empty;

                foreach (XmlNode xn in resPdl)
                {
                    pdl = xn.Attributes["FileName"].Value.ToString();
                    if (!string.IsNullOrEmpty(pdl))
                    {
                        resInPdl.Add(pdl);
                    }
                }

                foreach (XmlNode xn in resPage)
                {
                    pdl = xn.Attributes["FileName"].Value.ToString();
                    if (!string.IsNullOrEmpty(pdl))
                    {
                        resInPdl.Add(pdl);
                    }
                }

                resInPdl.Add(jdfPath);
            }

            return resInPdl;
        }

        /// <summary>
        /// Only builds the path to DongleInfo.ini; it neither reads the file nor checks that it
        /// exists.
        /// </summary>
        public static string GetDoogleNo()
        {
            string sFileDoogle = GetJobPath() + "\\DongleInfo.ini";
            return sFileDoogle;
        }

        //生成压缩包，resIn=1表示含资源
        public static bool ZipNeededFiles(string strZipTargetPath, int procID, int resIn)
        {
            // These calls run before the try, so a registry, database or JDF error reaches the
            // caller instead of returning false.
            string sFilePath = GetRunInfoFromProcessID(procID);
            string sDongleInfo = GetDoogleNo();
            List<string> resInPdl = new List<string>();
            resInPdl = GetResIn(procID);
            bool jdfResult = false;
            bool zipResult = false;

            // Removes any earlier archive so ZipFile.Create starts from an empty file.
            if (File.Exists(strZipTargetPath))
            {
                File.Delete(strZipTargetPath);
            }

            try
            {
                using (ZipFile zip = ZipFile.Create(strZipTargetPath))
                {
                    // Adds are only staged here; nothing is written to the archive until
                    // CommitUpdate.
                    zip.BeginUpdate();

                    zip.Add(sFilePath);
                    if (File.Exists(sDongleInfo))
                    {
                        zip.Add(sDongleInfo);
                    }

                    // Rebuilds the same JDF path that GetResIn appended, so it can be recognised
                    // in the list.
                    string jdfPath = GetJobPath();
                    string jdfName = string.Format("{0:x8}", procID);
                    jdfPath = jdfPath + "\\" + jdfName;
                    jdfPath += ".jdf";

                     if (resIn == 1)
                     {
                         for (int i = 0; i < resInPdl.Count; i++)
                         {
                             FileInfo myFile = new FileInfo(resInPdl[i]);
                             if (myFile.Exists)
                             {
                                 // A case-sensitive full-path match marks that the JDF went into
                                 // the archive; listed files missing on disk are skipped silently.
                                 if (myFile.FullName.CompareTo(Path.GetFullPath(jdfPath)) == 0)
                                 {
                                     jdfResult = true;
                                 }
                                 zip.Add(resInPdl[i]);
                             }
                         }
                         
                     }
                     //在此保证压缩包中含有jdf文件
                     else
                     {
                         // Without resources only the JDF is added; if it is missing, jdfResult
                         // stays false but the archive is still built.
                         FileInfo jdf = new FileInfo(jdfPath);
                         if (jdf.Exists)
                         {
                             jdfResult = true;
                             zip.Add(jdfPath);
                         }
                     }

                    zip.CommitUpdate();
                }

                // The status file is written only on this path; after an exception the message is
                // dropped and false is returned.
                zipResult = true;
                //返回值保存到xml文件中，供等待递交事件获取
                SaveToXML(procID, jdfResult, zipResult);
                return true;
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Replaces clientZipStatus.xml with a single Client element, so only the latest result is
        /// kept, with the flags written as True or False. Errors while saving are swallowed.
        /// </summary>
        public static void SaveToXML(int id, bool val, bool zipOK)
        {
            string strPath = GetJobPath();
            strPath += "\\clientZipStatus.xml";

            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                doc.AppendChild(dec);

                XmlElement root = doc.CreateElement("Clients");
                doc.AppendChild(root);

                XmlElement ele = doc.CreateElement("Client");
                ele.SetAttribute("id", id.ToString());
                ele.SetAttribute("IncludeJDF", val.ToString());
                ele.SetAttribute("ZipOK", zipOK.ToString());

                root.AppendChild(ele);
                doc.Save(strPath);
            }
            catch (Exception ex)
            {
                string strError = ex.Message;
            }
        }
    }
}
