/*
 * Device wrapper registered under keys 170 and 176, each with its own instance, that keeps
 * DeviceJdf's job layout, commit step and WriteJdf but replaces ReadJdf. Its ReadJdf passes each
 * element's name to WriteAttributes as the section name, leaves out the marker line, and takes the
 * number set from under the auto-number element, where WriteJdf stores it. Its parameter list,
 * written first, is longer than the base one.
 */
using System;
using System.Xml;
using Beldevo.Brabetra.Stock;
using System.Collections;
using System.IO;
using Beldevo.Brabetra.Jdf.Accessor;
using Beldevo.Collections;

namespace Beldevo.Brabetra.Jdf {
    [ElecrocExtension]
    public class K650Jdf : DeviceJdf {
        /// <summary>
        /// The delegate returns false until the shared packager exists, then registers both keys in
        /// one pass.
        /// </summary>
        static void ExtMain(Collections.IKeyedFactory<Type, object> hub) {
            ExtPoint.InitCall(delegate {
                var kp = hub.Find<Collections.IKeyedPackager<int, JdfWrapper>>(); if(kp == null) return false; kp.Register(170, new K650Jdf());
                kp.Register(176, new K650Jdf());
                return true;
            });
        }

        /// <summary>
        /// Sections come out in the order DeviceJdf.WriteJdf reads them, and responseRes runs
        /// before the try, so its text leads the output.
        /// </summary>
        public override string ReadJdf(XmlElement root) {
            XmlElement resPool = (XmlElement)root.SelectSingleNode("ResourcePool");
            StringWriter writer = new StringWriter();
            responseRes(writer);

            try {
                XmlElement jdfRealm = (XmlElement)root.SelectSingleNode("JDF");

                XmlElement pasic = base.GetCurrentChildNode(root, "JTPParams_BasicSet");
                base.WriteAttributes(writer, pasic, "JTPParams_BasicSet");

                XmlElement rip = base.GetCurrentChildNode(root, "JTPParams_Rip");
                base.WriteAttributes(writer, rip, "JTPParams_Rip");

                XmlElement image = base.GetCurrentChildNode(root, "JTPParams_Image");
                base.WriteAttributes(writer, image, "JTPParams_Image");

                XmlElement cover = base.GetCurrentChildNode(root, "Konica_Covers");
                base.WriteAttributes(writer, cover, "Konica_Covers");

                writeCoverListAttributes(writer, cover);

                XmlElement advanced = base.GetCurrentChildNode(root, "JTPParams_Advanced");
                base.WriteAttributes(writer, advanced, "JTPParams_Advanced");

                XmlElement auto = base.GetCurrentChildNode(root, "JTPParams_AutoNumber");
                base.WriteAttributes(writer, auto, "JTPParams_AutoNumber");

                // Unlike the base ReadJdf, this reads the number set as a direct child of the
                // auto-number element, the place WriteJdf creates it.
                XmlElement autoNumber = (XmlElement)auto.SelectSingleNode("AutoNumber_NumberSet");
                writeNumberListAttributes(writer, autoNumber);

                XmlElement color = base.GetCurrentChildNode(root, "JTPParams_ColorCorrection");
                base.WriteAttributes(writer, color, "JTPParams_ColorCorrection");

                XmlElement layout = base.GetCurrentChildNode(root, "JTPParams_LayoutPlan");
                base.WriteAttributes(writer, layout, "JTPParams_LayoutPlan");

                XmlElement device = base.GetCurrentChildNode(root, "JTPParams_DeviceSelect");
                base.WriteAttributes(writer, device, "JTPParams_DeviceSelect");

            } finally {
                writer.Close();
            }

            // As in the base class, ToString is read after Close, which StringWriter allows.
            return writer.ToString();
        }
        /// <summary>
        /// Used only by this class's ReadJdf; the base responseRes is private too, so neither
        /// replaces the other, and names reach base.responseParamList in the order added here.
        /// </summary>
        private void responseRes(StringWriter writer) {
            ArrayList rscList = new ArrayList();
            rscList.Add("DotShape");
            rscList.Add("Resolution");
            rscList.Add("ImageRaster");
            rscList.Add("OutputMode");
            rscList.Add("ColorMode");
            rscList.Add("Rotate");
            rscList.Add("OverPrintMode");
            rscList.Add("ShadingQuality");

            rscList.Add("InputTray");
            rscList.Add("PaperWeight");
            rscList.Add("PaperMediumType");
            rscList.Add("NamePolicy");
            rscList.Add("OutputTray");
            rscList.Add("Duplex");
            rscList.Add("Staple");
            rscList.Add("PrintOrder");
            rscList.Add("FoldStitch");
            rscList.Add("ColorIntent");
            rscList.Add("InkAmount");
            rscList.Add("PaperType");
            rscList.Add("PrintType");

            rscList.Add("PICoverTray");
            rscList.Add("Finisher");
            rscList.Add("InputDevice");
            rscList.Add("PunchDevice");
            rscList.Add("PrintMode");
            rscList.Add("PrintMethod");
            rscList.Add("PrintSize");
            rscList.Add("DotShape2");
            rscList.Add("TargetObject");

            base.responseParamList(writer, rscList);
        }
    }
}
