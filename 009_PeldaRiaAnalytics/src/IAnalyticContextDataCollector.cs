namespace PeldaRia.Analytics
{
    /// <summary>
    /// Gathers the data of one named context and registers it, so it is attached to the events it
    /// applies for until a context of the same name replaces it or it is unregistered.
    /// </summary>
    public interface IAnalyticContextDataCollector
    {
        /// <summary>
        /// The schema version of the context, "1-0-0" unless set.
        /// </summary>
        IAnalyticContextDataCollector WithVersion(string version);

        /// <summary>
        /// Limits the context to the named event; a context limited to none applies to every event.
        /// </summary>
        IAnalyticContextDataCollector WithApplyFor(string eventName);

        IAnalyticContextDataCollector WithParameterValue(string key, object value);

        bool HasParams { get; }

        void Register();
    }
}
