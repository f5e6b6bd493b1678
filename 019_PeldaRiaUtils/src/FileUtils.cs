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

        public static byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }
    }
}
