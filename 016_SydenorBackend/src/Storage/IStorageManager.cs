/*
 * Contract for key-addressed string storage under a directory, with deletion, error moving,
 * new-key discovery and sub-key enumeration.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Storage
{
    public interface IStorageManager
    {
        string Dir { get; }
        string LoadString(string key);
        void SaveString(string key, string str);
        void MoveError(string key);
        void Delete(string key);
        void DeleteAll(string key);
	    /// <summary>
	    /// Takes a function that turns an int into a key string, and returns an int.
	    /// </summary>
	    int FindNewKey(Func<int, string> format);
        IEnumerable<string> GetSubKeys(string key, bool searchLeaves = true);
    }
}
