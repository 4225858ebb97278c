/*
 * Adds printed comment lines below the page image in IJP output. When the host starts, a filter is
 * chained whose Init0 builds the comment text from the step's CommentParam. If that text has any
 * lines, the filter replaces the IFeedingProvider in the context with a ProviderInject that wraps
 * the original provider. The wrapper lengthens the page by one text band per line, adds a Black
 * channel if needed, and stamps each line as text into the Black feed below the original image.
 */
using System;
using System.Linq;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Workflow.Document;
using Beldevo.RIP.Local;

namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public class PIAddComment : IPlugin, IPluginInit
    {
        public void Initiate(IProcessHost host)
        {
            host.Starting += (o, a) =>
            {
                PluginHelper.Filters(host).Chain(new Filter());
            };
        }
        
        public void Shutdown(IProcessHost host)
        {
           
        }

        public void Install(IPlugSite site)
        {
            site.RegisterActSink(this);
        }

        public void Uninstall(IPlugSite site)
        {
           
        }

        /// <summary>
        /// Decorator over the next feeding provider. Width, Height and BitPC describe one text
        /// band, Count is the number of bands reserved, and StartFeedLines is the original image
        /// height, where the first band begins.
        /// </summary>
        public class ProviderInject : FeedProviderInject
        {
            public int Width { get; set; }
            public int Height { get; set; }
            public int BitPC { get; set; }
            public int FontHeight { get; set; }
            public int FontWidth { get; set; }
            public string Comment { get; set; }
            public int Count { get; set; }
            public int StartFeedLines { get; set; }

            static bool ContainsBlack(string[] colors)
            {
                return colors.Any(s => string.Compare(s, "Black", true) == 0);
            }

            public override void DotProp(out ImageProperty prop)
            {
                this.Next.DotProp(out prop);

                //此处修改Feed高度(长度)之后，WorkItem里的和PPF里的，页高度数据都会自动改变
                
                StartFeedLines = prop.Height;
                prop.Height += Count * Height;
            }

            public override string[] Colors()
            {
                // If the base colours lack Black (compared case-insensitively), Black is appended
                // so the comment has a channel to be drawn in.
                var pseudo = base.Colors();
                if (ContainsBlack(pseudo)) return pseudo;
                return pseudo.Concat(new[] { "Black" }).ToArray();
            }

            public override object WrapFeed(string color, object next, IFeedDotUtils utils)
            {
                // Non-black channels pass straight to the next provider unchanged.
                if (string.Compare(color, "Black", true) != 0)
                    return this.Next.WrapFeed(color, next, utils);

                // The Black feed is delegated only when the wrapped provider itself lists Black;
                // otherwise the incoming next is used as the base for the text.
                if (ContainsBlack(this.Next.Colors()))
                    next = this.Next.WrapFeed(color, next, utils);

                if (string.IsNullOrEmpty(Comment)) return next;

                // Text is split on carriage return and empty pieces are dropped, so the trailing
                // \r that ConstrucComment appends produces no extra band.
                var words = Comment.Split('\r');
                var chunks = words.Where(s => !string.IsNullOrEmpty(s)).ToArray(); 
                var imgUtils = utils.ImageUtils;
                int startbits = StartFeedLines;
                // Each chunk is rendered as a Width by Height text image and placed at startbits,
                // so chunk i starts at StartFeedLines + i * Height.
                for (int i = 0; i < chunks.Length; ++i)
                {
                   object reader = imgUtils.TextReader2(Width, Height, chunks[i], BitPC,FontHeight,FontWidth);
                   next = utils.PlaceReader2(next, reader, startbits, Height);
                   startbits += Height;
                }
                return next;
            }
        }

        class Filter : IJPFilter
        {
            public override int Ordinal
            {
                get
                {
                    return 18;
                }
            }

            /// <summary>
            /// Reads CommentParam from the step dictionary. When there are no comment lines, the
            /// chain continues with the original provider.
            /// </summary>
            public override void Init0(IWorkItem item, ContextDict ctx)
            {
                var stepparam = item.StepDict();//找SystemTask传的参数列表

                OperItem oper = stepparam.Find<OperItem>();
                CommentParam param = stepparam.Find<CommentParam>();

                int nComentNum = 0;
                string strComment = ConstrucComment(param, item, out nComentNum);
                if (nComentNum == 0)
                {
                    base.Init0(item, ctx);
                    return;
                }
                
                //IJP服务端做的所有操作，都在IJPHold里面
                //ctx是一个ContextDict filters的基本参数，context的基类，可以直接往里丢任何东西！！
                var feeding = ctx.Find<IFeedingProvider>();
                IJPHold hold = ctx.Find<IJPHold>();
                var comHost = hold.COMHost;
                
                ImageProperty prop;

                feeding.DotProp(out prop);
                float ratioXY = prop.ResX / prop.ResY;

                // Font height is 8 points at the vertical resolution; for example, ResY 600 gives
                // 600 * 8 / 72 = 66 pixels after truncation.
                int nFontHeight = (int)(prop.ResY * 8f / 72);
                int nFontWidth = 0;
                // Font width follows the ratio of ResX to ResY. Above 1.5 it equals the height,
                // below 1 it is a quarter of the height, and from 1 to 1.5 it stays 0.
                if (ratioXY > 1.5)
                {
                    nFontWidth = nFontHeight;
                }
                else if (ratioXY < 1)
                {
                    nFontWidth = nFontHeight / 4;
                }

                // The wrapper replaces the provider in the context, so the base Init0 and later
                // filters see it. Each band is one font height tall and as wide as the page.
                ctx[typeof(IFeedingProvider)] = new ProviderInject
                {
                   Next = feeding,
                   Width = prop.Width,
                   Height = nFontHeight,
                   BitPC = prop.BitPC,
                   FontHeight = nFontHeight,
                   FontWidth = nFontWidth,
                   Comment = strComment,
                   Count = nComentNum 
                };

                base.Init0(item, ctx);
            }

            /// <summary>
            /// Builds \r-terminated lines in this order: print time, colour solution, job name,
            /// tone curve, then attached text, and returns the line count through nCount. Returns
            /// an empty string with count 0 when comment printing is off.
            /// </summary>
            string ConstrucComment(CommentParam param,IWorkItem item,out int nCount)
            {
                string strComment = string.Empty;
                nCount = 0;

                if (!param.bPrintComment)
                {
                    return strComment;
                }

                if (param.bPrintStartTime)
                {
                    DateTime timeNow = DateTime.Now;
                    // Local time, formatted as year.month.day. hour:minute:second, with two-digit
                    // fields for all but the year.
                    string strPrintTime = string.Format("{0}.{1:D2}.{2:D2}. {3:D2}:{4:D2}:{5:D2}", timeNow.Year, timeNow.Month,
                      timeNow.Day, timeNow.Hour, timeNow.Minute, timeNow.Second);
                    strComment += string.Format("{0}{1}\r", Beldevo.Brabetra.JTP.Proof.Print.Resource.PrintTime, strPrintTime);
                    nCount++;
                }

                if (param.bPrintColorSolution)
                {
                    strComment += Beldevo.Brabetra.JTP.Proof.Print.Resource.ColorSolution + param.strColorCorrection + "\r";
                    nCount++;
                }

                if (param.bPrintJobName)
                {
                    strComment += Beldevo.Brabetra.JTP.Proof.Print.Resource.JobName + item.Caption + "\r";
                    nCount++;
                }

                if (param.bPrintTuneCurve)
                {
                    strComment += Beldevo.Brabetra.JTP.Proof.Print.Resource.TuneCurve + param.strColorToneCurve + "\r";
                    nCount++;
                }

                if (!string.IsNullOrEmpty(param.strPrintAttachedInfo))
                {
                    strComment += param.strPrintAttachedInfo + "\r";
                    // Attached info may hold several \r-separated lines. Only non-empty ones are
                    // counted, which matches how WrapFeed splits the text.
                    nCount += param.strPrintAttachedInfo.Split('\r').Count(s => !string.IsNullOrEmpty(s));
                }
                return strComment;
            }

        }
    }
}
