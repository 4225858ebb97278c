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
            host.Starting += delegate(object o, EventArgs a)
            {
                IFeatures obj1 = Beldevo.Workflow.Process.PluginHelper.Filters(host);
                PIDivideVerifyJDF.Layout2FaceList obj2 = new PIDivideVerifyJDF.Layout2FaceList(host);
                Beldevo.Workflow.Process.PluginHelper.Feature<IDivideOper<IDocItem>>(obj1, (IDivideOper<IDocItem>)obj2);
            };
        }

        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            IProcessHost obj1 = (IProcessHost)site;
            DivideOperDoVerify<IDocItem> obj2 = new DivideOperDoVerify<IDocItem>(0);
            obj1.Install((IPluginInit)obj2);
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

            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                uint operID = oper.OperID;
                ParseVerifySheet obj1 = new ParseVerifySheet(oper);
                Dictionary<string, InfoStore> dictionary1 = Beldevo.Brabetra.JTP.Extension.StepDict(item).Find<Dictionary<string, InfoStore>>();
                Dictionary<string, bool> dictionary2 = Beldevo.Brabetra.JTP.Extension.StepDict(item).Find<Dictionary<string, bool>>();
                IResCluster cluster1 = Beldevo.Workflow.Process.PluginHelper.Find<IResCluster>(this.Host);
                bool flag = cluster1.Items.Count != 0;
                IEnumerable<IDocItem> source = obj1.FaceList().Select<SheetFace, IDocItem>(delegate(SheetFace face, int inx)
                    {
                        face.FaceName = string.Format("{0}_{1}", operID, face.FaceName);
                        IEnumerable<string> enumerable = from p in face.Pages where p.IsDoc select p.PathName;
                        face.SpotList = new SpotItem[0];
                        InfoFromPDF info1 = new InfoFromPDF();
                        foreach (string str in enumerable)
                        {
                            if (!dictionary1.ContainsKey(str))
                            {
                                InfoStore store1;
                                try
                                {
                                    store1 = info1.GenInfo(str);
                                }
                                catch
                                {
                                    continue;
                                }
                                if (store1 != null)
                                {
                                    dictionary1.Add(str, store1);
                                    if (flag)
                                    {
                                        dictionary2.Add(str, true);
                                        oper.Report("DotVerify", string.Format(Resource.Verify_Tip, str), 1);
                                    }
                                    else
                                    {
                                        dictionary2.Add(str, false);
                                        oper.Report("DotVerify", string.Format(Resource.VerifyCode_NOPEPRIP, str), 2);
                                    }
                                }
                            }
                        }
                        bool flag2 = true;
                        foreach (SheetPage page in face.Pages)
                        {
                            if (dictionary1.ContainsKey(page.PathName))
                            {
                                if (dictionary1[page.PathName].GetPageInfo(page.PageNo + 1) == null)
                                {
                                    flag2 = false;
                                }
                            }
                            else
                            {
                                flag2 = false;
                            }
                        }
                        if (flag2)
                        {
                            return ProductItemAct.Activate(face);
                        }
                        return null;
                    })
                    .Where(o => o != null);
                List<IDocItem> list1 = source.ToList<IDocItem>();
                if ((list1.Count == 0) || !flag)
                {
                    list1.Clear();
                    item.Complete(ItemStatus.CompletedWithError);
                }
                return list1;
            }
        }
    }
}
