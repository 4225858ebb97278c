/*
 * Extension helpers that collect the integer ResID attributes of JDF elements. The JdfXML helpers
 * search, at any depth, the Surface elements under the input layout or the LayoutElement elements
 * under the input document. They return null when that input node is absent.
 */
using Beldevo.Collections;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Util;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    public  static class JDFExtension
    {
        /// <summary>
        /// Elements without ResID are skipped, so a ResID of "7" yields 7 and a missing one yields
        /// nothing. Present values must parse as int, or int.Parse throws. Input order is kept.
        /// </summary>
        public static  List<int> GetResID( this IEnumerable<XmlElement> nodes)
        {
            return
                (from e in nodes
                where e.HasAttribute("ResID")
                select int.Parse(e.GetAttribute("ResID"))).ToList();
        }

        public static  List<int> GetResID(this XmlNodeList nodes)
        {
            return nodes.Cast<XmlElement>().GetResID();
        }

        public static List<int> InLayoutRes(this JdfXML obj)
        {
            var node = obj.InputLayout;
            if (node == null) return null;
            return node.SelectNodes(".//Surface").GetResID();
        }

        public static List<int> InDocRes(this JdfXML obj)
        {
            var node = obj.InputDoc;
            if (node == null) return null;
            return node.SelectNodes(".//LayoutElement").GetResID();
        }
    }
}
