/*
 * Plugin that, when the host starts, registers a divider splitting an operation's verify sheet
 * into sheet faces ready for hash checking. Each face gets a name prefixed with the operation ID
 * and its spot colours. The InfoStore for each of its PDFs is loaded into the step dictionary,
 * keyed by PDF path. A face is kept only when every one of its pages has an InfoStore entry. If no
 * face qualifies, the item is faulted.
 */
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Document;
using Beldevo.Brabetra;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [System.Serializable]
    public class PIDivideVerifyJDF : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            // The divider feature is registered on the Starting event rather than in Initiate
            // itself.
            host.Starting += (o, a) =>
            {
                PluginHelper.Feature<IDivideOper<IDocItem>>(PluginHelper.Filters(host), new Layout2FaceList());
            };
        }


        public void Shutdown(IProcessHost host)
        {
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
            // Installs a DivideOperDoVerify for document items, constructed with 0.
            site.Install(new DivideOperDoVerify<IDocItem>(0));
        }

        public void Uninstall(IPlugSite site)
        {
        }

        class Layout2FaceList : IDivideOper<IDocItem>
        {

            public IEnumerable<IDocItem> Divide(IWorkItem item, OperItem oper)
            {
                uint operID = oper.OperID;
                var pdfVerify = new ParseVerifySheet(oper);
                var allinfo = item.StepDict().Find<Dictionary<string, InfoStore>>();

                // Select runs lazily. Renaming faces and filling allinfo happen only when ToList
                // enumerates it below.
                var docs = pdfVerify.FaceList().Select((face, inx) =>
                {
                    // Operation 7 and face "F1" give the name "7_F1".
                    face.FaceName = string.Format("{0}_{1}", operID, face.FaceName);

                    var pathes = from p in face.Pages where p.IsDoc select p.PathName;

                    // The spot list is requested for all document pages of the face together, with
                    // their paths joined by "|".
                    var spotlist = oper.JobRes.get_spotList(string.Join("|", pathes.ToArray()));

                    face.SpotList = spotlist.GetSpots();

                    InfoStore info = null;
                    var infofrompdf = new InfoFromPDF();
                    foreach (var path in pathes)
                    {
                        // A PDF already in the dictionary is not parsed again. A PDF that fails to
                        // parse, or that yields no info, is reported and skipped, which leaves it
                        // out of the dictionary.
                        if (!allinfo.ContainsKey(path))
                        {
                            try
                            {
                                info = infofrompdf.GenInfo(path);
                            }
                            catch
                            {
                                oper.Report("DotVerify", string.Format(Resource.PDF_NotSupported, path), 2);
                                continue;
                            }
                            if (info == null)
                            {
                                oper.Report("DotVerify", string.Format(Resource.VerifyCode_NoExist, path), 2);
                                continue;
                            }
                            allinfo.Add(path, info);
                        }
                    }

                    var bOK = true;
                    // Every page is checked, using its one-based number. A PDF missing from the
                    // dictionary rejects the face without a further report, since its failure was
                    // reported above.
                    foreach (var page in face.Pages)
                    {
                        if (allinfo.ContainsKey(page.PathName))
                        {
                            var pageinfo = allinfo[page.PathName].GetPageInfo(page.PageNo + 1);
                            if (pageinfo == null)
                            {
                                bOK = false;
                                oper.Report("DotVerify", string.Format(Resource.VerifyCode_PageNoExist, page.PathName, page.PageNo + 1), 3);
                            }
                        }
                        else
                        {
                            bOK = false; 
                        }
                    }

                    if (bOK)
                    {
                        return ProductItemAct.Activate(face);
                    }
                    return null;
                });

                // Faces that failed the check came back as null and are dropped here.
                var facelist = docs.Where(o => o != null).ToList();

                //无合格拼大版
                if (facelist.Count == 0)
                {
                    // With no usable face, the item is completed as Faulted and null is returned
                    // rather than an empty list.
                    item.Complete(ItemStatus.Faulted);
                    return null;
                }

                return facelist;
            }
        }
    }


}
