/*
 * Chains an RDT filter (ordinal 17) that chooses rotation and zoom for proof output from the
 * step's RDTDeviceParam. An angle of -1 is resolved here to 0, or to 90 when the page's
 * orientation differs from the media's. The zoom factors are swapped on a 90 or 270 degree turn.
 * Fit-to-page replaces them with one uniform scale in thousandths.
 */
using System;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.RDT;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    [Serializable]
    public class PIRotateFitPage : IPlugin, IPluginInit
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

        class Filter : RDTFilter
        {
            public override int Ordinal
            {
                get
                {
                    return 17;
                }
            }

            public override void Param(IWorkItem item, ContextDict ctx, ref Beldevo.Color.RDTItem param)
            {
                var dict = item.StepDict();
                var deviceParam = dict.Find<RDTDeviceParam>();
                if (deviceParam.FitToPage)
                {
                    // Fit-to-page first resets zoom to 1, so the orientation test below compares
                    // unscaled source sizes.
                    param.iZoomInY = 1;
                    param.iZoomInX = 1;
                }

                if (param.iRotateAngle == -1)
                {
                    param.iRotateAngle = 0;
                    float width = param.SrcWidth;
                    float height = param.SrcHeight;
                    float imageWidth = deviceParam.MediaInfo[0];
                    float imageHeight = deviceParam.MediaInfo[1];
                    width *= param.iZoomInY;
                    height *= param.iZoomInX;
                    // The product is negative when one of source and media is landscape and the
                    // other portrait. Example: source 3000x2000 on media 210x297 gives 1000 * -87
                    // < 0, so the angle becomes 90.
                    if ((width - height) * (imageWidth - imageHeight) < 0)
                    {
                        //rotate 90 anti-clock-wise
                      param.iRotateAngle = 90;
                    }
                }
                // A quarter turn swaps the axes, so the X and Y zoom are exchanged to follow the
                // page.
                if (param.iRotateAngle % 180 != 0)
                {
                    int iTemp = param.iZoomInX;
                    param.iZoomInX = param.iZoomInY;
                    param.iZoomInY = iTemp;
                }

                if (deviceParam.FitToPage)
                {
                    // Source size is converted to millimetres as pixels / resolution * 25.4 and
                    // compared with MediaInfo in that unit.
                    float width = param.SrcWidth / param.SrcResX * 25.4f;
                    float heigth = param.SrcHeight / param.SrcResY * 25.4f;
                    float imageWidth = deviceParam.MediaInfo[0];
                    float imageHeight = deviceParam.MediaInfo[1];
                    if (param.iRotateAngle % 180 != 0)
                    {
                        float fTemp = width;
                        width = heigth;
                        heigth = fTemp;
                    }
                    // Margins of 11 in width and 20 in height are kept, and the smaller ratio wins
                    // so both sides fit. Example: media 210x297 with page 200x280 gives min(0.995,
                    // 0.989), stored as 989 on both axes.
                    float iZoomX = (imageWidth - 11) / width;
                    float iZoomY = (imageHeight - 20) / heigth;
                    if (iZoomX > iZoomY) 
                        iZoomX = iZoomY;
                    param.iZoomInY = param.iZoomInX = (int)(iZoomX * 1000);
                }

                base.Param(item, ctx, ref param);
            }
        }
    }
}
