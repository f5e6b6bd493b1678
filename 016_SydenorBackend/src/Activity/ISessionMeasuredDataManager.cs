/*
 * Declares publishing a session's measured data as per-second and overall strings.
 */
namespace Sydenor.Backend.Activity
{
    public interface ISessionMeasuredDataManager
    {
        void PublishMeasuredDataForSession(string perSecondData, string overallData);
    }
}
