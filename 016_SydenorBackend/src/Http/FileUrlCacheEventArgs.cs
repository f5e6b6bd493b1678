/*
 * Carries the URL and local path of an entry that FileUrlCache has just downloaded.
 */
using System;


namespace Sydenor.Backend.Http
{
	public class FileUrlCacheEventArgs : EventArgs
	{
		public readonly string Url;
		public readonly string FilePath;

		public FileUrlCacheEventArgs(string url, string filePath)
		{
			Url = url;
			FilePath = filePath;
		}
	}
}
