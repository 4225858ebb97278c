/*
 * Holds the print device settings read from a job's JDF. WrapPrintDeviceParam, when given an
 * executable item, gets them through PrintJDF.GetDeviceParam and stores them in the step
 * parameters under the PrintDeviceParam type, where the IJP filter looks them up. Wrap always
 * returns false.
 */
using System;
using Beldevo.Workflow.Document;
using Beldevo.Workflow.Process;
using Beldevo.Workflow.Process.IJP;
using Beldevo.Color.IJP;
using Beldevo.Workflow.Resource;
using Beldevo.Workflow.Resource.IJP;
using Beldevo.Brabetra.JTP.Proof.JDF;

namespace Beldevo.Brabetra.JTP.Print.Print
{
    [Serializable]
    public struct PrintDeviceParam
    {
        /// <summary>
        /// Indices 0 and 1 are used as the x and y resolution in dpi when pixels are converted to
        /// millimetres.
        /// </summary>
        public float[] ResInfo;
        /// <summary>
        /// Indices 0 and 1 are the media width and height in millimetres, the unit the margins are
        /// subtracted in.
        /// </summary>
        public float[] MeidaInfo;
        public bool UseTpl;
        public bool AutoSplit;
        public bool DisableOutPaper;
        public int nPaperSizeIndex;
        public int nBitFM;
        public int nInkType;
        public string strPaperTag;
        public ColorMode ColorModeinfo;
        // 修改中间通铺打印
        // 如果无BLEED，则通过CenterAcross计算横向纵向BLEED值
        public string strCenterAcross;

        /// <summary>
        /// Indices 0 and 1 are the left and top margins in points; callers convert them with
        /// Point2MM.
        /// </summary>
        public float[] fBlank;
        /// <summary>
        ///  纸幅形状宽度、高度,mm
        /// </summary>
        public float[] PrintAreaMM
        {
            // Builds a new array on each read: media size minus the left or top margin, both in
            // millimetres.
            get
            {
                return new float[] { 
                    MeidaInfo[0] - fBlank[0].Point2MM(),
                    MeidaInfo[1] - fBlank[1].Point2MM()
                };
            }
        }
    }
    public class WrapPrintDeviceParam : WrapInputV
    {
        public override int Ordinal
        {
            get { return -160; }
        }

        public override bool Wrap(object input, IEnqueue call)
        {
            // 专色页不需要独立取。
            var item = input as IExecItem;
            if (item == null)
                return false;

            var dict = item.StepDict();
            var task = dict.Find<OperItem>();
            PrintDeviceParam param = JDF.PrintJDF.GetDeviceParam(item, task.Jdf);
            var par = item.StepParam();
            // Stored in the step parameters; other inputs leave them unchanged.
            par[typeof(PrintDeviceParam)] = param;
            return false;
        }
    }
}
