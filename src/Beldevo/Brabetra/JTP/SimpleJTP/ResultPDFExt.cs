/*
 * Picks the result writer from the ticket type, which is loaded from the database by JTPID, and
 * installs it through WriteOrderedResult at ordinal -11, with WrapResInList at -10. Nine
 * conversion and splitting types get WritePDF. 预飞 gets WritePreflightPDF, and 输出报表 gets
 * FlowSurface, which passes item data on without writing files. Other types return without
 * installing anything, so tickets handled by MergedResultExt are not given a second writer here.
 */
using System;
using System.ComponentModel.Design;
using Beldevo.Collections;
using Beldevo.Brabetra.Process;
using Beldevo.Brabetra.JTP;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    [BrabetraExtension]
    public class ResultPDFExt
    {
        /// <summary>
        /// 提供扩展入口，将扩展添加到进程的滤镜链中。
        /// </summary>
        /// <param name="hub"></param>
        static void ExtMain(IKeyedFactory<Type, object> hub)
        {
            hub.Connect<SimpleJTPInitArgs>((o, a) =>
            {
                var jtp = a.JTP.Slave;
                // The context is disposed before the filters are installed, so it is used only to
                // read the ticket type.
                using (var db = DBContext.Default()) 
                {
                    var JT = db.LoadJTP(a.JTPID);
                    switch (JT.JTPType)
                    {
                        case (byte)JTPType.PDF分离:
                        case (byte)JTPType.PDF合并:
                        case (byte)JTPType.PS转换为PDF:
                        case (byte)JTPType.页面拆分:
                        case (byte)JTPType.TIFF转换:
                        case (byte)JTPType.YC_分版转换:
                        case (byte)JTPType.YC_分版点阵化:
                        case (byte)JTPType.PDF规范化:
                        case (byte)JTPType.YC_分版合并:
                            WriteOrderedResult<WritePDF>.InstallFilter(jtp, -11);
                            break;
                        case (byte)JTPType.预飞:
                            WriteOrderedResult<WritePreflightPDF>.InstallFilter(jtp, -11);
                            break;
                        case (byte)JTPType.输出报表:
                            WriteOrderedResult<FlowSurface>.InstallFilter(jtp, -11);
                            break;
                        default:
                            // Leaving here skips WrapResInList as well, so it is installed only
                            // with one of these writers.
                            return;
                    }
                }
                // Runs only after a writer was installed at -11.
                jtp.InstallFilter(WrapResInList.Create(-10));
            });
        }
    }
}
