/*
 * Owns the current Snowplow Session and replaces it when the user is unregistered. Background
 * state and the session checker are forwarded to the current session under a lock. UnregisterUser
 * swaps in a new session and raises SessionChanged, which the publisher uses to give the tracker
 * the new session. The session's user id is read from a private field by reflection.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;
using NLog;
using PeldaRia.Logging;
using SnowplowTracker;

namespace PeldaRia.Analytics.Snowplow
{
    [UsedImplicitly]
    public class SnowplowUserSessionManager : ISnowplowUserSessionManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private Session session;
        private readonly object sessionLock;
        private readonly FieldInfo sessionUserIdFieldInfo;
        public event EventHandler SessionChanged;

        public SnowplowUserSessionManager()
        {
            sessionLock = new object();
            CreateNewSession();
            // Looks up the private instance field "userId". If the field does not exist, this is
            // null and GetSessionUserId returns null.
            sessionUserIdFieldInfo = typeof(Session).GetField("userId", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public Session GetSession()
        {
            lock (sessionLock)
            {
                return session;
            }
        }

        public void UserSessionActivityChanged(bool appOnBackground)
        {
            lock (sessionLock)
            {
                session.SetBackground(appOnBackground);
                Log.Debug("Snowplow session was set as background: [{IsBackground}]", appOnBackground);
            }
        }

        public void StartChecking()
        {
            lock (sessionLock)
            {
                session.StartChecker();
                Log.Debug("Snowplow session checker started");
            }
        }

        public void StopChecking()
        {
            lock (sessionLock)
            {
                session.StopChecker();
                Log.Debug("Snowplow session checker stopped");
            }
        }

        /// <summary>
        /// The replacement session's checker is not started here; StartChecking must be called
        /// again for it.
        /// </summary>
        public void UnregisterUser()
        {
            CreateNewSession();
            SessionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the id from whichever session is current at the time of the call.
        /// </summary>
        public string GetSessionUserId()
        {
            return (string)sessionUserIdFieldInfo?.GetValue(session);
        }

        private void CreateNewSession()
        {
            //https://snowplow.github.io/snowplow-dotnet-tracker/csharp-tracker/html/Utils/Session.html
            var newSession = new Session(null, 300, 1800, 30);

            lock (sessionLock)
            {
                session = newSession;
            }

            Log.Info("New SNOWPLOW session was created");
        }
    }
}
