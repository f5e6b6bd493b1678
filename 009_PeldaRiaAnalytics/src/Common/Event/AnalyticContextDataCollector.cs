/*
 * Builds one named context from chained With calls, and on Register copies its version, parameters
 * and event names into a pooled AnalyticContext that it hands to the data registration. The
 * collector keeps its own data and Register never clears it, so each call registers a fresh pooled
 * copy of the same values. A later value for a key replaces the earlier one.
 */
using System.Collections.Generic;

namespace PeldaRia.Analytics.Common.Event
{
    /// <summary>
    /// The data of one named context; Register hands a context from the pool to the data
    /// registration.
    /// </summary>
    public class AnalyticContextDataCollector : IAnalyticContextDataCollector
    {
        private const string DefaultVersion = "1-0-0";

        private readonly string contextName;
        private readonly IAnalyticContextPool contextPool;
        private readonly IAnalyticDataRegistration dataRegistration;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly HashSet<string> applyForEvents = new HashSet<string>();
        private string version = DefaultVersion;

        public AnalyticContextDataCollector(string contextName, IAnalyticContextPool contextPool,
            IAnalyticDataRegistration dataRegistration)
        {
            this.contextName = contextName;
            this.contextPool = contextPool;
            this.dataRegistration = dataRegistration;
        }

        public IAnalyticContextDataCollector WithVersion(string contextVersion)
        {
            version = contextVersion;
            return this;
        }

        public IAnalyticContextDataCollector WithApplyFor(string eventName)
        {
            applyForEvents.Add(eventName);
            return this;
        }

        public IAnalyticContextDataCollector WithParameterValue(string key, object value)
        {
            parameters[key] = value;
            return this;
        }

        public bool HasParams => parameters.Count > 0;

        public void Register()
        {
            // Keys are written by assignment and event names are merged with UnionWith, so nothing
            // here removes leftovers; the registration holds only this collector's data because
            // Get gives an empty context.
            var context = contextPool.Get();
            context.Name = contextName;
            context.Version = version;
            foreach (var parameter in parameters)
            {
                context.Parameters[parameter.Key] = parameter.Value;
            }

            // The context now belongs to the registration, and the collector keeps no reference to
            // it.
            context.ApplyForEvents.UnionWith(applyForEvents);
            dataRegistration.RegisterContext(context);
        }
    }
}
