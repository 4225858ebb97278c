/*
 * Changes how nodes of type 166 read their JDF output: when the operation succeeded and
 * OutputParams has FZ_DeleteDotFile set to true, the dot files listed in the in_Dot RunList are
 * deleted from disk, matching database resources are removed, and no output is returned. In every
 * other case reading passes on to the wrapped service. ExtMain wraps the resolver packager so that
 * a lookup for 166 builds the normal resolver first and then hands it to Config. Config puts a
 * DeleteTiff decorator in front of that resolver's INodeProcessJDF.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Beldevo.Collections;
using Beldevo.Brabetra.Client;
using Beldevo.Brabetra.DB;
using Beldevo.Brabetra.Jdf;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Brabetra.Stock;
using Beldevo.Brabetra.Stock.AtomicRes;
using Beldevo.Brabetra.Stock.ResRef;

namespace Beldevo.Brabetra.Process.Behavior
{
    [ElecrocExtension]
    class DeviceOutputConfig
    {
        /// <summary>
        /// Decorator around the INodeProcessJDF built by the resolver, which it reaches through
        /// Next; Config sets Next when it creates the decorator.
        /// </summary>
        class DeleteTiff : NodeServiceWrap<INodeProcessJDF>, INodeProcessJDF
        {
            private bool IsDeleteTiff(OperResult op)
            {
                // A nonzero result is a failed operation, so nothing is deleted and ReadOutput
                // passes the call to Next.
                if (op.Result != 0) return false;
                XmlElement outDesc = (XmlElement)op.JDF.SelectSingleNode(".//OutputParams");
                string deleteDotFile = outDesc.GetAttribute("FZ_DeleteDotFile");
                // The comparison ignores case, so "TRUE" or "True" also turns deletion on; any
                // other value, or a missing attribute, leaves it off.
                return String.Compare(deleteDotFile, "true", true) == 0;
            }

            // 将文件名中的非法字符替换为相应字符(*?\/:"|<>=)
            public string ValidFileName(string strName)
            {
                // Each listed character becomes an underscore, so a separation name such as
                // "C:M/Y" becomes "C_M_Y".
                string newName = strName.Replace('*', '_');
                newName = newName.Replace('?', '_');
                newName = newName.Replace('\\', '_');
                newName = newName.Replace('/', '_');
                newName = newName.Replace(':', '_');
                newName = newName.Replace('\"', '_');
                newName = newName.Replace('|', '_');
                newName = newName.Replace('<', '_');
                newName = newName.Replace('>', '_');
                newName = newName.Replace('=', '_');

                return newName;
            }

            private string[] Parse(OperResult op)
            {
                // Only LayoutElements inside the RunList whose ID is in_Dot are collected, and
                // names gets one slot for each of them.
                XmlNode runList = op.JDF.SelectSingleNode(".//RunList[@ID='in_Dot']");
                XmlNodeList inLayouts = runList.SelectNodes(".//LayoutElement");
                string[] names = new string[inLayouts.Count];
                int i = 0;

                foreach (XmlElement item in inLayouts)
                {
                    XmlElement f = (XmlElement)item.SelectSingleNode("FileSpec");
                    string fileName = f.GetAttribute("FileName");
                    string separationName = ValidFileName(f.GetAttribute("SeparationName"));
                    // The file path and the cleaned separation name are joined by a newline, e.g.
                    // "a.tif" and "Cyan" give "a.tif\nCyan"; DeleteTiffProc later takes the text
                    // before the first newline as the path and uses the whole string as the
                    // resource name.
                    names[i++] = fileName + '\n' + separationName;
                }

                return names;
            }

            private void DeleteTiffProc(string[] names)
            {
                // The atomic delete service is found once, before the loop, and is then called for
                // each matching resource ID.
                var d_Del = ServiceHubExtension.Find<Beldevo.Brabetra.Stock.AtomicRes.Delete>(ExtPoint.Services.Atomic<AtomicDB>());
                using (var db = DBContext.Default())
                {
                    foreach (string name in names)
                    {
                        // Everything before the first newline is the FileName written by Parse;
                        // the file is deleted only if it exists.
                        string filePath = name.Remove(name.IndexOf('\n'));
                        if (File.Exists(filePath)) File.Delete(filePath);

                        // The database resource is looked up by the combined name and is deleted
                        // by ID only when that lookup finds it.
                        IResource res = db.TryLoadByName(name);
                        if (res != null) d_Del(res.ID);
                    }
                }
            }

            public IEnumerable<IResource> ReadOutput(DBContext db, OperResult op)
            {
                // When deletion runs, an empty array is returned so that no output resources are
                // read for this operation.
                if (IsDeleteTiff(op))
                {
                    DeleteTiffProc(Parse(op));
                    return new IResource[0];
                }
                else return Next.ReadOutput(db, op);
            }
        }

        private static INodeResolver Config(INodeResolver ret)
        {
            // Whatever INodeProcessJDF the resolver would produce, obtained through next(o),
            // becomes the Next of a new DeleteTiff.
            ret.Services.Wrap<INodeProcessJDF>(0, delegate(IKeyedFactory<Type, object> o, Func<IKeyedFactory<Type, object>, object> next)
            {
                return new DeleteTiff()
                {
                    Next = (INodeProcessJDF)next(o),
                };
            });

            return ret;
        }

        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Wrap<IKeyedPackager<int, INodeResolver>>(
                0,
                delegate(IKeyedFactory<Type, object> o, Func<IKeyedFactory<Type, object>, object> next)
                {
                    return new KeyedDelegate<int, INodeResolver>()
                    {
                        Next = (IKeyedPackager<int, INodeResolver>)next(o),
                        FindCall = delegate(IKeyedPackager<int, INodeResolver> hub2, int typeID)
                        {
                            // A null lookup result is returned unchanged, and every type ID except
                            // 166 gets the original factory.
                            var call = hub2.Find(typeID);
                            if (call == null) return call;
                            if (typeID != 166) return call;

                            // The replacement factory builds the original resolver from hub3 and
                            // then passes it through Config to add the DeleteTiff decorator.
                            return delegate(IKeyedFactory<int, INodeResolver> hub3)
                            {
                                return Config(call(hub3));
                            };
                        }
                    };
                }
            );
        }
    }
}
