/*
 * Adds and looks up resources and their links in a JDF tree around a wrapped element. Resources go
 * into the wrapped element's existing ResourcePool child, and links go into the ResourceLinkPool
 * of its JDF child. CreateJDFNode adds that JDF child, so it must run before any method that uses
 * ReslinkPool. Each Create method pairs a resource carrying an ID with a link whose rRef is that
 * ID. Lookups go the other way: find a link by attribute, then Translate resolves its rRef to the
 * element with that ID.
 */
using System;
using System.Xml;

namespace Beldevo.Brabetra.Jdf
{
    public class JdfXML
    {
        protected XmlElement _root;

        /// <summary>
        /// Looks for the ResourceLinkPool inside _root's JDF child, and returns null when there is
        /// none.
        /// </summary>
        public XmlElement ReslinkPool
        {
            get
            {
                return (XmlElement)_root.SelectSingleNode("JDF/ResourceLinkPool");
            }
        }

        public XmlElement ResourcePool
        {
            get
            {
                return (XmlElement)_root.SelectSingleNode("ResourcePool");
            }
        }

        /// <summary>
        /// The Document and Mark run-list properties match RunListLink attributes ProcessUsage and
        /// Usage. CreateRunlist does not set ProcessUsage, so callers must add it to the returned
        /// link for these lookups to find it.
        /// </summary>
        public XmlElement InputDoc
        {
            get
            {
                return Runlist("input", "Document");
            }
        }

        public XmlElement InputMark
        {
            get
            {
                return Runlist("input", "Mark");
            }
        }

        public XmlElement OutputDoc
        {
            get
            {
                return Runlist("output", "Document");
            }
        }

        public XmlElement OutputMark
        {
            get
            {
                return Runlist("output", "Mark");
            }
        }

        /// <summary>
        /// Adds a RunList resource to ResourcePool and a RunListLink pointing at it, then returns
        /// the link. For example, ("in_Page","available","input") gives RunList ID=in_Page
        /// Status=available and RunListLink rRef=in_Page Usage=input.
        /// </summary>
        public XmlElement CreateRunlist(string id, string status, string usage)
        {
            XmlElement runlist = _root.OwnerDocument.CreateElement("RunList");
            runlist.SetAttribute("ID", id);
            runlist.SetAttribute("Class", "Parameter");
            runlist.SetAttribute("Status", status);
            ResourcePool.AppendChild(runlist);

            XmlElement rllist = _root.OwnerDocument.CreateElement("RunListLink");
            rllist.SetAttribute("rRef", id);
            rllist.SetAttribute("Usage", usage);
            return (XmlElement)ReslinkPool.AppendChild(rllist);

        }

        /// <summary>
        /// Adds a Layout resource and a LayoutLink pointing at it, paired the same way as in
        /// CreateRunlist, and returns the link.
        /// </summary>
        public XmlElement CreateLayout(string id, string status, string usage)
        {
            XmlElement layout = _root.OwnerDocument.CreateElement("Layout");
            layout.SetAttribute("ID", id);
            layout.SetAttribute("Class", "Parameter");
            layout.SetAttribute("Status", status);
            ResourcePool.AppendChild(layout);

            XmlElement rllist = _root.OwnerDocument.CreateElement("LayoutLink");
            rllist.SetAttribute("rRef", id);
            rllist.SetAttribute("Usage", usage);
            return (XmlElement)ReslinkPool.AppendChild(rllist);

        }

        public XmlElement InputLayout
        {
            get
            {
                return Translate((XmlElement)ReslinkPool.SelectSingleNode("LayoutLink[@Usage=\"input\"]"));
            }
        }

        public XmlElement OutputLayout
        {
            get
            {
                return Translate((XmlElement)ReslinkPool.SelectSingleNode("LayoutLink[@Usage=\"output\"]"));
            }
        }

        /// <summary>
        /// Removes every RunList resource and every RunListLink.
        /// </summary>
        public void DeleteRunlist()
        {
            XmlNodeList nl = ResourcePool.SelectNodes("RunList");
            XmlNode n;
            foreach (object o in nl)
            {
                n = (XmlNode)o;
                n.ParentNode.RemoveChild(n);
            }

            nl = ReslinkPool.SelectNodes("RunListLink");
            foreach (object o in nl)
            {
                n = (XmlNode)o;
                n.ParentNode.RemoveChild(n);
            }
        }

        /// <summary>
        /// Unlike DeleteRunlist, this removes only the first Layout and the first LayoutLink; a
        /// missing one is skipped.
        /// </summary>
        public void DeleteLayout()
        {
            XmlNode n = ResourcePool.SelectSingleNode("Layout");
            if (n != null)
                n.ParentNode.RemoveChild(n);

            n = ReslinkPool.SelectSingleNode("LayoutLink");
            if (n != null)
                n.ParentNode.RemoveChild(n);

        }

        /// <summary>
        /// Builds the JDF node with ID JTP, version 0.9 and status waiting. It adds a placeholder
        /// WaitEvent resource, then appends the JDF node with an empty ResourceLinkPool to _root.
        /// The WaitEventLink is added only after that append, because ReslinkPool finds the link
        /// pool through _root and returns null before it.
        /// </summary>
        public XmlElement CreateJDFNode()
        {
            XmlElement JDFNode = _root.OwnerDocument.CreateElement("JDF");
            JDFNode.SetAttribute("ID", "JTP");
            JDFNode.SetAttribute("Version", "0.9");
            JDFNode.SetAttribute("Status", "waiting");

            XmlElement waitEvent = _root.OwnerDocument.CreateElement("WaitEvent");
            waitEvent.SetAttribute("ID", "out_WaitEvent");
            waitEvent.SetAttribute("Class", "PlaceHolder");
            waitEvent.SetAttribute("Status", "unavailable");
            ResourcePool.AppendChild(waitEvent);
            JDFNode.AppendChild(_root.OwnerDocument.CreateElement("ResourceLinkPool"));
            JDFNode = (XmlElement)_root.AppendChild(JDFNode);

            waitEvent = _root.OwnerDocument.CreateElement("WaitEventLink");
            waitEvent.SetAttribute("rRef", "out_WaitEvent");
            waitEvent.SetAttribute("Usage", "output");
            ReslinkPool.AppendChild(waitEvent);
            return JDFNode;
        }

        /// <summary>
        /// Adds a parameter resource with status available and an input link named name plus
        /// "Link", then returns the link. For example, ("MarginRealmParams","Link100") gives
        /// MarginRealmParams ID=Link100 and MarginRealmParamsLink rRef=Link100.
        /// </summary>
        public XmlElement CreateParamNode(string name, string id)
        {
            XmlElement node;
            node = _root.OwnerDocument.CreateElement(name);
            node.SetAttribute("ID", id);
            node.SetAttribute("Class", "Parameter");
            node.SetAttribute("Status", "available");
            ResourcePool.AppendChild(node);

            node = _root.OwnerDocument.CreateElement(name + "Link");
            node.SetAttribute("rRef", id);
            node.SetAttribute("Usage", "input");
            node = (XmlElement)ReslinkPool.AppendChild(node);
            return node;
        }

        /// <summary>
        /// Searches the whole document (the XPath starts with //) for the first element whose ID
        /// equals the link's rRef. It returns null when there is no match or when the link itself
        /// is null.
        /// </summary>
        protected XmlElement Translate(XmlElement RefNode)
        {
            if (RefNode == null)
                return null;
          
            string rRef = RefNode.GetAttribute("rRef");
            return (XmlElement)RefNode.SelectSingleNode(String.Format("//*[@ID=\"{0}\"]", rRef));
        }

        /// <summary>
        /// The parameters come as Usage then ProcessUsage, while the query tests ProcessUsage
        /// first.
        /// </summary>
        protected XmlElement Runlist(string Usage, string ProcessUsage)
        {
            string query = string.Format("RunListLink[@ProcessUsage=\"{0}\" and @Usage=\"{1}\"]", ProcessUsage, Usage);
            return Translate((XmlElement)ReslinkPool.SelectSingleNode(query));
        }

        public XmlElement Root
        {
            get { return _root; }
        }


        /// <summary>
        /// root is the element that holds ResourcePool and receives the JDF child.
        /// </summary>
        public JdfXML(XmlElement root)
        {
            _root = root;
        }
    }
}
