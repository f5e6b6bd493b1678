/*
 * Contract tracking whether a rider is active or long inactive, with reset and check calls.
 */
namespace Sydenor.Backend.Training.Riders.Checkers
{
    public interface IMotionChecker
    {
        bool IsActive { get; }
        bool IsLongInactive { get; }
        void Reset(bool active);
        void CheckActivity();
    }
}
