/*
 * Declares the steps Normalizing.Run drives on an item's input: Consume, then PreNorm, FillParam
 * and PostNorm, or Broken on an exception.
 */
namespace Beldevo.Workflow.Process.Normalizer
{
    public interface INormConsumer
    {
        bool Consume(Resource.IResHold res,NormHold norm, IWorkItem item);

        bool PreNorm(NormHold norm, IWorkItem item);

        void FillParam(NormHold norm, IWorkItem item,out PDF.Creator.NormItem param);

        void PostNorm(NormHold norm, IWorkItem item, int result);

        void Broken(NormHold norm, IWorkItem item, System.Exception e);
    }
}
