/*
 * Splits an operation's JDF sheet into one document item per face, and first announces how
 * consecutive faces group into runs. Once the host raises Starting, the plugin registers the
 * divider as the IDivideOper<IDocItem> feature. Divide parses the faces and fills one
 * FacePrintInfo per face. It fires those records on the work item's step dictionary, then returns
 * the faces mapped through ProductItemAct.Activate.
 */
namespace Beldevo.Brabetra.JTP.Print.JDF {
    using Beldevo.Brabetra.JTP.Screen;
    using Beldevo.Workflow.Document;
    using Beldevo.Workflow.Process;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class PIDivideOperSimple : IPlugin, IPluginInit {
        public void Initiate(IProcessHost host) {
            host.Starting += (o, a) =>
                PluginHelper.Filters(host)
                .Feature<IDivideOper<IDocItem>>(new Layout2FaceList());
        }

        public void Shutdown(IProcessHost host) {
        }

        public void Install(IPlugSite site) {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site) {
        }

        private class Layout2FaceList : IDivideOper<IDocItem> {
            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper) {
                var parser = new Beldevo.Brabetra.JTP.Screen.JDF.ParseSheet(oper.Jdf, oper.JDFile);
                var faces = parser.FaceList().ToArray();
                var prints = new Brabetra.JTP.Print.Print.FacePrintInfo[faces.Count()];
                string lastFaceName = string.Empty;
                for (int i = 0; i < faces.Count(); i++) {
                    prints[i].IsFirst = true;
                    prints[i].IsLast = true;
                    prints[i].IsSep = faces[i].IsSep();
                    prints[i].CopyNum = 1;
                    prints[i].DivPageNum = 1;
                    prints[i].DivSpotNum = 1;
                    string strName = faces[i].FaceName;
                    int lenlast = lastFaceName.Length - 6;
                    int len = strName.Length - 6;
                    // A face joins the previous run only when both names have the same length of
                    // at least six and agree on all but their last six characters. For example,
                    // 'Cover-000001' followed by 'Cover-000002' clears IsFirst on the second face
                    // and IsLast on the first.
                    if (i != 0 && lenlast == len && len >= 0 && string.Compare(lastFaceName.Substring(0, lenlast), strName.Substring(0, len)) == 0) {
                        prints[i].IsFirst = false;
                        prints[i - 1].IsLast = false;
                    }
                    lastFaceName = strName;
                }
                item.StepDict().Fire(item, new Brabetra.JTP.Print.Print.PrintFaceEvtArgs(prints));
                // Select is lazy, so Activate runs for a face only as the caller enumerates the
                // result, after the event above has already fired.
                return faces.Select(face => ProductItemAct.Activate(face));
            }
        }
    }
}
