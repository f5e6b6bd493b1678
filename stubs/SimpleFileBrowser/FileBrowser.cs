// Stand-in for SimpleFileBrowser.FileBrowser (the in-game file browser): a load dialog is a plain
// uGUI canvas ("FileBrowser": its title, a "Path" input field, "Select" and "Cancel" buttons),
// shown while it is open. Select answers with the typed path when it names what the pick mode
// asks for (a file, a folder, or either), else the dialog stays open; Cancel answers cancel;
// hiding a dialog drops its answer. The browser also comes as a component (the prefab form): Show
// opens its dialog the same way, and IsOpen and Success tell how the last one ended.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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

        private static readonly Dictionary<string, string> quickLinks = new Dictionary<string, string>();

        private static LoadDialog open;

        public static LoadDialog ShowLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath,
            string initialFilename, string title, string loadButtonText)
        {
            HideDialog();
            var path = string.IsNullOrEmpty(initialFilename) ? initialPath : Path.Combine(initialPath ?? "", initialFilename);
            open = new LoadDialog(pickMode, title ?? "Load", loadButtonText ?? "Select", path ?? "");
            return open;
        }

        public static void HideDialog()
        {
            open?.Close();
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
            private readonly PickMode pickMode;
            private readonly GameObject canvas;
            private readonly TMP_InputField path;
            private Action<string> onSuccess;
            private Action onCancel;

            internal LoadDialog(PickMode pickMode, string title, string selectText, string initialPath)
            {
                this.pickMode = pickMode;
                canvas = new GameObject("FileBrowser");
                var frame = canvas.AddComponent<Canvas>();
                frame.renderMode = RenderMode.ScreenSpaceOverlay;
                frame.sortingOrder = short.MaxValue;
                Text(canvas, "Title", title);
                path = Child(canvas, "Path").AddComponent<TMP_InputField>();
                path.placeholder = Text(path.gameObject, "Placeholder", "Path");
                path.textComponent = Text(path.gameObject, "Text", "");
                path.text = initialPath;
                AddButton(selectText, "Select", Select);
                AddButton("Cancel", "Cancel", () => End(() => onCancel?.Invoke()));
            }

            public void SetCallback(Action<string> callback) => onSuccess = callback;

            public void SetCancelCallback(Action callback) => onCancel = callback;

            private void Select()
            {
                var typed = path.text.Trim();
                bool found = pickMode != PickMode.Folders && File.Exists(typed) || pickMode != PickMode.Files && Directory.Exists(typed);
                if (found)
                    End(() => onSuccess?.Invoke(Path.GetFullPath(typed)));
            }

            private void End(Action answer)
            {
                if (open != this)
                    return;
                open = null;
                Close();
                answer();
            }

            internal void Close() => UnityEngine.Object.Destroy(canvas);

            private void AddButton(string text, string name, Action onClick)
            {
                var button = Child(canvas, name).AddComponent<Button>();
                Text(button.gameObject, "Label", text);
                button.onClick.AddListener(() => onClick());
            }

            private static GameObject Child(GameObject parent, string name)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform);
                return go;
            }

            private static TextMeshProUGUI Text(GameObject parent, string name, string text)
            {
                var label = Child(parent, name).AddComponent<TextMeshProUGUI>();
                label.text = text;
                return label;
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

        // Opens the dialog for a file: it ends with the path a user selects, or is cancelled.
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
