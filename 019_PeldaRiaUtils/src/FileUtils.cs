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
    }
}
