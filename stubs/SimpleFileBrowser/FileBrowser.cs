// Stand-in for SimpleFileBrowser.FileBrowser (the in-game file browser): opens no window. Each load
// dialog answers on the next frame with the next path queued in Answers (by a test or the start),
// or is cancelled when none is queued; hiding a dialog first drops its answer. The browser also
// comes as a component (the prefab form): Show opens its dialog the same way, and IsOpen and
// Success tell how the last one ended.
using System;
using System.Collections.Generic;

namespace SimpleFileBrowser
{
    public class FileBrowser : UnityEngine.MonoBehaviour
    {
        public enum PickMode
        {
            Files,
            Folders,
            FilesAndFolders
        }

        public static readonly Queue<string> Answers = new Queue<string>();

        private static readonly Dictionary<string, string> quickLinks = new Dictionary<string, string>();

        private static LoadDialog open;

        public static LoadDialog ShowLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath,
            string initialFilename, string title, string loadButtonText)
        {
            var dialog = new LoadDialog();
            open = dialog;
            UnityEngine.EngineLoop.MainThreadContext.Post(_ => dialog.Answer(), null);
            return dialog;
        }

        public static void HideDialog()
        {
            open = null;
        }

        public static bool AddQuickLink(string name, string path)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(path) || quickLinks.ContainsKey(name))
                return false;
            quickLinks[name] = path;
            return true;
        }

        public class LoadDialog
        {
            private Action<string> onSuccess;
            private Action onCancel;

            public void SetCallback(Action<string> callback) => onSuccess = callback;

            public void SetCancelCallback(Action callback) => onCancel = callback;

            internal void Answer()
            {
                if (open != this)
                    return;
                open = null;
                if (Answers.Count > 0)
                    onSuccess?.Invoke(Answers.Dequeue());
                else
                    onCancel?.Invoke();
            }
        }

        // A filter of the files the browser lists: a name and the extensions it lets through.
        public class Filter
        {
            public readonly string name;
            public readonly HashSet<string> extensions;

            public Filter(string name, params string[] extensions)
            {
                this.name = name;
                this.extensions = new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
            }
        }

        private static readonly List<Filter> filters = new List<Filter>();
        private static Filter defaultFilter;
        private static readonly HashSet<string> excludedExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Whether the component's dialog is open, and whether the last one ended with a path.
        public static bool IsOpen { get; private set; }

        public static bool Success { get; private set; }

        public static void SetFilters(bool showAllFilesFilter, params Filter[] newFilters)
        {
            filters.Clear();
            filters.AddRange(newFilters);
        }

        public static void SetDefaultFilter(Filter filter) => defaultFilter = filter;

        public static void SetExcludedExtensions(params string[] extensions)
        {
            excludedExtensions.Clear();
            excludedExtensions.UnionWith(extensions);
        }

        private Action<string> onPathPicked;
        private LoadDialog shown;

        public void SetCallback(Action<string> callback) => onPathPicked = callback;

        // Opens the dialog: on the next frame it ends with the next queued path, or is cancelled.
        public void Show()
        {
            IsOpen = true;
            Success = false;
            var dialog = ShowLoadDialog(PickMode.Files, false, null, null, null, null);
            shown = dialog;
            dialog.SetCallback(path =>
            {
                IsOpen = false;
                Success = true;
                onPathPicked?.Invoke(path);
            });
            dialog.SetCancelCallback(() => IsOpen = false);
        }

        public void Hide()
        {
            if (open == shown)
                HideDialog();
            shown = null;
            IsOpen = false;
            Success = false;
        }
    }
}
