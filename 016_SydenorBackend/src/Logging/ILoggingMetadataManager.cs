/*
 * Holds the tags attached to logs (user, app session, screen, activity, logging level and custom
 * tags) and returns them as a string array. BeforeTagsChanged is a plain EventHandler event that
 * carries no tag data. TryRemoveCustomTags takes only keys, while SetCustomTags takes key-value
 * pairs.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.Logging
{
    public interface ILoggingMetadataManager
    {
        event EventHandler BeforeTagsChanged;
        string[] GetCurrentTagsEnum();
        void RegisterUser(IUserProfile ud);
        void UnregisterUser();
        void SetAppSession(string session);
        void SetScreen(string screen);
        void SetActivity(TrainingPrepareSettingsData settings);
        void FinishActivity();
        void SetLoggingLevelTag(DiagnosticsLevelType level);
        void SetCustomTags(IDictionary<string, string> customTags);
        void TryRemoveCustomTags(IEnumerable<string> customTagsKeys);
    }
}
