/*
 * Writes page files and PDF file resources into the input part of a JDF document for job output.
 * PDFAccessor.Handler returns a writer that accepts both page files and PDF files. FilePDFAccessor
 * registers a PDF-only writer under key 4 once the server's handler registry can be found. Both
 * writers wrap the element in JdfXML and append each resource under its InputDoc. Neither writer
 * can read resources back from a document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Beldevo.Brabetra.Stock;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    /// <summary>
    /// 矢量页面的输出接口，提供默认的输出实现。
    /// </summary>
    public class PDFAccessor
    {
        /// <summary>输出接口的模板类型。</summary>
        private class JDFHandler : ResourceAccessor
        {
            public override void WriteJDF(XmlElement doc, IEnumerable<IResource> res)
            {
                JdfXML jdf = new JdfXML(doc);
                XmlElement input = jdf.InputDoc;
                foreach (IResource r in res)
                {
                    // Dispatches on ResType: type 2 is cast to PageFile and type 4 to PDFFile.
                    // Resources are written in enumeration order, so when an unsupported type
                    // throws, the resources before it are already in the input element.
                    switch (r.ResType)
                    {
                        case 2:
                            JDFAccessorExtension.WriteJDF((PageFile)r, input); break;
                        case 4:
                            JDFAccessorExtension.WriteJDF((PDFFile)r, input); break;
                        default:
                            throw new ArgumentException("invalid resource type", "res");
                    }
                }
            }
            public override IEnumerable<IResource> ReadJDF(DBContext db, XmlElement doc)
            {
                throw new NotSupportedException();
            }
        }

        // 返回实例化的 jdf 接口
        public static IResourceJDFHandler Handler() { return new JDFHandler(); }
    }


    [ElecrocExtension]
    class FilePDFAccessor
    {
        /// 注册到系统接口初始化过程中。
        static void InitJDFHandler(Object src, ServerInitEventArgs args)
        {
            IKeyedPackager<int, IResourceJDFHandler> handlers = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            // When the registry is not yet available, the method subscribes itself to args.Reinit
            // and exits, so it runs again if that event is raised.
            if (handlers == null)
            {
                args.Reinit += InitJDFHandler;
                return;
            }

            // Key 4 is the same ResType that the general handler treats as a PDFFile. The
            // JDFHandler created here is the PDF-only class nested in FilePDFAccessor.
            handlers.Register(4, new JDFHandler());
        }

        static void ExtMain(IKeyedFactory<Type, Object> hub)
        {
            //注册事件侦听器
            hub.Connect<ServerInitEventArgs>(InitJDFHandler);  
        }

        /// <summary>PDF 文件资源类型的 jdf 实例。</summary>
        private class JDFHandler : ResourceAccessor
        {
            /// 将附上的资源（资源类型是 PDF 文件）加到 doc.input。
            /// <param name="doc">输出的 jdf 文档。</param>
            /// <param name="res">输出到 job 文档的附加文件。</param>
            public override void WriteJDF(XmlElement doc, IEnumerable<IResource> res)
            {
                JdfXML jdf = new JdfXML(doc);
                XmlElement input = jdf.InputDoc;
                // The foreach casts every resource to PDFFile, so any other resource type stops
                // the loop with an InvalidCastException.
                foreach (PDFFile pdf in res)
                    JDFAccessorExtension.WriteJDF(pdf, input);
            }
            /// <exception cref="NotSupportedException">总是抛出该异常。</exception>
            public override IEnumerable<IResource> ReadJDF(DBContext db, XmlElement doc)
            {
                throw new NotSupportedException();
            }
        }


    }
}
