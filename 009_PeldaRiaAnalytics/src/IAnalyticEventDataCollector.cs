using System;
using System.Threading.Tasks;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// Gathers the data of one named event and sends it. Each With call returns the collector so
    /// calls chain; a later value for a key replaces the earlier one.
    /// </summary>
    public interface IAnalyticEventDataCollector
    {
        /// <summary>
        /// The schema version of the event, "1-0-0" unless set.
        /// </summary>
        IAnalyticEventDataCollector WithVersion(string version);

        IAnalyticEventDataCollector WithParameterValue(string key, object value);

        /// <summary>
        /// The value is read from the function when the event is sent.
        /// </summary>
        IAnalyticEventDataCollector WithFuncParameter(string key, Func<object> valueFunc);

        /// <summary>
        /// Adds a part to the event's unique id. An event with a unique id is sent at most once:
        /// sending another event of the same name and the same parts sends nothing.
        /// </summary>
        IAnalyticEventDataCollector WithUniqueId(string uniqueIdPart);

        bool HasParams { get; }

        /// <summary>
        /// True when the key is set to a value other than null or an empty string.
        /// </summary>
        bool ContainsAndHasValue(string key);

        Task SendAsync();
    }
}
