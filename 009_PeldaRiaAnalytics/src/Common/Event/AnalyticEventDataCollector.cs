/*
 * Gathers one event's version, fixed values, value functions and unique-id parts. SendAsync merges
 * the values into a new dictionary and passes it with the rest to the event manager, which drops
 * repeats and publishes. Sending leaves the collector unchanged, so the same instance can be sent
 * again, and each send calls the functions anew.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PeldaRia.Analytics.Common.Event
{
    /// <summary>
    /// The data of one named event, sent through the event manager. Function parameters are read
    /// at each send, so the collector can be sent again with fresh values.
    /// </summary>
    public class AnalyticEventDataCollector : IAnalyticEventDataCollector
    {
        private const string DefaultVersion = "1-0-0";

        private readonly AnalyticEventManager eventManager;
        private readonly string eventName;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, Func<object>> funcParameters = new Dictionary<string, Func<object>>();
        private readonly List<string> uniqueIdParts = new List<string>();
        private string version = DefaultVersion;

        public AnalyticEventDataCollector(string eventName, AnalyticEventManager eventManager)
        {
            this.eventName = eventName;
            this.eventManager = eventManager;
        }

        public IAnalyticEventDataCollector WithVersion(string eventVersion)
        {
            version = eventVersion;
            return this;
        }

        public IAnalyticEventDataCollector WithParameterValue(string key, object value)
        {
            // A key lives in only one of the two dictionaries, so a fixed value replaces an
            // earlier function for that key; WithFuncParameter does the reverse.
            funcParameters.Remove(key);
            parameters[key] = value;
            return this;
        }

        public IAnalyticEventDataCollector WithFuncParameter(string key, Func<object> valueFunc)
        {
            parameters.Remove(key);
            funcParameters[key] = valueFunc;
            return this;
        }

        public IAnalyticEventDataCollector WithUniqueId(string uniqueIdPart)
        {
            // Parts keep call order and repeats. The manager joins them in this order, so parts
            // "a" then "b" give a different key than "b" then "a".
            uniqueIdParts.Add(uniqueIdPart);
            return this;
        }

        public bool HasParams => parameters.Count > 0 || funcParameters.Count > 0;

        public bool ContainsAndHasValue(string key)
        {
            object value;
            if (parameters.TryGetValue(key, out var set))
            {
                value = set;
            }
            else if (funcParameters.TryGetValue(key, out var func))
            {
                // Checking a function parameter calls the function, apart from the call that
                // SendAsync makes later.
                value = func();
            }
            else
            {
                return false;
            }

            // Example: 0, false or " " count as values, while null and "" do not.
            return value != null && !(value is string text && text.Length == 0);
        }

        public Task SendAsync()
        {
            // The copy leaves the stored values untouched. Function results only add keys, because
            // no key is in both dictionaries.
            var values = new Dictionary<string, object>(parameters);
            foreach (var func in funcParameters)
            {
                values[func.Key] = func.Value();
            }

            return eventManager.SendAsync(eventName, version, uniqueIdParts, values);
        }
    }
}
