/*
 * Parses a remote media URL into its file name and a lowercase, dot-free extension; the Uri
 * constructor throws on relative or malformed strings.
 */
using System;
using System.IO;

namespace Sydenor.Backend.Snapshots.Model
{
    public class RemoteStorageMediaInfo
    {
        private readonly Uri uri;

        public string Url => uri.ToString();
        public string Name { get; }
        public string Extension { get; }

        public RemoteStorageMediaInfo(string url)
        {
            uri = new Uri(url);
            // AbsolutePath excludes the query, so a path ending in /img/Photo.JPG?v=2 gives Name
            // Photo.JPG and Extension jpg; a name without a dot gives an empty extension.
            Name = Path.GetFileName(uri.AbsolutePath);
            Extension = Path.GetExtension(Name).TrimStart('.').ToLower();
        }
    }
}
