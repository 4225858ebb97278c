/*
 * Registers a JDF resource handler under key 1 during server initialisation. The handler writes
 * the path of each source file into the input document node of a JDF, and reading back is not
 * supported. If the handler packager is not available yet, InitJDFHandler adds itself to the
 * event's Reinit so registration is tried again.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    [ElecrocExtension]
    class FilePDLAccessor
    {
        static void InitJDFHandler(object src, ServerInitEventArgs args)
        {
            var p = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            if (p == null)
            {
                args.Reinit += InitJDFHandler;
                return;
            }

            p.Register(1, new JDFHandler());
        }

        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Connect<ServerInitEventArgs>(InitJDFHandler);
        }

        class JDFHandler : ResourceAccessor
        {
            #region 写入JDF文件

            /// <summary>
            /// 把结果输出到指定的JDF文件里去。
            /// </summary>
            public override void WriteJDF(XmlElement doc, IEnumerable<IResource> res)
            {
                var xml = new JdfXML(doc);
                var node = xml.InputDoc;
                // The foreach casts every resource to SrcFile, so any other resource type throws
                // InvalidCastException. One element is created per file, in input order.
                foreach (SrcFile src in res)
                {
                    CreateElement(node, src.PathName);
                }
            }
            #endregion

            #region 读取JDF文件
            /// <summary>
            /// 从JDF文件里读取文件信息。
            /// </summary>
            public override IEnumerable<IResource> ReadJDF(DBContext db, XmlElement doc)
            {
                throw new NotSupportedException();
            }
            #endregion
        }
    }
}
