/*
 * Lets desktop users pick a workout file in a file-browser prefab, and hands the file's name and
 * text to OnWorkoutFileLoad. OpenFilePicker creates and configures the browser on first use, or
 * rebinds Load as the callback on an existing one. It then shows the browser and starts a
 * coroutine that polls until it closes. An unsuccessful pick drops the browser reference and runs
 * the optional onCancel. Load ignores files above 10 MiB and reports read errors through
 * OnWorkoutFileLoadFailed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sydenor.UI.Common;
using PeldaRia.Common;
using PeldaRia.UI.Controller;
using PeldaRia.Utils;
using SimpleFileBrowser;
using UnityEngine;

namespace Sydenor.UI.Workout
{
    public class LoadWorkoutController : MonoBehaviourWithLog
    {
        public static bool IsImportWorkoutSupported => Platform.IsDesktop;

        public Action<string, string> OnWorkoutFileLoad { get; set; }
        public Action OnWorkoutFileLoadFailed { get; set; }

        public void OpenFilePicker(Action onCancel = null)
        {
            if (browser == null)
            {
                // Filters, excluded extensions and quick links are set through static FileBrowser
                // calls, and only when a new instance is created.
                browser = Instantiate(Resources.Load<FileBrowser>(BrowserPrefabName));
                browser.SetCallback(Load);

                var supportedExtensionsFilter = new FileBrowser.Filter(WorkoutFilterName, SupportedExtensions);
                FileBrowser.SetFilters(true, supportedExtensionsFilter);
                FileBrowser.SetDefaultFilter(supportedExtensionsFilter);
                FileBrowser.SetExcludedExtensions(ExcludedExtensions);

                // Quick links point at the user profile folder and at Application.dataPath.
                var sydenorAppPath = Application.dataPath;
                var userPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                FileBrowser.AddQuickLink(UserDirName, userPath);
                FileBrowser.AddQuickLink(SydenorAppDataDirName, sydenorAppPath);
            }
            else
            {
                browser.SetCallback(Load);
            }

            browser.Show();

            // A coroutine is started on each call, so opening the picker twice runs two watchers.
            StartCoroutine(WaitForFileBrowserClose(onCancel));
        }

        public void CloseBrowser()
        {
            if (browser != null && FileBrowser.IsOpen)
            {
                browser.Hide();
                // Clearing the reference makes the next OpenFilePicker instantiate and configure a
                // fresh browser.
                browser = null;
            }
        }

        private System.Collections.IEnumerator WaitForFileBrowserClose(Action onCancel = null)
        {
            // Checks once per frame whether the browser is still open.
            while (FileBrowser.IsOpen)
            {
                yield return null;
            }

            // When Success is false the reference is cleared, so the next open builds a new
            // browser, and onCancel runs if given.
            if (!FileBrowser.Success)
            {
                browser = null;
                onCancel?.Invoke();
            }
        }

        private void Load(string path)
        {
            // Unity's overloaded equality makes this true once the component has been destroyed,
            // so a callback arriving after teardown does nothing.
            if (this == null)
            {
                return;
            }

            var fileInfo = new FileInfo(path);
            // The limit is 10 × 1024 × 1024 = 10,485,760 bytes. A larger file returns silently,
            // and neither callback runs.
            if (fileInfo.Length > 10 * 1024 * 1024)
            {
                return;
            }

            // Any exception, including one thrown by an OnWorkoutFileLoad handler, is logged as a
            // warning and reported through OnWorkoutFileLoadFailed.
            try
            {
                var text = File.ReadAllText(path);
                var name = Path.GetFileName(path);
                OnWorkoutFileLoad?.Invoke(name, text);
            }
            catch (Exception e)
            {
                log.Warn("Failed to load workout file: {Err}", e.Message);
                OnWorkoutFileLoadFailed?.Invoke();
            }
        }


        private FileBrowser browser;

        /// <summary>
        /// These extensions form the Workouts filter, which is also set as the default.
        /// </summary>
        private static readonly string[] SupportedExtensions = { ".mrc", ".erg", ".zwo" };
        private static readonly string[] ExcludedExtensions = { ".lnk", ".tmp", ".zip", ".rar", ".exe" };
        private const string BrowserPrefabName = "SimpleFileBrowserCanvas";
        private const string WorkoutFilterName = "Workouts";
        private const string SydenorAppDataDirName = "Sydenor";
        private const string UserDirName = "User";
    }
}
