/*
 * Splits an operation work item into one divided child per distinct sheet face found in its JDF,
 * and gives the parent one shared output document. Each face is renamed with the operation ID,
 * given an empty spot list, wrapped in a product item and then in a divided work item tagged with
 * its position. When a child reaches the completing state, its divide index in the shared document
 * is marked ready with a blank item. When the parent completes, the document is completed.
 */
using System;
using System.Linq;
using Beldevo.Brabetra.JTP.Screen.JDF;
using Beldevo.Brabetra.JTP.Screen.Workflow;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Brabetra.JTP.DotVerify;
using Beldevo.Brabetra.JTP.Screen;

namespace Beldevo.Brabetra.JTP.DotVerify
{
    [Serializable]
    public class DivideVerifyJDF : WrapDivideV
    {
        public override int Ordinal
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null when the item's origin is not an OperItem, so only operation items are
        /// divided here.
        /// </summary>
        protected override IDividedInput Divide(IWorkItem item)
        {
            OperItem oper = item.Origin as OperItem;
            if (oper == null)
            {
                return null;
            }
            uint operID;
            oper.Oper.GetOperID(out operID);
            var parser = new ParseVerifySheet(oper);
            var workItems = parser.FaceList()
                .Select((face, inx) =>
                {
                    
                    // Prefixes the operation ID to the face name: for ID 7, the face "a_p0001"
                    // becomes "7_a_p0001".
                    face.FaceName = String.Format("{0}_{1}", operID.ToString(),face.FaceName);
                    
                    face.Pages.Where(p=>p.IsDoc)
                        .Select(p=>String.Format("{0}/{1}",p.PathName,p.PageNo+1));

                    face.SpotList = new SpotItem[0]; //DotVerify无SPOT

                    var item2 = ProductItemAct.Activate(face);

                    // The Select position inx becomes the child's DivideIndex, which onWorked
                    // later reads back as the slot to fill in doc.
                    return DividedWorkV.Activate(item, inx, item2);
                }).ToArray();

            var doc = DefaultDocAdapter.Activate(String.Empty);
            var exec = item as IExecItem;

            //整个工作完成,输出的数据完成.当做DivideAdapter.
            item.StatusChanged +=
                (IWorkItem o, ItemStatusChangedArgs a) =>
                {
                    if (WorkItem.IsCompleted(a.Changed))
                    {
                        doc.Complete();
                    }
                };

            // This doc is the same instance that the parent's completion handler above and each
            // child's onWorked handler below act on.
            exec.SetProduct(doc);
            //将每一页输出的文档项,传递到 doc.
            ItemStatusChanged onWorked =
                (IWorkItem o, ItemStatusChangedArgs a) =>
                {
                    if (WorkItem.IsCompleting(a.Changed))
                    {
                        IDividedWorkItem item2 = (IDividedWorkItem)o;
                        int divide = (int)item2.DivideIndex;
                        // Skips an index that is already ready, so this handler calls Ready at
                        // most once per divide index.
                        if (doc.IsReady(divide))
                        {
                            return;
                        }
                        doc.Ready(divide, BlankItem.Blank);
                    }
                };

            foreach (IWorkItem workItem in workItems)
            {
                // All children share this one handler and therefore write into the same doc.
                workItem.StatusChanged += onWorked;
            }

            return new DividedInputListV(item, workItems);
        }

        private static SpotItem[] GetSpots(ISpotList s)
        {
            SpotItem[] r = new SpotItem[s.count];
            SpotItem k = default(SpotItem);
            float a = 0;
            bool o = false;
            for (int i = 0; i < r.Length; i++)
            {
                s.get_next(out k.SpotName, out k.C, out k.M, out k.Y, out k.K, out a, out o);
                r[i] = k;
            }
            return r;
        }
    }
}
