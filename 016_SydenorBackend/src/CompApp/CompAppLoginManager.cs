/*
 * Records and checks whether a ComApp has connected for the user. A true result is cached in
 * memory and persisted as the compapp-connected flag in the remote user settings.
 */
using System;
using NLog;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.CompApp
{
    public class CompAppLoginManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private readonly IUserSettingsManager userSettingsManager;
        
        private bool compAppConnected;

        public CompAppLoginManager(IUserSettingsManager userSettingsManager)
        {
            this.userSettingsManager = userSettingsManager;
        }
        
        public void SetCompAppConnected()
        {
            compAppConnected = true;
            // The predicate returns true only when it sets the flag, so settings are saved once
            // and not on every connection.
            userSettingsManager.SaveRemoteSettingsIf(user =>
            {
                if (!user.IsFlagTrue("compapp-connected"))
                {
                    user.SetFlag("compapp-connected", true);
                    return true;
                }

                return false;
            });
        }

        public bool IsCompAppConnected()
        {
            // Only a true value is kept; a false value is read again from remote settings on each
            // call.
            if (compAppConnected)
                return true;

            try
            {
                var user = userSettingsManager.GetRemoteSettings();
                compAppConnected = user.IsFlagTrue("compapp-connected");
                return compAppConnected;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Cannot check ComApp connection status, cause: {Cause}", e.Message);
                // A failed read reports false without caching it, so the next call tries again.
                return false;
            }
        }
    }
}
