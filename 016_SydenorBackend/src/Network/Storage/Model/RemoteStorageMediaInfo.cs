using System;
using System.IO;

namespace Sydenor.Backend.Network.Storage.Model
{
    /// <summary>
    /// Remote storage media info
    /// </summary>
    public class RemoteStorageMediaInfo
    {
        private readonly Uri uri;

        /// <summary>
        /// URL of the file
        /// </summary>
        public string Url => uri.ToString();

        /// <summary>
        /// File name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// File extension
        /// </summary>
        public string Extension { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="url">URL of the file</param>
        public RemoteStorageMediaInfo(string url)
        {
            // Throws UriFormatException for a relative or malformed URL.
            uri = new Uri(url);
            // The name comes from the path only, so a query string is left out of Name and
            // Extension.
            Name = Path.GetFileName(uri.AbsolutePath);
            // Example: ".../pic.JPG?x=1" gives Name "pic.JPG" and Extension "jpg"; a name with no
            // dot gives an empty extension.
            Extension = Path.GetExtension(Name).TrimStart('.').ToLower();
        }
    }
}
