/*
 * Reports whether the process is active, stopped or exclusive, and offers Start and Hold calls
 * that return whether they took effect, plus ReleaseHold.
 */
namespace Beldevo.Workflow.Process
{
    public interface IActivity
    {
        bool Active { get; }

        bool Stopped { get; }

        bool Exclusive { get; }

        bool StartActive();

        bool HoldActive();

        bool StartStopped();

        bool HoldStopped();

        bool HoldCurrent();

        void ReleaseHold();

    }
}
