/*
 * Serialized index record of one cache entry, with short JSON names. LastModified stays null until
 * the server sends one.
 */
using System;
using System.Text.Json.Serialization;


namespace Sydenor.Backend.Http
{
	public class FileUrlCacheItemData
	{
		[JsonPropertyName("key")] public string Key;
		[JsonPropertyName("url")] public string Url;
		[JsonPropertyName("etag")] public string ETag;
		[JsonPropertyName("lm")] public DateTime? LastModified;
		[JsonPropertyName("lf")] public DateTime LastRefreshed;
	}
}
