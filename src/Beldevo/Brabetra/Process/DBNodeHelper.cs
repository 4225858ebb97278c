/*
 * Submits a node through the registered operation service and classifies page files by their title
 * postfix. CommitDB wraps a row node and hands it to the Submit extension. Submit builds a JDF
 * wrapper for the node's type, writes the output name and page number into the parameter XML,
 * prepares the commit and submits. The PageFile helpers read the title suffix after the last
 * underscore, and DependOnMultiPagesFile checks recursively whether a page relies on a multi-page
 * or shared file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Beldevo.Collections;
using static Beldevo.Brabetra.ExtPoint;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.JTP;
using Beldevo.Brabetra.DB;

namespace Beldevo.Brabetra.Process
{
    internal static class DBNodeHelper
    {
        internal static int CommitDB(Node row, IEnumerable<IResource> res, string outputName, int pageNo, int prior)
        {
            var node = row.WrapNode();
            try
            {
                return ExtPoint.Services.Find<IOperService>()
                    .Submit((IJTPNode)node, res, outputName, pageNo, prior);
            }
            catch
            {
                // On any exception the wrapped node gains the Failure flag, with its other status
                // bits kept, and the original exception is rethrown.
                node.Status |= DBNodeStatus.Failure;
                throw;
            }
        }

        internal static int Submit(this IOperService obj, IJTPNode node, IEnumerable<IResource> res, string outputName, int pageNo, int prior)
        {
            IKeyedPackager<int, JdfWrapper> pkgr = ExtPoint.Services.Find<IKeyedPackager<int, JdfWrapper>>();
            JdfWrapper jdf = pkgr.Make((int)node.JtpType);

            XmlElement paramElm = node.Parameter;
            // The parameter XML must contain ResourcePool/DoubleBurnParams, or SelectSingleNode
            // yields null and the next line throws.
            XmlElement dbParamElm = (XmlElement)paramElm.SelectSingleNode("ResourcePool/DoubleBurnParams");
            dbParamElm.SetAttribute("OutputName", outputName);
            dbParamElm.SetAttribute("DesFileNo", pageNo.ToString());
            // The same element is changed in place and then passed to both PrepareCommit and the
            // service's own Submit.
            jdf.PrepareCommit(paramElm, res);

            return obj.Submit(node.JobID, paramElm, prior, string.Empty);
        }


        /// <summary>
        /// Returns the opposite postfix. With AdPostfix "_ad" and ContentPostfix "_ct", the title
        /// "A01_AD.pdf" becomes "A01_AD", giving the key "_AD". That key matches "_ad" ignoring
        /// case, so the method returns "_ct". Without an underscore or a match it returns empty.
        /// </summary>
        internal static string PostfixExpected(this PageFile page, DBParam param)
        {
            string title = page.Label.Title;
            title = Path.ChangeExtension(title, null);
            int iscore = title.LastIndexOf('_');
            if (iscore >= 0)
            {
                string key = title.Substring(iscore);
                if (string.Compare(key, param.AdPostfix, true) == 0)
                {
                    return param.ContentPostfix;
                }
                else if (string.Compare(key, param.ContentPostfix, true) == 0)
                {
                    return param.AdPostfix;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same key test but strips it, so "A01_ad.pdf" gives "A01". Other titles lose
        /// only their extension.
        /// </summary>
        internal static string RemovePostfix(this PageFile page, DBParam param)
        {
            string title = page.Label.Title;
            title = Path.ChangeExtension(title, null);
            int iscore = title.LastIndexOf('_');
            if (iscore >= 0)
            {
                string key = title.Substring(iscore);
                if (string.Compare(key, param.AdPostfix, true) == 0 ||
                    string.Compare(key, param.ContentPostfix, true) == 0)
                {
                    title = title.Substring(0, iscore);
                }
            }
            return title;
        }

        /// <summary>
        /// Every element of node is cast to PageFile. The page itself usually matches the
        /// title-and-directory filter, so a count above 1 means a duplicate issue.
        /// </summary>
        internal static bool DependOnMultiPagesFile(this PageFile page, IResource[] node)
        {
            //跨页
            if (page.Label.OrgPageNo > 1)
                return true;

            //识别期次重复
            List<IResource> pdles = node.Where(o =>
                string.Compare(((PageFile)o).Label.Title, page.Label.Title) == 0 &&
                string.Compare(Path.GetDirectoryName(((PageFile)o).PathName), Path.GetDirectoryName(page.PathName)) == 0
                ).ToList();
            if (pdles.Count > 1)
                return true;

            //跨页
            if (page.PDFFile != null && page.PDFFile.Pages.Count() > 1)
                return true;

            //多文件使用
            if (page.PdlFile != null)
            {
                var lst = page.PdlFile.DependBy().Where(o => o.NodeID() == page.NodeID());
                if (lst.Count() > 1)
                    return true;
            }

            // Recurses through page-file dependencies with the same array and returns true on the
            // first hit.
            foreach (var o in page.DependOn())
            {
                if (!(o is PageFile))
                    continue;

                if (((PageFile)o).DependOnMultiPagesFile(node))
                    return true;
            }
            return false;
        }
        

    }
}
