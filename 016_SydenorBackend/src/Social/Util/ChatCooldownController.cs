/*
 * Rate-limits chat sends with a sliding window of accepted send times and a cooldown deadline,
 * both set from a feature flag when the controller is built. TryRegister first checks the
 * deadline. It then drops timestamps older than the window, and either records the send or starts
 * a cooldown and empties the window when the window is already full. The state is unlocked
 * instance data that changes on every call.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.FeatureFlags;

namespace Sydenor.Backend.Social.Util
{
    /// <summary>
    /// Controls sliding-window rate limiting and cooldown behaviour for chat messages.
    /// </summary>
    public class ChatCooldownController
    {
        protected static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        [Serializable]
        public class ChatCooldownConfig
        {
            public int MaxMessages { get; set; }
            public int WindowSeconds { get; set; }
            public int CooldownSeconds { get; set; }
            public bool ExtendCooldownOnAttempt { get; set; }
        }

        private readonly int maxMessages;
        private readonly int windowSeconds;
        private readonly int cooldownSeconds;
        private readonly bool extendCooldownOnAttempt;

        private readonly Queue<DateTime> timestamps = new Queue<DateTime>();
        private DateTime cooldownUntil = DateTime.MinValue;

        public ChatCooldownController(IFeatureFlagManager featureFlagManager)
        {
            // A missing config falls back to 5 messages per 10 seconds with a 10-second cooldown
            // that extends on attempts. A present config is used as is.
            var config = featureFlagManager.GetJson<ChatCooldownConfig>(FeatureFlag.ChatCooldownConfig);
            if (config != null)
            {
                maxMessages = config.MaxMessages;
                windowSeconds = config.WindowSeconds;
                cooldownSeconds = config.CooldownSeconds;
                extendCooldownOnAttempt = config.ExtendCooldownOnAttempt;
            }
            else
            {
                Log.Error("ChatCooldownConfig feature flag is missing or invalid. Using default values.");
                maxMessages = 5;
                windowSeconds = 10;
                cooldownSeconds = 10;
                extendCooldownOnAttempt = true;
            }
        }

        /// <summary>Returns true if the user is currently on cooldown.</summary>
        public bool IsOnCooldown(DateTime now) => now < cooldownUntil;

        /// <summary>
        /// Attempts to register a message at <paramref name="now"/>.
        /// Returns false if rate limit is exceeded (in cooldown state).
        /// </summary>
        public bool TryRegister(DateTime now)
        {
            if (IsOnCooldown(now))
            {
                // Each refused attempt during cooldown moves the deadline to now plus the
                // cooldown, so repeated tries keep the sender blocked.
                if (extendCooldownOnAttempt)
                    cooldownUntil = now.AddSeconds(cooldownSeconds);
                return false;
            }

            // Slide the window - remove expired entries
            while (timestamps.Count > 0 && (now - timestamps.Peek()).TotalSeconds >= windowSeconds)
                timestamps.Dequeue();

            // With the defaults, sends at 0, 1, 2, 3 and 4 seconds are accepted. A sixth send at 5
            // seconds finds five stamps, sets the deadline to 15 seconds and is refused. At 15
            // seconds the deadline has passed and the send is accepted.
            if (timestamps.Count >= maxMessages)
            {
                cooldownUntil = now.AddSeconds(cooldownSeconds);
                // Clearing makes the window start empty once the cooldown ends.
                timestamps.Clear();
                return false;
            }

            timestamps.Enqueue(now);
            return true;
        }
    }
}
