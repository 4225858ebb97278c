/*
 * Registers a JDF resource handler under key 12 at server start-up. For writing, it hands dot-file
 * pages to the handler under key 13, passing each page's Pane entries instead of the pages
 * themselves. Reading from JDF is not supported. ExtMain attaches InitJDFHandler to the server
 * init event. If the keyed packager of handlers cannot be found yet, InitJDFHandler re-subscribes
 * itself to Reinit and registers later.
 */
using Beldevo.Collections;
using Beldevo.Brabetra;
using Beldevo.Brabetra.Stock;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Beldevo.Brabetra.Jdf.Accessor
{
    [ElecrocExtension]
    class DotFilePageAccessor
    {
        static void InitJDFHandler(object src, ServerInitEventArgs args)
        {
            var p = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
            // Returning after adding to Reinit defers registration until the packager exists.
            if (p == null)
            {
                args.Reinit += InitJDFHandler;
                return;
            }

            p.Register(12, new JDFHandler());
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
                //转曲也是输出dot文件，用DotFileAccessor的方式写入JDF
                var p = ExtPoint.Services.Find<IKeyedPackager<int, IResourceJDFHandler>>();
                // The key 13 handler is looked up on every write. A page with three Pane entries
                // contributes three resources to it. Every item in res is cast to DotFilePage.
                var h = p.Make(13);
                //生成JDF时，除OutPut外的css文件要从Pane中取。
                h.WriteJDF(doc, res.Cast<DotFilePage>().SelectMany(o => o.Pane).Cast<IResource>());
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
