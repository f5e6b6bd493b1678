/*
 * Records that the dashboard or ride tutorial has been completed.
 */
namespace Sydenor.Backend.Onboarding
{
    public interface IOnboardingManager
    {
        void SaveDashboardTutorialCompleted();
        void SaveRideTutorialCompleted();
    }
}
