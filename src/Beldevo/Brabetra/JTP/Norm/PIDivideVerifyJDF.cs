/*
 * Plugin that installs a verify divider and, when the host starts, registers Layout2FaceList as
 * the divide feature. Layout2FaceList turns a sheet description into one document item per face.
 * Along the way it generates and caches verify info for each PDF the faces use, in dictionaries
 * shared through the step. Faces are dropped unless every page has info, and the whole work item
 * is failed when nothing is left or no verifier is present.
 */
namespace Beldevo.Brabetra.JTP.Norm
{
    using Beldevo.Brabetra.JTP;
    using Beldevo.Brabetra.JTP.DotVerify;
    using Beldevo.Brabetra.JTP.Screen;
    using Beldevo.Workflow;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using Beldevo.Workflow.Resource;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Resource = Beldevo.Brabetra.JTP.Resource;

    [Serializable]
    public class PIDivideVerifyJDF : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            // Registration waits for Starting and reads the host's filters at that point.
            host.Starting += delegate(object o, EventArgs a)
            {
                IFeatures filters = Beldevo.Workflow.Process.PluginHelper.Filters(host);
                PIDivideVerifyJDF.Layout2FaceList faceList = new PIDivideVerifyJDF.Layout2FaceList(host);
                Beldevo.Workflow.Process.PluginHelper.Feature<IDivideOper<IDocItem>>(filters, faceList);
            };
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            IProcessHost processHost = site;
            DivideOperDoVerify<IDocItem> verifyDivide = new DivideOperDoVerify<IDocItem>(0);
            processHost.Install(verifyDivide);
        }

        public void Uninstall(IPlugSite site)
        {
        }

        private class Layout2FaceList : IDivideOper<IDocItem>
        {
            private IProcessHost Host;

            public Layout2FaceList(IProcessHost host)
            {
                this.Host = host;
            }

            /// <summary>
            /// Face names are prefixed with the operation ID, e.g. face A under operation 7 becomes
            /// 7_A.
            /// </summary>
            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                uint operID = oper.OperID;
                ParseVerifySheet sheetParser = new ParseVerifySheet(oper);
                Dictionary<string, InfoStore> infoByFile = Beldevo.Brabetra.JTP.Extension.StepDict(item).Find<Dictionary<string, InfoStore>>();
                Dictionary<string, bool> verifyByFile = Beldevo.Brabetra.JTP.Extension.StepDict(item).Find<Dictionary<string, bool>>();
                IResCluster cluster = Beldevo.Workflow.Process.PluginHelper.Find<IResCluster>(this.Host);
                // A verifier counts as present when the resource cluster holds at least one item;
                // this decides the flag recorded for each new PDF and whether any face is
                // returned.
                bool hasVerifier = cluster.Items.Count != 0;
                IEnumerable<IDocItem> source = sheetParser.FaceList().Select<SheetFace, IDocItem>(delegate(SheetFace face, int inx)
                    {
                        face.FaceName = string.Format("{0}_{1}", operID, face.FaceName);
                        IEnumerable<string> enumerable = from p in face.Pages where p.IsDoc select p.PathName;
                        face.SpotList = new SpotItem[0];
                        InfoFromPDF pdfInfo = new InfoFromPDF();
                        foreach (string str in enumerable)
                        {
                            // Each PDF path is processed once per step. A path whose info
                            // generation throws or returns null is left uncached, so faces using
                            // it are dropped below and a later face tries it again.
                            if (!infoByFile.ContainsKey(str))
                            {
                                InfoStore store;
                                try
                                {
                                    store = pdfInfo.GenInfo(str);
                                }
                                catch
                                {
                                    continue;
                                }
                                if (store != null)
                                {
                                    infoByFile.Add(str, store);
                                    if (hasVerifier)
                                    {
                                        verifyByFile.Add(str, true);
                                        oper.Report("DotVerify", string.Format(Resource.Verify_Tip, str), 1);
                                    }
                                    else
                                    {
                                        verifyByFile.Add(str, false);
                                        oper.Report("DotVerify", string.Format(Resource.VerifyCode_NOPEPRIP, str), 2);
                                    }
                                }
                            }
                        }
                        // A face is kept only when every page's PDF has info with an entry for the
                        // 1-based page number; a face with no pages passes.
                        bool allPagesKnown = true;
                        foreach (SheetPage page in face.Pages)
                        {
                            if (infoByFile.ContainsKey(page.PathName))
                            {
                                if (infoByFile[page.PathName].GetPageInfo(page.PageNo + 1) == null)
                                {
                                    allPagesKnown = false;
                                }
                            }
                            else
                            {
                                allPagesKnown = false;
                            }
                        }
                        if (allPagesKnown)
                        {
                            return ProductItemAct.Activate(face);
                        }
                        return null;
                    })
                    .Where(o => o != null);
                // The Select is lazy, so info generation and reports happen here, when the list is
                // built.
                List<IDocItem> items = source.ToList<IDocItem>();
                // With no face left or no verifier, an empty list is returned and the work item is
                // completed with an error.
                if ((items.Count == 0) || !hasVerifier)
                {
                    items.Clear();
                    item.Complete(ItemStatus.CompletedWithError);
                }
                return items;
            }
        }
    }
}
