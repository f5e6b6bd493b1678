/*
 * Stores strings as files under a data directory, one .json file per slash-separated key, and adds
 * JSON save and load helpers on top. Each saved file holds the text, a newline and a hash. Loading
 * strips and checks that hash; on a missing or wrong hash it passes the file to MoveError and
 * returns null, unless hash checks are turned off in config. Reading, writing, deleting and moving
 * one file share a lock per lower-cased path. StorageManager never writes an empty string: saving
 * one deletes the file, and an empty file loads as null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.IO;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Storage
{
    public static class StorageManagerExtension
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

	    /// <summary>
	    /// Read once when the class is first used; later config changes do not affect formatting.
	    /// </summary>
	    private static bool niceJson = AppConfig.Storage.StorageNiceJson;

	    public static void SaveJson<T>(this IStorageManager storage, string key, T obj, Action<System.Text.Json.JsonSerializerOptions> paramsChangeAction = null)
        {
            // A default value (null, zero, false) is saved as null, which SaveString turns into a
            // delete. So saving 0 as an int removes the key, and LoadJson then returns 0 again.
            if (EqualityComparer<T>.Default.Equals(obj, default))
            {
                storage.SaveString(key, null);
                return;
            }

            string json;
            try
            {
                var options = JsonUtils.MakeCopy(paramsChangeAction);
                json = niceJson ? JsonUtils.ToNiceJSON(obj, options) : JsonUtils.ToJSON(obj, options);
            }
            catch (Exception ex)
            {
                // On a serialization failure the stored value is left unchanged.
                Log.Error(ex, "Error serializing {Type} key: {Key}", typeof (T), key);
                return;
            }

            storage.SaveString(key, json);
        }

        public static T LoadJson<T>(
            this IStorageManager storage, 
            string key,
            Action<System.Text.Json.JsonSerializerOptions> paramsChangeAction = null)
        {
            var str = storage.LoadString(key);
            if (string.IsNullOrEmpty(str))
            {
                return default;
            }

            try
            {
	            var options = JsonUtils.MakeCopy(paramsChangeAction);
				return JsonUtils.ToObject<T>(str, options);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error deserializing {Type} key: {Key}", typeof (T), key);
                // The bad file is handed to MoveError and default is returned, the same result as
                // a missing key.
                storage.MoveError(key);
            }

            return default;
        }

        /// <summary>
        /// Same flow as LoadJson but with a parser the caller passes in; any exception it throws is
        /// logged and the file goes to MoveError.
        /// </summary>
        public static T Load<T>(this IStorageManager storage, string key, Func<string, T> deserializationFnc)
        {
	        var str = storage.LoadString(key);
	        if (string.IsNullOrEmpty(str))
	        {
		        return default;
	        }

	        try
	        {
		        return deserializationFnc(str);
	        }
	        catch (Exception ex)
	        {
		        Log.Error(ex, "Error deserializing {Type} key: {Key}", typeof(T), key);
		        storage.MoveError(key);
	        }

	        return default;
        }
    }

    // fs-based storage
    [UsedImplicitly]
    public class StorageManager : IStorageManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private const string fileExt = ".json";
        private const char HashSep = '\n';

        private readonly ConcurrentDictionary<string, object> pathLocks = new();

        private readonly IMetricManager metricManager;
        private readonly bool           noCheckHash;

        protected string dir;

        public StorageManager(IMetricManager metricManager)
        {
            this.metricManager = metricManager;

            // InitDir is virtual, so a subclass can choose dir; CheckDir then throws if the result
            // is blank.
            InitDir();
            CheckDir();

            noCheckHash = AppConfig.Development.StorageNoCheckHash;
        }

        public string Dir => dir;

        public string LoadString(string key)
        {
	        using var metricScope = metricManager.CreateDurationMetricScope(
				Log.ForInfoEvent().Message("StorageManager | loading: {Key}", key), "LoadString");

	        string filePath = GetFileName(key);
            try
            {

                string str = null;
                lock (GetPathLock(filePath))
                {
                    str = File.ReadAllText(filePath);
                }
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }

                (string hash, str) = GetHash(str);
                // With checks off, the text is returned whether or not a hash was found; GetHash
                // has already stripped a hash it recognised.
                if (noCheckHash) return str;

                if (hash is null)
                {
                    Log.Warn("File without hash: {FilePath}", filePath);
                    MoveError(key);
                    return null;
                }

                if (!SimpleHasher.CheckHashUtf8(str, hash))
                {
                    Log.Warn("File check failed: {FilePath}", filePath);
                    MoveError(key);
                    return null;
                }

                return str;

            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Error loading file: {FilePath}", filePath);
            }

            // A missing file or directory returns null without logging; other errors are logged
            // and also give null.
            return null;
        }
        
        public void SaveString(string key, string str)
        {
	        using var metricScope = metricManager.CreateDurationMetricScope(
		        Log.ForInfoEvent().Message("StorageManager | saving: {Key}", key), "SaveString");

	        // Null or empty text deletes the file, so a later LoadString returns null.
	        if (string.IsNullOrEmpty(str))
            {
                Delete(key);
                return;
            }

            string filePath = GetFileName(key);
            
            try
            {
                // Creates missing parent directories for nested keys such as users/uid/settings.
                FilesystemUtils.EnsureDirsForFile(filePath);

                var hash = SimpleHasher.HashUtf8(str);
                lock (GetPathLock(filePath))
                {
                    // Layout is text, Environment.NewLine, then the hash. On Windows the newline
                    // is \r\n, which GetHash allows for when stripping.
                    File.WriteAllText(filePath, str + Environment.NewLine + hash, System.Text.Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Error saving file: {FilePath}", filePath);
            }
        }

        public void Delete(string key)
        {
	        using var metricScope =
		        metricManager.CreateDurationMetricScope(Log.ForInfoEvent().Message("StorageManager | deleting: {Key}", key),
														"Delete");

	        string filePath = GetFileName(key);
            try
            {
                lock (GetPathLock(filePath))
                {
                    // File.Delete does not throw for a missing file, so deleting an absent key
                    // stays quiet.
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Error deleting file: {FilePath}", filePath);
            }
        }

        public void DeleteAll(string key)
        {
	        using var metricScope =
		        metricManager.CreateDurationMetricScope(Log.ForInfoEvent().Message("StorageManager | deleting all: {Key}", key),
														"DeleteAll");
	        string dirPath = GetDirName(key);
            // Removes the key's whole directory, with every sub-key in it; unlike the single-file
            // operations it takes no lock and catches no errors.
            FileUtils.DeleteDirectory(dirPath, true);
        }

        public void MoveError(string key)
        {
            string filePath = GetFileName(key);
            
            // Shares the path lock, so the move cannot interleave with a read or write of the same
            // file.
            lock (GetPathLock(filePath))
            {
                FilesystemUtils.MoveErrorFileToBak(filePath);
            }
        }

        /// <summary>
        /// Example: key users/u1 with files users/u1/a.json and users/u1/b.json yields a and b.
        /// With searchLeaves false it lists subdirectory names instead.
        /// </summary>
        public IEnumerable<string> GetSubKeys(string key, bool searchLeaves = true)
        {
            string dirPath = GetDirName(key);
            try
            {
                string prefix = dirPath + Path.DirectorySeparatorChar;
                return (searchLeaves ? 
                    Directory.EnumerateFiles(dirPath) : 
                    Directory.EnumerateDirectories(dirPath))
                    .Select(f =>
                    {
                        f = StringUtils.RemoveLeft(f, prefix);
                        f = StringUtils.RemoveRight(f, fileExt);
                        return f;
                    });
            }
            catch (DirectoryNotFoundException)
            {
            }
            catch (Exception e)
            {
                Log.Error(e, "GetSubKeys failed for: {Key}, {SearchLeaves}", key, searchLeaves);
            }
            
            return Enumerable.Empty<string>();
        }


        /// <summary>
        /// Returns the first number from 1 upward whose formatted key has no file yet; if log/1 and
        /// log/2 exist, it returns 3. Nothing reserves the key, so two callers can get the same
        /// number.
        /// </summary>
        public int FindNewKey(Func<int, string> format)
        {
            int seq = 0;
            string filePath = null;
            do
            {
                seq++;
                filePath = GetFileName(format(seq));
            } while (File.Exists(filePath));
            return seq;
        }

        protected virtual void InitDir()
        {
            dir = AppConfig.Storage.DataDir;
        }

        private void CheckDir()
        {
            if (string.IsNullOrWhiteSpace(dir))
            {
                throw new InvalidOperationException("dir empty");
            }
        }

        /// <summary>
        /// Joins parts with '/', so CreateKey("a", 5) gives "a/5"; GetFileName then turns it into a
        /// nested path under Dir.
        /// </summary>
        public static string CreateKey(params object[] parts)
        {
            return string.Join("/", parts);
        }

        public static string CreateUserKey(string firebaseUid, params object[] parts)
            => string.Join("/", new object[] { "users", firebaseUid }.Concat(parts));

        /// <summary>
        /// Gives just "users", the parent of every user key.
        /// </summary>
        public static string CreateUserKey() => string.Join("/", new [] { "users" });

        public static string[] ParseKey(string key)
        {
            // Empty segments are dropped, so "a//b/" parses to a and b.
            return key.Split(new[] { '/', }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string GetDirName(string key)
        {
            return Path.Combine(Dir, key);
        }

        private string GetFileName(string key)
        {
            return Path.Combine(Dir, key + fileExt);
        }

        /// <summary>
        /// Lower-casing makes paths that differ only in case share one lock.
        /// </summary>
        private object GetPathLock(string path)
        {
            path = path.ToLowerInvariant();
            return pathLocks.GetOrAdd(path, p => new object());
        }

        /// <summary>
        /// Splits stored file text into hash and content. When no hash trailer is recognised, the
        /// hash is null and the text comes back unchanged.
        /// </summary>
        private static (string, string) GetHash(string str)
        {
            var hashLen = 33; // 32 x hash, 1 x my added CR (or LF)
            if (str is null || str.Length < hashLen)
            {
                return (null, str);
            }

            // str[^33] is the character just before the last 32, and it must be the newline
            // separator.
            if ((str[^hashLen] != HashSep))
            {
                // file doesn't have hash
                return (null, str);
            }

            string hash = str.Substring(str.Length-32, 32);
            // Any character in the last 32 that is not a letter or digit means the trailer is not
            // a hash.
            if (hash.Any(c => !Char.IsLetterOrDigit(c)))
            {
                // file doesn't have hash
                return (null, str);
            }

            // Example: "data\r\n" plus 32 hash characters has length 38. str[^34] is '\r', so 34
            // characters are cut and "data" remains.
            if ((str.Length > hashLen) && str[^(hashLen + 1)] == '\r')
            {
                // file might be updated on windows, add a byte
                hashLen++;
            }

            str = str.Substring(0, str.Length - hashLen);

            return (hash, str);
        }
    }
}
