using System;
using SnowplowTracker;

namespace PeldaRia.Analytics.Snowplow
{
    /// <summary>
    /// Keeps the Snowplow session; SessionChanged tells when a new one replaces it.
    /// </summary>
    public interface ISnowplowUserSessionManager
    {
        event EventHandler SessionChanged;

        Session GetSession();

        void UserSessionActivityChanged(bool appOnBackground);

        void StartChecking();

        void StopChecking();

        /// <summary>
        /// Starts a new session, with a new session user id.
        /// </summary>
        void UnregisterUser();

        string GetSessionUserId();
    }
}
