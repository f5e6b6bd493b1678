/*
 * Shows a SimpleFileBrowser folder picker as an overlay screen in place of a separate Unity view.
 * Awake gets the user settings manager from IoC and marks the screen as an overlay;
 * ShowFileBrowser needs that manager to be set. The picker opens in the saved downloads folder if
 * that directory exists, otherwise on the desktop. It reports the picked path, or null on cancel,
 * through the caller's callback. Closing or pressing Escape hides the dialog before the screen
 * closes, and a failure while opening hides the dialog, logs the error and rethrows it.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using SimpleFileBrowser;
using Lang = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UIToolkit.Settings
{
    /// <summary>
    /// Wrapper for triggering OS folder chooser rather than showing a separate Unity screen
    /// </summary>
    public class FolderSelectionScreen : UitkScreen
    {
        private IUserSettingsManager userSettingsManager;

        public override string AnalyticName => "folder-selection";

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();

            userSettingsManager = IoC.Get<IUserSettingsManager>();
            IsOverlayScreen = true;
        }

        public override void Close()
        {
            // The dialog is hidden first so it does not stay open after the screen closes.
            FileBrowser.HideDialog();
            base.Close();
        }

        public void ShowFileBrowser(Action<string> callback)
        {
            try
            {
                UserSettingsDataLocal userSettings = userSettingsManager.GetLocalSettings();

                // Directory.Exists returns false for a null, empty or missing path, so an unset
                // downloads folder falls back to the desktop.
                string initial = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                var downloadsFolder = userSettings.DownloadsFolder;
                if (System.IO.Directory.Exists(downloadsFolder))
                {
                    initial = downloadsFolder;
                }

                // The dialog picks folders only, with multi-select off and no initial file name;
                // the title and button text are localized.
                var browser = FileBrowser.ShowLoadDialog(FileBrowser.PickMode.Folders, false, initial,
                    null, Lang.Get("SettingsDownloadsFileBrowserTitle"),
                    Lang.Get("SettingsDownloadsFileBrowserButton"));
                browser.SetCallback(path =>
                {
                    callback?.Invoke(path);
                });

                browser.SetCancelCallback(() =>
                {
                    // Cancelling reports null, so callers must treat a null path as "no choice".
                    // Both callbacks allow a null callback.
                    callback?.Invoke(null);
                });

                // Quick links are added after the dialog is opened, on every call.
                FileBrowser.AddQuickLink("User", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
                FileBrowser.AddQuickLink("Desktop", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            }
            catch (Exception e)
            {
                // The dialog is hidden so a partly opened browser is not left on screen. The
                // exception is then rethrown so the caller still sees the failure.
                FileBrowser.HideDialog();
                Log.Error(e, "ShowFileBrowser failed. Message: {0}", e.Message);
                throw;
            }
        }
    }
}
