/*
 * Input wrapper that reads conversion and device parameters from the item's JDF and stores both in
 * the step parameters, keyed by type. Only media info and fit-to-page are copied into the
 * RDTDeviceParam.
 */
using System;
using Beldevo.Workflow.Process;

namespace Beldevo.Brabetra.JTP.Proof.RDT
{
    /// <summary>
    /// 此filter用于获取jdf列表对应的RDT参数配置,获取到的参数放在StepParam中
    /// 可以在work中通过方法获取该参数
    /// </summary>
    public class WrapRDTParam : WrapInputV
    {
        #region WrapInputV members
        public override int Ordinal
        {
            get
            {
                return -10;
            }
        }
        public override bool Wrap(Object input, IEnqueue call)
        {
            IExecItem orignalItem = input as IExecItem;
            if (orignalItem == null) { return false; }
            // A direct cast, so an Origin of any other type throws InvalidCastException instead of
            // returning false.
            OperItem operitem = (OperItem)orignalItem.Origin;
            RDTParam cmspara = Beldevo.Brabetra.JTP.Proof.JDF.PostProofJDF.GetRDTParam(operitem.Jdf);

            Beldevo.Brabetra.JTP.Proof.Print.DeviceParam dpara = Beldevo.Brabetra.JTP.Proof.JDF.PostProofJDF.GetDeviceParam(operitem.Jdf);

            // Both fields are assigned before the struct is stored, which C# requires for this
            // uninitialised local.
            RDTDeviceParam devParam;
            devParam.MediaInfo = dpara.MeidaInfo;

            devParam.FitToPage = dpara.FitToPage;

            orignalItem.StepParam()[typeof(RDTDeviceParam)] = devParam;
            orignalItem.StepParam()[typeof(RDTParam)] = cmspara;
            // Returns false after storing both entries.
            return false;
        }
        #endregion
    }
}
