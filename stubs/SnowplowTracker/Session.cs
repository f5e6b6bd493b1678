// Stand-in for SnowplowTracker.Session (the Snowplow tracker, not served on NuGet): the client
// session. Events in one session share its id; after the foreground or background timeout passes
// with no event, the next event or check starts a new session with the next index. The user id
// names this device's user for the session's lifetime, or across runs when a save path is given.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using SnowplowTracker.Payloads.Contexts;

namespace SnowplowTracker
{
    public class Session
    {
        private const string SessionSchema = "iglu:com.snowplowanalytics.snowplow/client_session/jsonschema/1-0-1";

        private readonly object sessionLock = new object();
        private readonly string savePath;
        private readonly TimeSpan foregroundTimeout;
        private readonly TimeSpan backgroundTimeout;
        private readonly TimeSpan checkInterval;
        private readonly string userId;
        private string currentSessionId;
        private string previousSessionId;
        private int sessionIndex;
        private DateTime lastAccess;
        private bool background;
        private Timer checker;

        // Timeouts and the check interval are in seconds. A null save path keeps nothing on disk.
        public Session(string savePath, long foregroundTimeout, long backgroundTimeout, long checkInterval)
        {
            this.savePath = savePath;
            this.foregroundTimeout = TimeSpan.FromSeconds(foregroundTimeout);
            this.backgroundTimeout = TimeSpan.FromSeconds(backgroundTimeout);
            this.checkInterval = TimeSpan.FromSeconds(checkInterval);

            var saved = Load();
            userId = saved?.UserId ?? Guid.NewGuid().ToString();
            previousSessionId = saved?.SessionId;
            sessionIndex = saved?.SessionIndex ?? 0;
            StartNewSession();
        }

        public void SetBackground(bool isBackground)
        {
            lock (sessionLock)
            {
                background = isBackground;
            }
        }

        public void StartChecker()
        {
            lock (sessionLock)
            {
                checker ??= new Timer(_ => CheckTimeout(), null, checkInterval, checkInterval);
            }
        }

        public void StopChecker()
        {
            lock (sessionLock)
            {
                checker?.Dispose();
                checker = null;
            }
        }

        // The client_session context of an event tracked now; counts as activity in the session.
        internal IContext GetSessionContext()
        {
            lock (sessionLock)
            {
                CheckTimeoutLocked();
                lastAccess = DateTime.UtcNow;
                return new GenericContext()
                    .SetSchema(SessionSchema)
                    .Add("userId", userId)
                    .Add("sessionId", currentSessionId)
                    .Add("sessionIndex", sessionIndex)
                    .Add("previousSessionId", previousSessionId)
                    .Add("storageMechanism", savePath == null ? "LOCAL_STORAGE" : "FILE")
                    .Build();
            }
        }

        private void CheckTimeout()
        {
            lock (sessionLock)
            {
                CheckTimeoutLocked();
            }
        }

        private void CheckTimeoutLocked()
        {
            var timeout = background ? backgroundTimeout : foregroundTimeout;
            if (DateTime.UtcNow - lastAccess > timeout)
            {
                previousSessionId = currentSessionId;
                StartNewSession();
            }
        }

        private void StartNewSession()
        {
            currentSessionId = Guid.NewGuid().ToString();
            sessionIndex++;
            lastAccess = DateTime.UtcNow;
            Save();
        }

        private SavedSession Load()
        {
            try
            {
                return savePath != null && File.Exists(savePath)
                    ? JsonSerializer.Deserialize<SavedSession>(File.ReadAllText(savePath))
                    : null;
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                Log.Warn("Session file unreadable, a new session starts: " + e.Message);
                return null;
            }
        }

        private void Save()
        {
            if (savePath == null)
                return;

            try
            {
                File.WriteAllText(savePath, JsonSerializer.Serialize(new SavedSession
                {
                    UserId = userId, SessionId = currentSessionId, SessionIndex = sessionIndex
                }));
            }
            catch (IOException e)
            {
                Log.Warn("Session file not written: " + e.Message);
            }
        }

        private class SavedSession
        {
            public string UserId { get; set; }
            public string SessionId { get; set; }
            public int SessionIndex { get; set; }
        }
    }
}
