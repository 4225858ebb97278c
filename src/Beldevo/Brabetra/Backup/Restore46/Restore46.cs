/*
 * Restores from a skeleton XML file. It builds a context hub, prepared by the IRestore46Handler
 * service, reads the file's Node elements and turns them into NodeBK records through the
 * IConvert46 converter found in that hub. It wraps them in a restore action and passes the action
 * list to BackupManager. RemoveNode separately edits a loaded document: it drops a node, the
 * ResRef elements naming resources listed under its ResOut, and the Parent links of its child
 * nodes.
 */
namespace Beldevo.Brabetra.Backup.Restore46
{
    using Beldevo.Collections;
    using Beldevo.Brabetra;
    using Beldevo.Brabetra.Backup;
    using Beldevo.Brabetra.DB;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;

    [ElecrocExtension]
    public class RestoreXML
    {
        static void ExtMain(IKeyedFactory<Type, object> hub)
        { 
        }

        /// <summary>
        /// The conversion finishes fully before BackupManager.Restore runs. The file is deleted
        /// only after Restore returns.
        /// </summary>
        public static void Restore(string skeletonFile, IKeyedFactory<Type, object> ctx)
        {
            List<IRestoreAction> acts = Convert(skeletonFile);

            BackupManager.Restore(ctx, acts);

            // The name check ignores case through ToLower, so "Skeleton.XML" is deleted as well.
            if (skeletonFile.ToLower().EndsWith("skeleton.xml") && File.Exists(skeletonFile))
            {
                File.Delete(skeletonFile);
            }
        }

        public static List<IRestoreAction> Convert(string skeletonFile)
        {
            List<IRestoreAction> acts = new List<IRestoreAction>();

            // The hub is the shared context for this conversion. The handler initialises it, and
            // the converter is then looked up from it.
            KeyedPackager<Type, object> hub = new KeyedPackager<Type, object>();

            IRestore46Handler h = ExtPoint.Services.Find<IRestore46Handler>();
            h.Init(hub);

            // The same list is registered twice, once as its concrete type and once cast to IList,
            // so lookups by either type reach this one list.
            hub.Register(acts);
            hub.Register((IList<IRestoreAction>)acts);

            // DTDs are ignored and no resolver is set, so the reader does not fetch external
            // entities.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XDocument doc;
            using (FileStream stream = File.OpenRead(skeletonFile))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                doc = XDocument.Load(reader);
            }

            List<XElement> list = doc.Element("Skeleton").Elements("Node").ToList();
            IConvert46<NodeBK> a = hub.Find<IConvert46<NodeBK>>();
            IEnumerable<NodeBK> nodes = a.Convert(list);
            // ToList forces the deferred conversion here. Any actions added to the shared list
            // while converting therefore come before this node action.
            acts.Add(new RestoreNodeAction() { List = nodes.ToList() });

            return acts;
        }

        private static void RemoveResRef(XDocument doc, HashSet<string> idSet)
        {
            // ToList collects the matches before any removal, so the Descendants sequence is not
            // changed while it is being walked. Matching uses idSet's case-insensitive comparer.
            var list = (from o in doc.Descendants("ResRef")
                        where idSet.Contains((string)o.Attribute("ResID"))
                        select o).ToList();
            list.ForEach(o => o.Remove());
        }

        private static void RemoveNodeChain(XElement node)
        {
            // Every sibling Node needs a Parent attribute, because the int cast throws when it is
            // missing. Siblings whose Parent equals this NodeID get -1.
            int nodeID = (int)node.Attribute("NodeID");
            foreach (XElement ele in node.Parent.Elements("Node"))
            {
                int id = (int)ele.Attribute("Parent");
                if (id == nodeID)
                    ele.SetAttributeValue("Parent", -1);
            }
        }

        public static void RemoveNode(XElement node)
        {
            // A node with no document is left as it is.
            if (node.Document == null)
                return;

            IEnumerable<string> refids = from o in node.Element("ResOut").Descendants("Resource")
                                          select (string)o.Attribute("ResID");
            HashSet<string> idSet = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (string s in refids)
                idSet.Add(s);

            // Both helpers read node.Document and node.Parent, so they must run before
            // node.Remove() detaches the node.
            RemoveResRef(node.Document, idSet);
            RemoveNodeChain(node);
            node.Remove();
        }
    }
}
