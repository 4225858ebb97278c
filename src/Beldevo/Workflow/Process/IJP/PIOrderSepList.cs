/*
 * Reorders separations so the four process colors come first. When ctx has a feeding provider, the
 * filter replaces it with an injector that lists Cyan, Magenta, Yellow, Black and then the job's
 * other colors. The injector leaves process colors the job lacks unwrapped and rounds the image
 * height up to a multiple of 32. In Init, when ctx has no color data file, each non-process
 * separation is resolved into a SpotItem. If the JDF has a proof color setting, the spots are
 * first reported, grouped by where they come from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process.ProofColor;
using Beldevo.Brabetra.JTP;

namespace Beldevo.Workflow.Process.IJP
{
    [Serializable]
    public class PIOrderSepList : IPlugin, IPluginInit
    {
        class Inject : FeedProviderInject
        {
            public string[] Blanks { get; set; }

            public string[] SepList { get; set; }

            public override string[] Colors()
            {
                return SepList;
            }

            public override void DotProp(out ImageProperty prop)
            {
                base.DotProp(out prop);

                // Rounds the height up to the next multiple of 32 by adding 31 and clearing the
                // low five bits. For example, 100 becomes 128 and 128 stays 128.
                prop.Height = (prop.Height + 31) & ~31;
            }
            public override object WrapFeed(string color, object next,
                IFeedDotUtils utils)
            {
                // Process colors missing from the job appear in Colors() only to fix the order.
                // Their feeds are returned unwrapped.
                if (Blanks.Contains(color))
                    return next;
                return base.WrapFeed(color, next, utils);
            }
        }

        static string[] CMYK = new[] { "Cyan", "Magenta", "Yellow", "Black" };
        public static string[] NameCMYK()
        {
            return CMYK;
        }

        public static bool IsCMYK(string color)
        {
            foreach (string s in CMYK)
            {
                if (s == color)
                    return true;
            }
            return false;
        }

        class Filter : IJPFilter
        {
            public override int Ordinal
            {
                get
                {
                    return 15;
                }
            }

            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                base.Init0(item, ctx);
                // base.Init0 runs first, so a provider placed in ctx by the rest of the chain is
                // visible here. Without a provider, the order is left alone.
                IFeedingProvider provider = ctx.Find<IFeedingProvider>();
                if (provider == null)
                    return;

                string[] sepList = provider.Colors();

                var spLists = sepList.Where(s => !IsCMYK(s));
                // For provider colors {Black, Cyan, Orange}, Blanks is {Magenta, Yellow} and
                // SepList is {Cyan, Magenta, Yellow, Black, Orange}.
                provider = new Inject
                {
                    Next = provider,
                    Blanks = NameCMYK().Except(sepList).ToArray(),
                    SepList = NameCMYK().Concat(spLists).ToArray(),
                };
                // Stores the injector under the provider's interface type, so later lookups get
                // the reordering wrapper, which forwards to the original provider.
                ctx[typeof(IFeedingProvider)] = provider;

            }

            public override void Init(IWorkItem item, ContextDict ctx,
                ref PrintItem param)
            {
                base.Init(item, ctx, ref param);

                // Read after base.Init, so changes made by later filters are included.
                string[] sepList = param.SepList;
                // With a color data file present, spot resolution is skipped and SpotList keeps
                // its value.
                if (ctx.Find<IColorDataFileInfo>() != null)
                    return;

                // Spot names are the separations other than the four process colors. sis gets one
                // slot per name, in the same order.
                string[] blank = sepList.Where(s => !IsCMYK(s)).ToArray();
                SpotItem[] sis = new SpotItem[blank.Length];

                OperItem status = item.StepDict().Find<OperItem>();
                System.Xml.XmlDocument xmlDom = status.Jdf;
                System.Xml.XmlElement root = xmlDom.DocumentElement;
                // The spot-origin reports run only when the JDF has this element; spot resolution
                // below runs either way.
                System.Xml.XmlElement xeProof = (System.Xml.XmlElement)root.SelectSingleNode(".//Proof2_ColorSetting");
                if (xeProof != null)
                {
                    string highListSetting = xeProof.GetAttribute("FZ_ColorCorrection");
                    // Both paths are made absolute. The trailing separator makes the prefix check
                    // reject a sibling folder such as SpotsX. A table name that climbs out of the
                    // Spots folder throws before any file is opened.
                    string spotDir = System.IO.Path.GetFullPath(System.IO.Path.Combine(Beldevo.Brabetra.SolvoVio.Instance.ServerRoot, "Resources", "Spots") + System.IO.Path.DirectorySeparatorChar);
                    string spatabPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(spotDir, xeProof.GetAttribute("FZ_SpotTable") + ".spt"));
                    if (!spatabPath.StartsWith(spotDir, StringComparison.OrdinalIgnoreCase))
                        throw new ArgumentException("Spot table must be located in the spot table folder.");

                    string[] cMFSpots = GetCMFSpot.getCMFSpots(highListSetting, status.JtpID);
                    System.Xml.XmlDocument spaTaoDom = new System.Xml.XmlDocument();
                    // With no resolver set, the table file's external references are not fetched.
                    spaTaoDom.XmlResolver = null;
                    spaTaoDom.Load(spatabPath);

                    System.Xml.XmlElement spatableRoot = spaTaoDom.DocumentElement;
                    System.Xml.XmlNodeList spaTaoNods = spatableRoot.SelectNodes(".//Spot");
                    List<string> spaToList = new List<string>();
                    // Collects the distinct Name attributes of every Spot element in the table.
                    foreach (System.Xml.XmlElement spaToNode in spaTaoNods)
                    {
                        string spaToName = spaToNode.GetAttribute("Name");
                        if (!spaToList.Contains(spaToName))
                        {
                            spaToList.Add(spaToName);
                        }
                    }


                    // Spots fall into three groups in priority order: CMF list first, then the
                    // custom table, then the page itself. Each non-empty group gets one report.
                    // For blank {A, B, C}, CMF {A} and table {A, B}, the groups are CMF A, custom
                    // B and page C. A null CMF list counts as empty.
                    IEnumerable<string> containCmfSpots = (cMFSpots != null) ? cMFSpots.ToList().Intersect(blank.ToList()) : new List<string>();

                    if (containCmfSpots.Count() > 0)
                    {
                        status.Report("Proof", string.Format(Resource1.ASCMF, string.Join(",", containCmfSpots.ToArray())), 1);
                    }


                    IEnumerable<string> containCustomeSpots = spaToList.Intersect(blank.ToList().Except(containCmfSpots));
                    if (containCustomeSpots.Count() > 0)
                    {
                        status.Report("Proof", string.Format(Resource1.ASCustomSpotTable, string.Join(",", containCustomeSpots.ToArray())), 1);

                    }

                    IEnumerable<string> containLocalSpots = blank.Except(containCmfSpots.Union(containCustomeSpots));
                    if (containLocalSpots.Count() > 0)
                    {
                        status.Report("Proof", string.Format(Resource1.ASPageSpot, string.Join(",", containLocalSpots.ToArray())), 1);

                    }

                }

                IResolveSpot resol = ctx.Find<IResolveSpot>();
                // Fills sis at the matching index through the resolver in ctx. An empty spot list
                // gives an empty SpotList.
                for (int i = 0; i < blank.Length; i++)
                    resol.Resolve(blank[i], out sis[i]);
                param.SpotList = sis;
            }
        }

        #region IPlugin 成员

        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                FilterChain.Chain(host.Filters(), new Filter());
            };
        }


        public void Shutdown(IProcessHost host)
        {

        }

        #endregion


        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {

        }
    }
}
