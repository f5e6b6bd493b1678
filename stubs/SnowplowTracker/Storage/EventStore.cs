// Stand-in for SnowplowTracker.Storage.EventStore (the Snowplow tracker, not served on NuGet): keeps
// events in a file, one "id<TAB>payload" line each, so events not yet sent survive a restart. With
// inDataFolder the file lies in the app's persistent data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace SnowplowTracker.Storage
{
    public class EventStore : IStore
    {
        private readonly string path;
        private readonly List<KeyValuePair<long, string>> events = new List<KeyValuePair<long, string>>();
        private long nextId;

        public EventStore(string fileName, bool inDataFolder)
        {
            path = inDataFolder ? Path.Combine(Application.persistentDataPath, fileName) : Path.GetFullPath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!File.Exists(path))
                return;

            foreach (var line in File.ReadAllLines(path))
            {
                var tab = line.IndexOf('\t');
                if (tab > 0 && long.TryParse(line.Substring(0, tab), out var id))
                {
                    events.Add(new KeyValuePair<long, string>(id, line.Substring(tab + 1)));
                    nextId = Math.Max(nextId, id);
                }
            }
        }

        public int Count
        {
            get
            {
                lock (events)
                {
                    return events.Count;
                }
            }
        }

        public void AddEvent(string payload)
        {
            lock (events)
            {
                var entry = new KeyValuePair<long, string>(++nextId, payload);
                events.Add(entry);
                File.AppendAllText(path, entry.Key + "\t" + entry.Value + "\n");
            }
        }

        public List<KeyValuePair<long, string>> GetEvents(int count)
        {
            lock (events)
            {
                return events.Take(count).ToList();
            }
        }

        public void DeleteEvents(IEnumerable<long> ids)
        {
            var idSet = new HashSet<long>(ids);
            lock (events)
            {
                if (events.RemoveAll(e => idSet.Contains(e.Key)) > 0)
                    File.WriteAllLines(path, events.Select(e => e.Key + "\t" + e.Value));
            }
        }
    }
}
