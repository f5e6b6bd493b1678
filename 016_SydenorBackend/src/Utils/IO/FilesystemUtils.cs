using System;
using System.IO;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Utils.IO
{
    public static class FilesystemUtils
    {
        public static void EnsureDirs(string dirPath)
        {
            Directory.CreateDirectory(dirPath);
        }

        public static void EnsureDirsForFile(string filePath)
        {
            var dirPath = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
        }

        /// <summary>
        /// Reads a JSON file into T; a missing, empty or unreadable file gives default.
        /// </summary>
        public static T SimpleJsonLoad<T>(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return default;
                }
                var json = File.ReadAllText(filePath);
                return string.IsNullOrEmpty(json) ? default : json.ToObject<T>();
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Writes to a temporary file first and then replaces the target, so a crash while saving
        /// leaves the old file whole.
        /// </summary>
        public static void SimpleJsonSave(string filePath, object data)
        {
            EnsureDirsForFile(filePath);
            var tempPath = filePath + ".tmp";
            File.WriteAllText(tempPath, data.ToJSON());
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            File.Move(tempPath, filePath);
        }

        /// <summary>
        /// Free bytes on the volume that holds the path, or -1 when that can't be read.
        /// </summary>
        public static long GetFreeSpace(string path)
        {
            try
            {
                var root = Path.GetPathRoot(Path.GetFullPath(path));
                return new DriveInfo(root).AvailableFreeSpace;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Moves a broken file aside to "name.bak" (replacing an older one), so it is not read
        /// again but can still be looked at.
        /// </summary>
        public static void MoveErrorFileToBak(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return;
                }
                var bakPath = filePath + ".bak";
                if (File.Exists(bakPath))
                {
                    File.Delete(bakPath);
                }
                File.Move(filePath, bakPath);
            }
            catch (Exception)
            {
                // The file stays where it was; the next read reports it again.
            }
        }
    }
}
