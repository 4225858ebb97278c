/*
 * Plugin that makes JPEG previews and 20×20 thumbnails for PDFs produced from document-based work
 * items. On start it chains WrapPreviewAvatar into the host filters and connects the same
 * instance's OnPDFProduct to the host signal. Wrap swaps the incoming item for its avatar flow.
 * OnPDFProduct records the PDF each flow produces in a locked map keyed by work item. When the
 * flow completes, the PDF is taken back out of the map and committed to the preview service. When
 * that work finishes, a failure is reported and thumbnails are written beside each preview JPEG
 * that exists.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using System.IO;
using Beldevo.Brabetra.JTP.SimpleJTP.JDF;
using Beldevo.Collections;

namespace Beldevo.Brabetra.JTP.SimpleJTP
{
    /// <summary>Plugin to Generate Preview Avatar</summary>
    [Serializable]
    public class PIPreviewGen : IPlugin, IPluginInit
    {
        [Serializable]
        public class WrapPreviewAvatar : ChainedFilter<IWrapInputV>, IWrapInputV
        {
            #region private member

            /// <summary>
            /// Maps an avatar work item to the PDF it produced; Add and CheckOut both lock the map.
            /// Adding the same item twice makes Dictionary.Add throw ArgumentException.
            /// </summary>
            private Dictionary<IWorkItem, PDFFile> _map =
                new Dictionary<IWorkItem, PDFFile>();

            private void Add(IWorkItem avatar, PDFFile file)
            {
                lock (_map)
                    _map.Add(avatar, file);
            }

            /// <summary>
            /// Removes the entry it returns, so each PDF is handed out at most once; returns null
            /// when nothing was recorded for the item.
            /// </summary>
            private PDFFile CheckOut(IWorkItem avatar)
            {
                PDFFile file = null;

                lock (_map)
                {
                    if (_map.TryGetValue(avatar, out file))
                        _map.Remove(avatar);
                }

                return file;
            }

            #endregion

            #region IOperLink<PDFProductArgs> Members

            public void OnPDFProduct(object src, PDFProductArgs a)
            {
                // The product is recorded only when a.Result shares none of the bits of
                // ItemStatus.Completed; any overlap returns early.
                ItemStatus state = a.Result & ItemStatus.Completed;
                if (state != ItemStatus.Empty) return;

                OperItem oper = a.Work.StepDict().Find<OperItem>();
                System.Xml.XmlNode node = oper.Root.SelectSingleNode(".//PreviewParams");
                // Previews are skipped only when a PreviewParams element exists and its FZ_Thum
                // reads false; a missing element or attribute counts as true.
                if (node != null && ((System.Xml.XmlElement)node).JDFBool("FZ_Thum", true) == false)
                {
                    return;
                }
                Add(a.Work, (PDFFile)a.Product);
            }

            #endregion

            #region IWrapInputV Memebers
            public override int Ordinal
            {
                get { return 19; }
            }

            public bool Acceptable(Type inputType)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Hands the input to the next wrapper in the chain, or returns false when this wrapper
            /// is last.
            /// </summary>
            private bool CallNext(object input, IEnqueue call) 
            {
                if (Next != null)
                    return Next.Wrap(input, call);

                return false;
            }

            public bool Wrap(object input, IEnqueue call)
            {
                IWorkItem orgWork = input as IWorkItem;

                // Inputs that are not work items, and work items whose Origin is not a document,
                // pass through unchanged.
                if (orgWork == null)
                    return CallNext(input, call);

                IDocItem orgDoc = orgWork.Origin as IDocItem;

                if (orgDoc == null)
                    return CallNext(input, call);

                // The original item is started and its abort is chained to the avatar flow. From
                // here on the flow, not the original, travels down the chain.
                IWorkItem flow = orgWork.Avatar();
                orgWork.Start();
                orgWork.ChainAbort(flow);

                // OnStatusChanged
                flow.StatusChanged += (o, a) =>
                {
                    // waiting for end of flow
                    if (!o.IsCompleted()) return;
                    // Statuses before completion are ignored. Once the flow completes, the PDF
                    // recorded by OnPDFProduct is claimed. If there is none, the original item
                    // completes with the flow's status masked by Overwrite.
                    PDFFile file = CheckOut(o);
                    if (file == null)
                    {
                        orgWork.Complete(o.Status & ItemStatus.Overwrite);
                        return;
                    }

                    IResourceService resServ = ExtPoint.Services.Find<IResourceService>();
                    List<string> jpgList = new List<string>();

                    Func<string, int, string> func;
                    // Picks the preview naming. For example, "C:\out\job.pdf" page 3 becomes
                    // "C:\out\job_p0003_Pre.jpg" when the PDF has several pages, and
                    // "C:\out\job_Pre.jpg" otherwise. Each call also adds the path to jpgList for
                    // the thumbnail pass.
                    if (resServ.IsMultiPagePDF(file.PathName))
                    {
                        func = (pdfPath, pageNO) =>
                        {
                            string jpgPath = DstJPGMulti(pdfPath, pageNO);
                            jpgList.Add(jpgPath);
                            return jpgPath;
                        };
                    }
                    else
                    {
                        func = (pdfPath, pageNO) =>
                        {
                            string jpgPath = DstJPGSingle(pdfPath, pageNO);
                            jpgList.Add(jpgPath);
                            return jpgPath;
                        };
                    }

                    try
                    {
                        IPDFPreview pdfPreview = ExtPoint.Services.Find<IPDFPreview>();
                        // The preview service gets each output path from func; 144 is passed
                        // through as given.
                        IWorkItem thumbWork = pdfPreview.Commit(file.PathName, 144, func);
                        orgWork.ChainAbort(thumbWork);
                        // The original item's completion is chained to thumbWork. The callback
                        // reports a failure when thumbWork has the Aborted bit, then thumbnails
                        // only the JPEGs that exist on disk.
                        thumbWork.ChainComplete(orgWork, (thumbItem) =>
                        {
                            //Report message to oerItem
                            if ((thumbItem.Status & ItemStatus.Aborted) != ItemStatus.Empty)
                            {
                                OperItem oper = orgWork.StepDict().Find<OperItem>();
                                oper.Report("PDFPreview", string.Format(Resource.Preview_Fail, file.PathName), (int)MessageType.Error);
                            }

                            foreach (string jpgpath in jpgList)
                            {
                                if (File.Exists(jpgpath))
                                    CreateThumbPreview(jpgpath, 20, 20);
                            }

                        });
                    }
                    catch
                    {
                        // Only exceptions from the preview lookup, the commit and the chaining
                        // land here, and they abort the original item. resServ is used before the
                        // try block.
                        orgWork.Complete(ItemStatus.Aborted);
                    }
                };

                // The avatar flow, not the original item, is passed on to the next wrapper.
                return CallNext(flow, call);

            }

            #endregion

        }

        /// <summary>
        /// Kept so that Shutdown disconnects the same delegate instance that Initiate connected;
        /// marked NonSerialized so it is not saved with the plugin.
        /// </summary>
        [NonSerialized]
        private EventHandler<PDFProductArgs> _productCall;

        /// <summary>
        /// Drops the last four characters, which assumes a four-character extension such as ".pdf",
        /// and ignores pageNo: "a.pdf" becomes "a_Pre.jpg".
        /// </summary>
        private static string DstJPGSingle(string path, int pageNo)
        {
            path = path.Substring(0, path.Length - 4);

            return path + "_Pre.jpg";
        }

        private static string DstJPGMulti(string path, int pageNo)
        {
            path = path.Substring(0, path.Length - 4);

            // The page number is zero-padded to four digits, so page 12 gives "_p0012_Pre.jpg".
            path += string.Format("_p{0:D4}_Pre.jpg", pageNo);

            return path;
        }

        //original path + Tmb.jpg
        private static void CreateThumbPreview(string tmbPath, int nThumWidth, int nThumHeigh)
        {
            // Only non-empty paths that contain ".jpg" anywhere are thumbnailed.
            if (tmbPath.Length > 0 && tmbPath.LastIndexOf(".jpg") >= 0)
            {

                using (System.Drawing.Image imgTo = System.Drawing.Image.FromFile(tmbPath.Replace('\\', '/')))
                {
                    using (Bitmap bitmap = new Bitmap(nThumWidth, nThumHeigh))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            System.Drawing.Color bkColor = System.Drawing.Color.FromName("White");
                            g.Clear(bkColor);
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            // Stretches the whole image into the target size on a white
                            // background, without keeping the aspect ratio.
                            g.DrawImage(imgTo, new Rectangle(0, 0, nThumWidth, nThumHeigh), new Rectangle(0, 0, imgTo.Width, imgTo.Height), GraphicsUnit.Pixel);

                            string tmbPreFilePath = tmbPath;
                            // The name is cut at the last underscore and "_Tmb.jpg" is added, so
                            // "job_p0003_Pre.jpg" becomes "job_p0003_Tmb.jpg" and "job_Pre.jpg"
                            // becomes "job_Tmb.jpg".
                            int index = tmbPreFilePath.LastIndexOf("_");
                            tmbPreFilePath = tmbPreFilePath.Remove(index);
                            tmbPreFilePath += "_Tmb.jpg";

                            bitmap.Save(tmbPreFilePath.Replace('\\', '/'), System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                    }
                }
            }
        }

        public void Initiate(IProcessHost host)
        {
            // One instance serves both the filter chain and the product signal, so products
            // recorded by the signal are found again by the flows that the same instance wrapped.
            WrapPreviewAvatar wrap = new WrapPreviewAvatar();

            host.Starting += (o, a) =>
                FilterChain.Chain(host.Filters(),
                    (IWrapInputV)wrap);

            // OnPDFGenerated v.s. WrapPreviewAvatar.OnStatusChanged
            _productCall = wrap.OnPDFProduct;
            host.Signal.Connect(_productCall);
        }

        public void Shutdown(IProcessHost host)
        {
            // Disconnects the handler stored by Initiate; the filter chained on Starting is not
            // removed here.
            host.Signal.Disconnect(_productCall);
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
            // nothing
        }
    }
}
