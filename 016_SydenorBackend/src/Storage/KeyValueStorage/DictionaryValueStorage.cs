/*
 * Keeps string key-value pairs in memory, optionally loaded from and saved to a JSON file. The
 * constructor reads the file only if a path is given and the file exists; a read or parse failure
 * is logged and leaves the store empty. Changes stay in memory until Save writes the whole
 * dictionary back, and with no path Save does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;
using NLog;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using NLog.Config;

namespace Sydenor.Backend.Storage.KeyValueStorage
{
	public class DictionaryValueStorage : IKeyValueStorage
    {
	    private readonly string filePath;
	    private static readonly ILogger Log = SydenorLogger.GetLogger();

		protected Dictionary<string, string> keyValues = new();

		public DictionaryValueStorage(string filePath = null)
		{
			this.filePath = filePath;
			if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
			{
				try
				{
					var minFile = File.ReadAllText(filePath);
					keyValues = JsonUtils.ToObject<Dictionary<string, string>>(minFile);

				}
				catch(Exception ex)
				{
					Log.Warn(ex,"cannot read user setting data from keyvalue json file");
				}
			}
		}

		public void DeleteKey(string key)
		{
            if (keyValues.ContainsKey(key))
            {
                keyValues.Remove(key);
            }
        }

		/// <summary>
		/// A missing key gives null, the same result as a key stored with a null value.
		/// </summary>
		public string GetString(string key)
		{
			if(keyValues.ContainsKey(key))
			{
				return keyValues[key];
			}
			return null;
		}

		public bool HasKey(string key)
		{
			return keyValues.ContainsKey(key);
		}

		public virtual void Save()
        {
	        if (!string.IsNullOrEmpty(filePath))
	        {
		        var minFile = JsonUtils.ToJSON(keyValues);
		        File.WriteAllText(filePath, minFile);
	        }
        }

		public void SetString(string key, string value)
		{
			keyValues[key] = value;
        }
    }
}
