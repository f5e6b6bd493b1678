// Stand-in for SimpleFileBrowser.FileBrowser (the in-game file browser): opens no window. Each load
// dialog answers on the next frame with the next path queued in Answers (by a test or the start),
// or is cancelled when none is queued; hiding a dialog first drops its answer.
using System;
using System.Collections.Generic;

namespace SimpleFileBrowser
{
    public static class FileBrowser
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
    }
}
