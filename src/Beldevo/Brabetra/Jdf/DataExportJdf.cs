/*
 * Turns data export jobs into JDF and back, registered under key 40 in the JdfWrapper packager.
 * CreateMinimal builds a JDF with a DataExportRealm node and a DataExportRealmParams parameter.
 * PrepareCommit adds an input RunList, has the PDF accessor write the resources, and then fills
 * each FileSpec with the source path, timestamp, date and placeholder attributes. The i-th
 * FileSpec is paired with the i-th resource, so the accessor's output order must match res.
 * WriteJdf swaps in a resource pool parsed from XML while keeping the params node's Class, ID and
 * Status, and ReadJdf returns the ResourcePool as XML text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Collections;
using Beldevo.Brabetra.Stock;

namespace Beldevo.Brabetra.Jdf
{
    [ElecrocExtension]
    public class DataExportJdf : JdfWrapper
    {
        /// <summary>
        /// The callback passed to ExtPoint.InitCall returns false when the JdfWrapper packager is
        /// not in the hub, and true after registering this wrapper under key 40.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub)
        {
            ExtPoint.InitCall(() =>
            {
                var keyedPackager = hub.Find<Collections.IKeyedPackager<int, JdfWrapper>>();
                if (keyedPackager == null) return false;
                keyedPackager.Register(40, new DataExportJdf());
                return true;
            });
        }

        public override XmlElement CreateMinimal()
        {
            // Starts from the loaded minimal template; JdfXML then adds the JDF node and the
            // params resource with its input link.
            XmlElement xmlRoot = JdfWrapper.LoadJDFMinimal();
            JdfXML xmlHelper = new JdfXML(xmlRoot);

            XmlElement node = xmlHelper.CreateJDFNode();
            node.SetAttribute("Type", "DataExportRealm");

            XmlElement MarginRealmParams;
            // The params resource gets ID Link100 and a DataExportRealmParamsLink with rRef
            // Link100. WriteJdf later finds this element by name to copy its Class, ID and Status.
            MarginRealmParams = xmlHelper.CreateParamNode("DataExportRealmParams", "Link100");

            return xmlRoot;
        }

        public override void PrepareCommit(XmlElement root, IEnumerable<IResource> res)
        {

            JdfXML xmlHelper = new JdfXML(root);

            // The returned element is the RunListLink, not the RunList, so ProcessUsage and
            // CombinedProcessType are set on the link, which is where JdfXML's run-list lookups
            // look for them.
            XmlElement runlist = xmlHelper.CreateRunlist("in_Page", "available", "input");
            runlist.SetAttribute("ProcessUsage", "Document");
            runlist.SetAttribute("CombinedProcessType", "Ripping");
            Jdf.Accessor.PDFAccessor.Handler().WriteJDF(root, res);

            // Must run after WriteJDF, because it edits the FileSpec elements that call created.
            WriteOtherInfo(root,res);

        }

        /// <summary>
        /// Selects FileSpec elements by an absolute path from the document root, so it finds them
        /// under every RunList in the pool, not only in_Page. When there are none, it returns
        /// without touching res.
        /// </summary>
        public void WriteOtherInfo(XmlElement root,IEnumerable<IResource> res)
        {
            XmlNodeList fileSpecList = root.SelectNodes("/JDF/ResourcePool/RunList/Run/RunSeparation/LayoutElement/FileSpec");
            if (fileSpecList.Count == 0)
                return;

            for (int i = 0; i < fileSpecList.Count;i++)
            {
                // res must hold at least as many items as there are FileSpecs, or ElementAt throws
                // ArgumentOutOfRangeException. Each index enumerates res again from the start.
                WriteOtherInfo(fileSpecList, i,ref res);
            }
        }

        private void WriteOtherInfo(XmlNodeList fileSpecList, int i,ref IEnumerable<IResource> res)
        {
            XmlElement fileofPage = (XmlElement)fileSpecList.Item(i);
            IResource obj = res.ElementAt(i);
            WriteOtherInfo(ref obj, ref res, i, fileofPage);
        }

        /// <summary>
        /// Finds the source path. A PageFile, or any other item cast to PDFFile, uses its PdlFile
        /// path when one is set. Otherwise the item is reloaded from the database by ID, and the
        /// first SrcFile in its DependOnTree gives the path, or an empty string when there is none.
        /// Items that are neither type fail at the cast.
        /// </summary>
        private void WriteOtherInfo(ref IResource pageDB, ref IEnumerable<IResource> res,int i,XmlElement fileElem)
        {
            PageFile pf=pageDB as PageFile;
            string  strSrcPath="";
            if (pf != null)
            {
                if (pf.PdlFile == null)
                {
                    using (var db = DBContext.Default())
                    {
                        var r = res.ElementAt(i);
                        // res.ElementAt(i) is the same item as pageDB when this is reached through
                        // the index overload; only its ID is used here, to load a fresh copy.
                        Beldevo.Brabetra.Stock.PageFile pagefile = (Beldevo.Brabetra.Stock.PageFile)db.Load(r.ID);
                        Beldevo.Brabetra.Stock.SrcFile src = (Beldevo.Brabetra.Stock.SrcFile)pagefile.DependOnTree().FirstOrDefault(o => o is Beldevo.Brabetra.Stock.SrcFile);
                        strSrcPath = src == null ? string.Empty : src.PathName;
                    }
                }
                else
                {
                    strSrcPath = pf.PdlFile.PathName;
                }
            }
            else
            {
                PDFFile pfPDFfile = (PDFFile)pageDB;
                if (pfPDFfile.PdlFile == null)
                {
                    using (var db = DBContext.Default())
                    {
                        var r = res.ElementAt(i);
                        PDFFile pagefile = (PDFFile)db.Load(r.ID);
                        Beldevo.Brabetra.Stock.SrcFile src = (Beldevo.Brabetra.Stock.SrcFile)pagefile.DependOnTree().FirstOrDefault(o => o is Beldevo.Brabetra.Stock.SrcFile);
                        strSrcPath = src == null ? string.Empty : src.PathName;
                    }
                }
                else
                {
                    strSrcPath = pfPDFfile.PdlFile.PathName;
                }
                
            }
            // SrcPath and NewSrcPath both start as the path found above.
            fileElem.SetAttribute("SrcPath", strSrcPath);
            fileElem.SetAttribute("NewSrcPath", strSrcPath);
            // TimeStamp comes from Stamp() on whichever of the two types the resource is.
            fileElem.SetAttribute("TimeStamp", pf!=null? pf.Stamp().ToString() : ((PDFFile)pageDB).Stamp().ToString());
            // These fields are written with empty values.
            fileElem.SetAttribute("NewspaperName", "");
            fileElem.SetAttribute("VerifyMode", "");
            fileElem.SetAttribute("PSMD5", "");
            fileElem.SetAttribute("PSTime", "");
            // Date is the current local date, formatted as year-month-day with dashes.
            fileElem.SetAttribute("Date", System.DateTime.Now.ToString("yyyy-MM-dd"));
            fileElem.SetAttribute("PageFold", "");
            fileElem.SetAttribute("PageSN", "");
            fileElem.SetAttribute("ColorMode", "");
            fileElem.SetAttribute("LayoutCode", "");

            // PageNo is fixed at 1 for every FileSpec.
            fileElem.SetAttribute("PageNo", "1");
            fileElem.SetAttribute("WithDrawInfo", "");
            
        }


        /// <summary>
        /// param must be well-formed XML, since LoadXml throws outside the try. With a null
        /// XmlResolver, external references in it are not resolved.
        /// </summary>
        public override void WriteJdf(string param, XmlElement root)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(param);
            XmlElement docRoot = xmlDoc.DocumentElement;
            if (docRoot != null)
            {
                // Exceptions in the lookups or the copy are swallowed. ReplaceChild is the last
                // step, so a failure before it leaves root as it was.
                try
                {
                    XmlElement resPool = GetChildNode(root, "ResourcePool");

                    XmlElement realm = GetChildNode(resPool, "DataExportRealmParams");
                    // The current params node supplies Class, ID and Status, which are copied onto
                    // the incoming one so it keeps the ID that the existing link's rRef points to.
                    XmlElement realmParamsRef = GetChildNode(resPool, "DataExportRealmParams");
                    string refclass = realmParamsRef.GetAttribute("Class");
                    string refid = realmParamsRef.GetAttribute("ID");
                    string refstatus = realmParamsRef.GetAttribute("Status");

                    // ImportNode deep-copies the parsed element into root's document so it can
                    // take the ResourcePool's place; GetChildNode then looks for
                    // DataExportRealmParams directly under it.
                    XmlElement newdocRoot = (XmlElement)resPool.OwnerDocument.ImportNode(docRoot, true);
                    XmlElement param2 = GetChildNode(newdocRoot, "DataExportRealmParams");
                    param2.SetAttribute("Class", refclass);
                    param2.SetAttribute("ID", refid);
                    param2.SetAttribute("Status", refstatus);
                    resPool.ParentNode.ReplaceChild(newdocRoot, resPool);
                }
                catch (Exception)
                {
                }
            }
        }

        public override string ReadJdf(XmlElement root)
        {
            try
            {
                // Relative XPath, so ResourcePool must be a direct child of root, or the null
                // result throws at OuterXml. The returned text has the shape WriteJdf takes as
                // param.
                XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
                string xmlStream = resPool.OuterXml;
                return xmlStream;
            }
            finally
            {
            }
        }

        public override void ResolveExtLink(XmlElement root, string JobPath)
        {
        }
    }
}
