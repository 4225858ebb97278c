using System;
using System.Runtime.CompilerServices;
using Beldevo.Brabetra.JTP.Screen;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;

namespace Beldevo.Brabetra.JTP.Print.Rip
{
    /// <summary>
    /// 版面的产品: 加网写成的 TIFF 页(TiffPageReadyArgs)在加网成功后交给工艺(预分色的分色除外)
    /// </summary>
    [Serializable]
    public class FilterComPageProduct : RipFilter
    {
        public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
        {
            IRipParticipant next = base.Init(rip, item, context);
            IRipWorkInfo info = context.Find<IRipWorkInfo>();
            if (info == null || info.isPresep)
                return next;
            return FilterChain.Chain<IRipParticipant>(next, new Participant());
        }

        public class Participant : RipParticipant
        {
            /// <summary>版面的 TIFF 页(在 TIFF 页的建立者之前: 它在加网结束时报出)</summary>
            public override int Ordinal
            {
                get { return 15; }
            }

            protected IDocItem Tiff { get; set; }

            public override void BuildContext(ContextDict context)
            {
                context.Connect<TiffPageReadyArgs>((o, a) => Tiff = a.Item);
                base.BuildContext(context);
            }

            public override void PostRip(ContextDict context, int result)
            {
                base.PostRip(context, result);
                if (result == 0 && Tiff != null)
                    PageProduct.Ready(context.Find<IRipWorkInfo>().Item, Tiff);
            }
        }
    }

    /// <summary>
    /// 预分色版面: 各分色加网写成的 TIFF 页合为版面的一页, 各分色都成功后交给工艺
    /// </summary>
    [Serializable]
    public class FilterMergePresep : RipFilter
    {
        static readonly ConditionalWeakTable<IWorkItem, Merge> _merges = new ConditionalWeakTable<IWorkItem, Merge>();

        class Merge
        {
            public TiffPage Page;
            public int Left;
            public bool Failed;
        }

        public override IRipParticipant Init(RipHold rip, IWorkItem item, ContextDict context)
        {
            IRipParticipant next = base.Init(rip, item, context);
            IRipWorkInfo info = context.Find<IRipWorkInfo>();
            if (info == null || !info.isPresep)
                return next;
            return FilterChain.Chain<IRipParticipant>(next, new Participant());
        }

        class Participant : FilterComPageProduct.Participant
        {
            public override void PostRip(ContextDict context, int result)
            {
                var work = context.Find<IRipWorkInfo>().Item;
                base.PostRip(context, 1);
                var face = ((IDividedWorkItem)work).Parent;
                ISheetFace sheet;
                int seps = face.DocItemData(out sheet) ? sheet.Pages[0].SepList.Length : 1;
                var merge = _merges.GetValue(face, o => new Merge { Left = seps });
                IDocItem product = null;
                lock (merge)
                {
                    var page = Tiff == null ? null : Tiff.ItemData as TiffPage;
                    if (result != 0 || page == null)
                        merge.Failed = true;
                    else if (merge.Page == null)
                        merge.Page = page;
                    else
                        foreach (string color in page.Colors)
                            merge.Page.AddPlate(page[color]);
                    if (--merge.Left == 0 && !merge.Failed)
                        product = ProductItemAct.Activate(merge.Page);
                }
                if (product != null)
                    PageProduct.Ready(face, product);
            }
        }
    }
}
