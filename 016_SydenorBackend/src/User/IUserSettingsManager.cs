/*
 * Declares access to two settings objects, remote and local. Each is read through a getter and
 * changed through a callback that receives it. The If variants take a predicate returning bool,
 * and local changes surface through an event.
 */
using System;
using Sydenor.Backend.User.Settings;

namespace Sydenor.Backend.User {
    
    public interface IUserSettingsManager {
        event EventHandler<UserSettingsLocalChangedEventArgs> LocalSettingsChanged;

        UserSettingsDataRemote GetRemoteSettings();
        UserSettingsDataLocal GetLocalSettings();
        
        void SaveRemoteSettings(Action<UserSettingsDataRemote> dataActions);

        void SaveRemoteSettingsIf(Func<UserSettingsDataRemote, bool> dataActionsFunc);

        void SaveLocalSettings(Action<UserSettingsDataLocal> dataActions);

        void SaveLocalSettingsIf(Func<UserSettingsDataLocal, bool> dataActionsFunc);
    }
}
