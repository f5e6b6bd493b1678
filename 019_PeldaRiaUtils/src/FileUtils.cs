using System.IO;

namespace PeldaRia.Utils
{
    public static class FileUtils
    {
        /// <summary>
        /// Deletes the file when it exists; a missing file is not an error.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes the folder when it exists; a missing folder is not an error.
        /// </summary>
        public static void DeleteDirectory(string path, bool recursive)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, recursive);
            }
        }

        /// <summary>
        /// The file's bytes; null when there is no such file (yet).
        /// </summary>
        public static byte[] ReadAllBytes(string path)
        {
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Whether the folder's entries can be listed: null when the folder does not exist (nothing
        /// to check yet), false when access is denied.
        /// </summary>
        public static bool? CheckFolderReadAccess(string path)
        {
            if (!Directory.Exists(path))
            {
                return null;
            }

            try
            {
                using (Directory.EnumerateFileSystemEntries(path).GetEnumerator())
                {
                }
                return true;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether a file can be created in the folder (a probe file, deleted on close): null when the
        /// folder does not exist, false when access is denied.
        /// </summary>
        public static bool? CheckFolderWriteAccess(string path)
        {
            if (!Directory.Exists(path))
            {
                return null;
            }

            try
            {
                using (new FileStream(Path.Combine(path, Path.GetRandomFileName()), FileMode.CreateNew,
                           FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// The files in the folder whose names match the pattern; none when the folder does not exist.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern)
        {
            return Directory.Exists(path) ? Directory.GetFiles(path, searchPattern) : new string[0];
        }
    }
}
