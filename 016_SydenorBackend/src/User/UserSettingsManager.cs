/*
 * Keeps one user's settings in two parts: local settings read and written through UserDao, and
 * remote settings held in the data store. Remote settings load when the data store raises
 * OnInitialized and are otherwise an empty default. Local settings load lazily and are created if
 * absent. Each save applies a caller-supplied change, stores the result, replaces the cached
 * object and announces it on the messenger. An ANT adapter switching on records that ANT was ever
 * used.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.DataStore;
using NLog;
using PeldaRia.Logging;
using Caliburn.Micro;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.User
{
    public class UserSettingsManager : EventAggregatorSubscriber, IUserSettingsManager, IHandle<DeviceAdapterStateChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public event EventHandler<UserSettingsLocalChangedEventArgs> LocalSettingsChanged;
        
        private readonly IDataStoreManager dataStoreManager;
        private readonly UserDao userDao;
        /// <summary>
        /// Taken from the profile at construction; every local load and save uses it.
        /// </summary>
        private readonly string firebaseUid;

        private UserSettingsDataRemote settingsRemote;
        private UserSettingsDataLocal settingsLocal;

        public UserSettingsManager(IUserProfile user, 
            UserDao userDao,
            IDataStoreManager dataStoreManager)
            : base(null, true)
        {
            this.firebaseUid = user.FirebaseUid;
            this.userDao = userDao ?? throw new ArgumentNullException(nameof(userDao));
            this.dataStoreManager = dataStoreManager ?? throw new ArgumentNullException(nameof(dataStoreManager));
            
            dataStoreManager.OnInitialized += InitRemoteSettings;
        }
        
        private void InitRemoteSettings()
        {
            settingsRemote = dataStoreManager.GetUserSettings() ?? new UserSettingsDataRemote();
        }

        /// <summary>
        /// Removes the stored data of every user the DAO lists, not only this user's.
        /// </summary>
        public void ClearCachedData()
        {
            userDao.RemoveAll();
        }

        public UserSettingsDataLocal GetLocalSettings()
        {
            if (settingsLocal == null)
            {
                settingsLocal = userDao.LoadSettings(firebaseUid, create: true);
            }
            return settingsLocal;
        }

        public UserSettingsDataRemote GetRemoteSettings()
        {
            if (settingsRemote == null)
            {
                settingsRemote = new UserSettingsDataRemote();
            }
            return settingsRemote;
        }

        /// <summary>
        /// The change runs on a copy of the current remote settings, and returning false leaves the
        /// cache untouched and sends nothing. The data store update is started without waiting for
        /// it, so the cache and the message show the new value before the write finishes.
        /// </summary>
        public void SaveRemoteSettingsIf(Func<UserSettingsDataRemote, bool> changeSettingsFunc)
        {
            var newSettings = new UserSettingsDataRemote(GetRemoteSettings());
            
            if (newSettings == null || !changeSettingsFunc(newSettings)) 
                return;
                
            dataStoreManager.UpdateDataStoreAsync(data => data.UserSettings = newSettings)
                .AsyncCall();
                
            settingsRemote = newSettings;
            this.messenger?.PublishOnUIThread(new UserSettingsRemoteChangedMessage(newSettings));
        }
        
        public void SaveRemoteSettings(Action<UserSettingsDataRemote> changeAction)
        {
            SaveRemoteSettingsIf(s =>
            {
                changeAction(s);
                return true;
            });
        }

        public void SaveLocalSettings(Action<UserSettingsDataLocal> changeAction)
        {
            SaveLocalSettingsIf(s =>
            {
                changeAction(s);
                return true;
            });
        }

        /// <summary>
        /// Starts from the settings on disk rather than the cached object, creating defaults if
        /// none exist. The old value in the event is the previously cached object. It is null if
        /// the settings were never read through GetLocalSettings or saved here.
        /// </summary>
        public void SaveLocalSettingsIf(Func<UserSettingsDataLocal, bool> changeSettingsFunc)
        {
            var newSettings = userDao.LoadSettings(firebaseUid, create: true);

            if (newSettings == null || !changeSettingsFunc(newSettings)) 
                return;
                
            var oldSettings = settingsLocal;
            settingsLocal = newSettings;
            
            userDao.SaveSettings(newSettings);
            LocalSettingsChanged?.Invoke(this, new UserSettingsLocalChangedEventArgs(oldSettings, newSettings));
            
            this.messenger.PublishOnUIThread(new UserSettingsLocalChangedMessage(newSettings));
        }
        
        void IHandle<DeviceAdapterStateChangedMessage>.Handle(DeviceAdapterStateChangedMessage message)
        {
            if (message.ConnectionInterface == ConnectionInterface.ANT &&
                message.State == DeviceAdapterState.On)
            {
                // Returns false when the flag is already set, so the save, event and message
                // happen only the first time ANT turns on.
                SaveLocalSettingsIf(s =>
                {
                    if (s.AntEverUsed)
                        return false;
                    return s.AntEverUsed = true;
                });
            }
        }
    }
}
