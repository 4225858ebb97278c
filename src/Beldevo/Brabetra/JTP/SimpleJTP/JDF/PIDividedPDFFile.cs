using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP.JDF
{
    /// <summary>
    /// 按工艺 JDF 的输入(in_Page)把工艺拆为 PDF 文件, 一个文件一个工作项; 其产物按次序交给工艺
    /// </summary>
    [Serializable]
    public class PIDividedPDFFile : IPlugin, IPluginInit
    {
        [NonSerialized]
        EventHandler<PDFProductArgs> _productCall;

        class JDF2PDFFileList : IDivideOper<IDocItem>
        {
            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                var specs = oper.Jdf.SelectNodes(".//RunList[@ID='in_Page']//FileSpec").Cast<XmlElement>();
                return from e in specs
                       group (XmlElement)e.ParentNode by e.GetAttribute("FileName") into file
                       select (IDocItem)PDFFile.Create(file.Key, file.Where(o => o.HasAttribute("FZ_PageNo"))
                           .Select(o => o.JDFInt("FZ_PageNo")).ToArray());
            }
        }

        public void Initiate(IProcessHost host)
        {
            host.Starting += delegate(Object o, EventArgs a)
            {
                PluginHelper.Feature(PluginHelper.Filters(host), (IDivideOper<IDocItem>)new JDF2PDFFileList());
            };

            _productCall = delegate(object o, PDFProductArgs a)
            {
                if (a.Result == ItemStatus.Success)
                    host.Signal.Raise<Product121Args>(new Product121Args { Product = a.Product, Work = a.Work });
            };
            host.Signal.Connect<PDFProductArgs>(_productCall);
        }

        public void Shutdown(IProcessHost host)
        {
            host.Signal.Disconnect<PDFProductArgs>(_productCall);
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            site.Install(new DivideOper121<IDocItem>(0));
        }

        public void Uninstall(IPlugSite site)
        {
        }
    }
}
