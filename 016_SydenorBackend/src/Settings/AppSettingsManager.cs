/*
 * Loads, edits and saves app settings through AppSettingsDao and announces each saved change with
 * an AppSettingsChangedMessage on the UI thread. Init writes a starting object to storage when
 * nothing is stored yet. Edits follow a read-modify-write path: load from storage, let the caller
 * change the object, save it, then publish. When storage returns null or throws, Load returns the
 * in-memory fallback object instead.
 */
using System;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Settings
{
    [UsedImplicitly]
    public class AppSettingsManager : IAppSettingsManager, IDataEditable<AppSettingsData>
    {
        public AppSettingsManager(IEventAggregator messenger)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            dao = new AppSettingsDao();
            fallbackSettings = new AppSettingsData();
        }

        private readonly IEventAggregator messenger;
        private readonly AppSettingsDao dao;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Returned by reference from Load when storage fails, so edits made through SaveIf change
        /// this same object.
        /// </summary>
        private AppSettingsData fallbackSettings;


        /// <summary>
        /// initial settings can be loaded before, but what we load from the storage is more actual
        /// </summary>
        public void Init(AppSettingsData initialSettings = null)
        {
            if (initialSettings != null)
            {
                fallbackSettings = initialSettings;
            }

            // Seeds storage only when nothing is stored; an existing stored object is kept even if
            // initialSettings was passed.
            if (dao.Load() == null)
            {
                dao.Save(fallbackSettings);
            }
        }


        public void Save(Action<AppSettingsData> dataActions)
        {
            SaveIf(s =>
            {
                dataActions(s);
                return true;
            });
        }

        public void SaveIf(Func<AppSettingsData, bool> dataActionsFunc)
        {
            var settings = Load();
            
            // A false result skips both the save and the message, so callers can edit
            // conditionally without writing to storage.
            if (dataActionsFunc(settings))
            {
                dao.Save(settings);
                messenger.PublishOnUIThread(new AppSettingsChangedMessage(settings));
            }
        }

        public AppSettingsData Load()
        {
            try
            {
                var data = dao.Load();

                if (data == null)
                {
                    Log.Info("App setting can not be loaded, returns fallback (default) settings");
                    return fallbackSettings;
                }

                return data;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Cannot load app settings data, cause: unhandled exception occured. Returns fallback (default) settings.");
                return fallbackSettings;
            }
        }
    }
}
