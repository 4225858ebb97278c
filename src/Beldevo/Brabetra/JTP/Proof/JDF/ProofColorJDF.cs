using System.Xml;
using Beldevo.Color.ProofColor;

namespace Beldevo.Brabetra.JTP.Proof.JDF
{
    /// <summary>
    /// 色彩数据文件打样(ProofColor)的参数
    /// </summary>
    public static class ProofColorJDF
    {
        /// <summary>
        /// 目标分辨率(RenderingResolution), 旋转(ImageSetterParams 的 Rotate, 缺省 0)与平滑(Proof2_DeviceSetting)
        /// </summary>
        public static ProcessedFileInfo GetProofParam(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            var param = new ProcessedFileInfo();
            float[] res = ((XmlElement)root.SelectSingleNode(".//RenderingResolution")).JDFFloatArray("Resolution");
            param.fResX = res[0];
            param.fResY = res[1];
            var setter = (XmlElement)root.SelectSingleNode(".//ImageSetterParams");
            param.iRotateAngle = setter == null ? 0 : setter.JDFInt("Rotate", 0);
            var device = (XmlElement)root.SelectSingleNode(".//Proof2_DeviceSetting");
            param.iSmoothMode = device == null ? 0 : device.JDFInt("FZ_SmoothMode", 0);
            return param;
        }
    }
}
