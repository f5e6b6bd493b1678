/*
 * Marks the dashboard tutorial or the ride tutorial as completed by setting a boolean flag in the
 * user's remote settings. Each method passes a callback to SaveRemoteSettingsIf. The callback
 * returns false without changing anything when the flag is already true; otherwise it sets the
 * flag and returns true. Any exception is logged as a warning and not rethrown, so a failed save
 * never reaches the caller.
 */
using System;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.Onboarding
{
    
    public class OnboardingManger : IOnboardingManager
    {
        private readonly IUserSettingsManager userSettingsManager;

        public OnboardingManger(IUserSettingsManager userSettingsManager)
        {
            this.userSettingsManager = userSettingsManager;
        }
        
        public void SaveDashboardTutorialCompleted()
        {
            try
            {
                userSettingsManager.SaveRemoteSettingsIf(ud =>
                {
                    // An already completed tutorial yields false, so a repeated call leaves the
                    // settings untouched.
                    if (ud.IsFlagTrue("new-user-dashboard-tutorial-completed")) return false;

                    ud.SetFlag("new-user-dashboard-tutorial-completed", true);
                    return true;
                });
            }
            catch (Exception e)
            {
                // The exception is swallowed after logging, so callers cannot tell whether the
                // flag was stored.
                Log.Warn(e,
                    "DashboardTutorialCompleted attribute of UserData can not be stored, cause: {Message}",
                    e.Message);
            }
        }

        public void SaveRideTutorialCompleted()
        {
            try
            {
                userSettingsManager.SaveRemoteSettingsIf(ud =>
                {
                    if (ud.IsFlagTrue("ride-tutorial-completed")) return false;

                    ud.SetFlag("ride-tutorial-completed", true);
                    return true;
                });
            }
            catch (Exception e)
            {
                Log.Warn(e,
                    "RideTutorialCompleted attribute of UserData can not be stored, cause: {Message}",
                    e.Message);
            }
        }
        
        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }
}
