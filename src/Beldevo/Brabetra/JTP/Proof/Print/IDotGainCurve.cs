/*
 * Returns a curve file path for a work item and may update devParam, since it is passed by
 * reference.
 */
namespace Beldevo.Brabetra.JTP.Proof.Print
{
    public interface IDotGainCurve
    {
        string CurveFile(Beldevo.Workflow.Process.IWorkItem item, ref DeviceParam devParam);
    }
}
