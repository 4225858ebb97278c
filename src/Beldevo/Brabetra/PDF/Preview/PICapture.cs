/*
 * Two RIP plugins each wrap the host's IRipFilter2 service, and each wrapping filter in turn wraps
 * the item's IRipParticipant2 so that its own participant takes part in the rip. PIPrevGen acts
 * when the context holds an IPreviewDst: it points the item's page output at a COM preview object
 * that writes a JPG, either composite or per separation. PICollectColor acts when the context
 * holds a DotColors: it points page output at a blank filter whose dot events record every pane
 * name. It then copies those names into the DotColors after the rip, whether the rip ends normally
 * or breaks.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Beldevo.Collections;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RIP;
using Beldevo.Workflow.Resource.RIP;

using Beldevo.Brabetra.PDFPreview;
using Beldevo.Interop;
using Beldevo.RIP;
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra.PDF.Preview
{
	[Serializable]
	public class PIPrevGen : IPluginInit2
	{
		public void Install(IProcessHost2 host)
		{
			// The new Filter delegates to whatever filter next(o) builds, so earlier registrations
			// still run.
			host.Services.Wrap<IRipFilter2>(32, (o, next) => new Filter { Next = (IRipFilter2)next(o) });
		}
		class Filter : RipFilter2
		{
			public override void Init(RipHold2 rip, IWorkItem item, IKeyedPackager<Type, object> ctx)
			{
				ctx.Wrap<IRipParticipant2>(32, (o, next) => new Participant { Next = (IRipParticipant2)next(o) });
				base.Init(rip, item, ctx);
			}
		}
		class Participant : RipParticipant2
		{
			public override void RipParam(IKeyedPackager<Type, object> context, ref Beldevo.RIP.RipItem item)
			{
				var nprev = context.Find<IPreviewDst>();
				// Without a preview destination, the item goes on unchanged.
				if (nprev == null)
				{
					base.RipParam(context, ref item);
					return;
				}
				var rip = context.Find<RipHold2>();
				// An empty color list selects a single composite JPG, and any names select a
				// separation preview.
				if (nprev.Colors.Length == 0)
				{
					GenComJpg(rip, ref item, nprev.DstJPGPath);
				}
				else
				{
					GenSepJpg(rip, ref item, nprev);
				}
				base.RipParam(context, ref item);
			}
			static void GenSepJpg(RipHold2 rip, ref Beldevo.RIP.RipItem param, IPreviewDst pdfInfo)
			{
				IComHost comhost = rip.COMHost;

				// The preview object becomes the page target, so the rip renders into it.
				var prev = (ISepPrev) comhost.HostCOM<SepPrevClass>();
				param.pageBitmap = prev;
				prev.SetSepPrevName(pdfInfo.DstJPGPath);

				var names = pdfInfo.Colors;
				var CMYKInfos = pdfInfo.Colors.Length;
				// Only the first CMYKInfos slots are filled, and that count is passed to
				// SetPDFInfo along with the whole array.
				PANEINFO[] PanelInfo = new PANEINFO[64];

				bool useSpot = false;	// 无信息时，将颜色名翻译为青、品红、黄、黑
				for (int i = 0; i < CMYKInfos; i++)
				{
					PanelInfo[i].type = PANETYPE.CMYK_PANE;
					// ToLower makes the match case-insensitive, so "Cyan" and "CYAN" both map to
					// the process plate.
					switch (names[i].ToLower())
					{
						case "cyan":
							PanelInfo[i].CMYKINFO = CMYKINFO.Cyan;
							break;
						case "magenta": PanelInfo[i].CMYKINFO = CMYKINFO.Magenta;
							break;
						case "yellow": PanelInfo[i].CMYKINFO = CMYKINFO.Yellow;
							break;
						case "black":
							PanelInfo[i].CMYKINFO = CMYKINFO.Black;
							break;
						default:
							useSpot = true;
							break;
					}
					if (useSpot) break;
				}
				// Once any name is not a process color, every pane is rebuilt: process names stay
				// CMYK panes and the others become spot panes tinted by SpotCMYK. For example,
				// Colors {"Cyan","Orange","Black"} stops the first loop at index 1. The second
				// loop then gives pane 0 Cyan, pane 1 a spot pane with the SpotCMYK("Orange")
				// bytes, pane 2 Black, and a count of 3.
				if (useSpot)
				{
					for (int i = 0; i < CMYKInfos; i++)
					{
						if (names[i].ToLower() == "cyan")
						{
							PanelInfo[i].type = PANETYPE.CMYK_PANE;
							PanelInfo[i].CMYKINFO = CMYKINFO.Cyan;
						}
						else if (names[i].ToLower() == "magenta")
						{
							PanelInfo[i].type = PANETYPE.CMYK_PANE;
							PanelInfo[i].CMYKINFO = CMYKINFO.Magenta;
						}
						else if (names[i].ToLower() == "yellow")
						{
							PanelInfo[i].type = PANETYPE.CMYK_PANE;
							PanelInfo[i].CMYKINFO = CMYKINFO.Yellow;
						}
						else if (names[i].ToLower() == "black")
						{
							PanelInfo[i].type = PANETYPE.CMYK_PANE;
							PanelInfo[i].CMYKINFO = CMYKINFO.Black;
						}
						else
						{
							PanelInfo[i].type = PANETYPE.SC_PANE;
							var cmyk = pdfInfo.SpotCMYK(names[i]);
							PanelInfo[i].SpotColor.c = cmyk[0];
							PanelInfo[i].SpotColor.m = cmyk[1];
							PanelInfo[i].SpotColor.y = cmyk[2];
							PanelInfo[i].SpotColor.k = cmyk[3];
						}
					}
				}
				prev.SetPDFInfo(PanelInfo, CMYKInfos);
			}
			static void GenComJpg(RipHold2 rip, ref Beldevo.RIP.RipItem param, string strJPGPath)
			{
				IComHost comhost = rip.COMHost;

				var prev = (IPrev)comhost.HostCOM<PrevClass>();
				param.pageBitmap = prev;
				// The callback forwards spot definitions reported during the rip to the composite
				// preview.
				param.callBack = new CollectSpot(prev);
				prev.SetPrevName(strJPGPath);
			}
			class CollectSpot : IRipCallback
			{
				IPrev _prev;
				public CollectSpot(IPrev prev)
				{
					_prev = prev;
				}

                public int AutoRotate(float width, float height)
                {
                    return 0;
                }
                public void DefineSpot(string spot, float c, float m, float y, float k)
				{
					_prev.DefineSpot(spot, c, m, y, k);
				}
				public void ReportMsg(uint code, string param)
				{ }
			}
		}

	}

    /// <summary>
    /// 版面所有颜色名称,不一定全是Separation名
    /// </summary>
	public class DotColors
	{
		public string[] Colors { get; set; }
	}
	public interface IPreviewSrc
	{
		string PathName { get; }
		bool IsPresep { get; }
		int PageNo { get; }
		int ResXY { get; }
	}
	public interface IPreviewDst
	{
		string DstJPGPath { get; }
		string[] Colors { get; }
		/// <summary>
		/// GenSepJpg reads entries 0 to 3 as cyan, magenta, yellow and black, so the result needs
		/// at least four bytes.
		/// </summary>
		Byte[] SpotCMYK(string spot);
	}
	public class PICollectColor : IPluginInit2
	{
		public void Install(IProcessHost2 host)
		{
			host.Services.Wrap<IRipFilter2>(32, (o, next) => new Filter { Next = (IRipFilter2)next(o) });
		}
		class Filter : RipFilter2
		{
			public override void Init(RipHold2 rip, IWorkItem item, IKeyedPackager<Type, object> ctx)
			{
				var names = ctx.Find<DotColors>();
				// Items without a DotColors in their context get no collecting participant.
				if (names == null)
				{
					base.Init(rip, item, ctx);
					return;
				}
				ctx.Wrap<IRipParticipant2>(32, (o, next) => new Participant { Next = (IRipParticipant2)next(o) });
				base.Init(rip, item, ctx);
			}
		}
		class Participant : RipParticipant2
		{
			DotEvents Collector = new DotEvents();
			public override void RipParam(IKeyedPackager<Type, object> context, ref Beldevo.RIP.RipItem item)
			{
				var dotcolors = context.Find<DotColors>();

				var rip = context.Find<RipHold2>();
				IClrHost clr = rip.CLRHost;
				// The blank filter that wraps this event agent becomes the page target, so pane
				// events from the rip reach Collector.
				object eventAgent = clr.Create<PageEventAgent>(this.Collector, new BlankTerminal());
				item.pageBitmap = clr.Create<BlankFilter>(eventAgent);

				base.RipParam(context, ref item);
			}
			public override void PostRip(IKeyedPackager<Type, object> context, int result)
			{
				var names = context.Find<DotColors>();
				// Names are copied out here and in Broken, in HashSet enumeration order, which
				// need not match page order.
				names.Colors = Collector.Colors.ToArray();
				base.PostRip(context, result);
			}
			public override void Broken(IKeyedPackager<Type, object> context, Exception e)
			{
				var names = context.Find<DotColors>();
				names.Colors = Collector.Colors.ToArray();
				base.Broken(context, e);
			}
		}
		class DotEvents : IPageDotEvents
		{
			public int InitPage(ref PageBmpInfo2 info, string[] colors, object data)
			{
				return 0;
			}
			public int PaneStart(string name, object data)
			{
				// The set drops repeats, so a pane started on several pages is listed once.
				Colors.Add(name);
				return 0;
			}
			public int PaneReady(string name, object data)
			{
				return 0;
			}
			public int UninitPage(int pageNo, object data)
			{
				return 0;
			}
			public void DotCompleted(object data)
			{
			}
			public HashSet<string> Colors = new HashSet<string>();
		}
	}
}
