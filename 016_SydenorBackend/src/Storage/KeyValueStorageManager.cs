/*
 * Implements IStorageManager over a flat key-value store by treating slash-separated keys as a
 * tree. Each parent key P keeps a companion entry "P_items" that holds its direct child names,
 * separated by spaces. SaveString adds a key to every ancestor's list, Delete removes it from its
 * immediate parent's list, and GetSubKeys walks these lists. All public operations lock one static
 * object, and every change ends with Save on the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Storage.KeyValueStorage;
using Caliburn.Micro;

namespace Sydenor.Backend.Storage
{
    public class KeyValueStorageManager : IStorageManager
    {
        /// <summary>
        /// Static, so all instances share this one lock. C# locks are reentrant, which DeleteAll,
        /// Delete and the recursive GetSubKeys rely on when they nest.
        /// </summary>
        private static object keyLockObject = new object();

        private IKeyValueStorage keyStorage;

        /// <summary>
        /// Falls back to the IoC-registered IKeyValueStorage when none is passed.
        /// </summary>
        public KeyValueStorageManager(IKeyValueStorage keyValueStorage = null)
        {
            if (keyValueStorage == null)
            {
                this.keyStorage = IoC.Get<IKeyValueStorage>();
            }
            else
            {
                this.keyStorage = keyValueStorage;
            }
        }

        public string Dir
        {
            get
            {
                // No directory backs this store, so Dir is always null.
                return null;
            }
        }

        /// <summary>
        /// Example: deleting "a/b/c" rewrites "a/b_items" without "c", then removes "a/b/c" and
        /// "a/b/c_items". Entries below the key are not visited here; DeleteAll is the subtree
        /// operation.
        /// </summary>
        public void Delete(string key)
        {
            lock (keyLockObject)
            {
                string[] keys = key.Split('/');
                if (keys.Length > 1)
                {
                    string parentKey = string.Join("/", keys, 0, keys.Length - 1);
                    List<string> items = new List<string>(GetSubKeys(parentKey, false));
                    items.Remove(keys[keys.Length - 1]);
                    this.keyStorage.SetString(parentKey + "_items", string.Join(" ", items));
                }
                this.keyStorage.DeleteKey(key);
                this.keyStorage.DeleteKey(key + "_items");
                this.keyStorage.Save();
            }
        }

        /// <summary>
        /// Recurses into the listed sub keys before deleting the key itself through Delete. ToArray
        /// snapshots the names first, because the deletions rewrite the lists being read.
        /// </summary>
        public void DeleteAll(string key)
        {
            lock (keyLockObject)
            {
                foreach (var subKey in GetSubKeys(key, true).ToArray())
                {
                    DeleteAll(string.Join("/", key, subKey));
                }
                Delete(key);
            }            
        }

        /// <summary>
        /// Probes format(1), format(2) and so on, returning the first number whose key is absent.
        /// Example: with "x/1" and "x/2" present and format i =&gt; "x/" + i, it returns 3. Nothing
        /// is reserved, so the number is free only until another write.
        /// </summary>
        public int FindNewKey(Func<int, string> format)
        {
            lock (keyLockObject)
            {
                int i = 0;
                string key = null;
                do
                {
                    i++;
                    key = format.Invoke(i);
                } while (this.keyStorage.HasKey(key));

                return i;
            }
        }

        /// <summary>
        /// Splits key + "_items" on spaces, dropping empty entries. With searchLeaves, names from
        /// every deeper level are appended after the direct children as bare names, not full paths.
        /// A key without a list yields an empty array.
        /// </summary>
        public IEnumerable<string> GetSubKeys(string key, bool searchLeaves = true)
        {
            lock (keyLockObject)
            {
                if (this.keyStorage.HasKey(key + "_items"))
                {
                    var items = this.keyStorage.GetString(key + "_items").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    List<string> result = new List<string>(items);
                    if (searchLeaves)
                    {
                        foreach (var subKey in items)
                        {
                            result.AddRange(GetSubKeys(string.Join("/", key, subKey), searchLeaves));
                        }
                    }
                    return result;
                }
                return new string[0];
            }
        }

        /// <summary>
        /// Returns null when the key is absent.
        /// </summary>
        public string LoadString(string key)
        {
            lock (keyLockObject)
            {
                if (this.keyStorage.HasKey(key))
                {
                    return this.keyStorage.GetString(key);
                }
                return null;
            }
        }

        /// <summary>
        /// Here an entry with an error is simply deleted, including its name in the parent's list.
        /// </summary>
        public void MoveError(string key)
        {
            Delete(key);
        }

        /// <summary>
        /// Walks from the deepest parent upward. For "a/b/c" it ensures "c" is in "a/b_items" and
        /// "b" is in "a_items", rewriting only the lists that change, then stores the value and
        /// saves. A key with no slash touches no list.
        /// </summary>
        public void SaveString(string key, string str)
        {
            lock (keyLockObject)
            {
                string[] keys = key.Split('/');
                for (int i = keys.Length - 1; i > 0; i--)
                {
                    string parentKey = string.Join("/", keys, 0, i);
                    List<string> items = new List<string>(GetSubKeys(parentKey, false));
                    if (!items.Contains(keys[i]))
                    {
                        items.Add(keys[i]);
                        this.keyStorage.SetString(parentKey + "_items", string.Join(" ", items));
                    }
                }
                this.keyStorage.SetString(key, str);
                this.keyStorage.Save();
            }
        }
    }
}
