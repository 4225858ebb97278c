/*
 * Reads back the output of a JDF operation. Resources named in the operation's JDF are loaded, and
 * each is rewritten as a result file for this node. The file name is taken from the FileSpec at
 * the same position in the output document.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Beldevo.Brabetra.Process.Resolver
{
    class TrapOrPreflightProcessJDF : INodeProcessJDF, INodeService
    {
        Beldevo.Brabetra.DB.Node bv;
        /// <summary>
        /// 回截印
        /// </summary>
        public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
        {
            if (op.Result != 0 && DBRow.NodeType != 16) return new IResource[0];//保持上游不变
            //返回结果查找
            JdfXML back = new JdfXML(op.JDF);
            IReadResInList prcRead = ExtPoint.Services.Find<IReadResInList>();
            IList<int> ids = prcRead.Parse(op.JDF);

            IEnumerable<IResource> res = ResourceExtension.Load(db, ids);

            int nodeID = DBRow.ID;
            XmlNodeList outlist = back.OutputDoc.SelectNodes(".//FileSpec");
            // Resources and FileSpec elements are paired by position: the second loaded resource
            // takes the FileName of the second FileSpec. ToList performs every write now rather
            // than when the caller enumerates.
            return res.Select((resIn, inx) =>
            {
                string filePath = ((XmlElement)outlist[inx]).GetAttribute("FileName");

                // ResType 4 is treated as a PDFFile; every other resource is cast to PageFile.
                if (resIn.ResType == 4)
                    return ResourceExtension.Load(db, PDFFileExtension.WriteResultPDF((PDFFile)resIn, filePath, nodeID));
                else
                    return ResourceExtension.Load(db, PageFileExtension.WriteResultPage((PageFile)resIn, filePath, nodeID));
            }).ToList();
        }

        #region INodeService 成员

        public Beldevo.Brabetra.DB.Node DBRow
        {
            get { return bv; }
            set { bv = value; }
        }

        #endregion
    }
}
