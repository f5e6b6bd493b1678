/*
 * Static front for a FileUrlCache in the large-data directory that stores media under the SHA-1
 * hash of its URL. Init must run before Get. It sets 10-hour validity and 90-day clean-up, stops
 * refreshes after a 404, then loads the index. Get returns the current file bytes and may start a
 * background refresh. Each completed download is raised again as ItemRefreshed, carrying the
 * file's bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Sydenor.Backend.Settings;
using Sydenor.Http.Core;
using PeldaRia.Utils;


namespace Sydenor.Backend.Http
{
	public static class MediaCache
	{
		private static FileUrlCache cache;
		private static HashAlgorithm hashAlgorithm;

		public static bool Ready { get; private set; }

		private static WeakUIEvent<EventHandler<MediaCacheEventArgs>> itemRefreshed;

		public static event EventHandler<MediaCacheEventArgs> ItemRefreshed
		{
			add => itemRefreshed += value;
			remove => itemRefreshed -= value;
		}

		public static void Init()
		{
			hashAlgorithm = SHA1.Create();

			cache = new FileUrlCache(Path.Combine(AppConfig.Storage.LargeDataDir, "mediacache"),
				TimeSpan.FromHours(10),
				TimeSpan.FromDays(3 * 30));
			cache.RefreshNotFound = false;
			cache.Load();

			cache.ItemRefreshed += Cache_ItemRefreshed;

			Ready = true;
		}

		public static byte[] Get(string url)
		{
			string hash = Hash(url);
            // For a URL never fetched before, the file may not exist yet when it is read.
            return FileUtils.ReadAllBytes(cache.GetAndRefresh(hash, url));
		}

		private static string Hash(string url)
		{
			var rawHash = Encoding.Default.GetBytes(url);
			// HashAlgorithm instances do not support concurrent use, so the shared one is locked.
			lock (hashAlgorithm)
			{
				rawHash = hashAlgorithm.ComputeHash(rawHash);
			}

			var hashStr = StringUtils.BytesToString(rawHash);
		    return hashStr;
		}

		private static void Cache_ItemRefreshed(object sender, FileUrlCacheEventArgs e)
		{
			byte[] data = FileUtils.ReadAllBytes(e.FilePath);
			// A null or empty read raises no event.
			if (data == null || data.Length == 0) return;
			itemRefreshed?.Call(typeof(MediaCache), new MediaCacheEventArgs(e.Url, data));
		}
	}

	public class MediaCacheEventArgs : EventArgs
	{
		public readonly string Url;
		public readonly byte[] Data;

		public MediaCacheEventArgs(string url, byte[] data)
		{
			Url = url;
			Data = data;
		}
	}
}
