using System;
using Beldevo.Brabetra.Stock.Resolver;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Stock
{
    /// <summary>
    /// 定制标记(客户端加入的标记 PDF, 资源类型 161, 在 ServerRoot\Marks 下)是单页的页面文件:
    /// 以页面的解析器(PageFile, 删除时连同其预览图)包装
    /// </summary>
    [ElecrocExtension]
    public class CustomMarkResolver
    {
        private static void InitCall(object src, ServerInitEventArgs args)
        {
            var finder = ExtPoint.Services.Find<IResResolverFinder>();
            if (finder == null)
            {
                args.Reinit += InitCall;
                return;
            }
            finder.Register(RESPDFType.Other, new PageResolver());
        }

        private static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Connect<ServerInitEventArgs>(InitCall);
        }
    }
}
