/*
 * Turns analytic events into Snowplow events. Event names found in a lookup table get a native
 * converter, and "screen_view" is the only entry. All other events become unstructured events
 * whose schema is built from the event's name and version. Both paths attach the contexts that the
 * context factory selects for the event name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using PeldaRia.Analytics.Model;
using PeldaRia.Analytics.Snowplow.NativeEvent;
using SnowplowTracker.Events;
using SnowplowTracker.Payloads;
using SnowplowTracker.Payloads.Contexts;
using static PeldaRia.Analytics.Snowplow.BasicSnowplowContextFactory;

namespace PeldaRia.Analytics.Snowplow
{
    [UsedImplicitly]
    public class SnowplowEventProcessor : ISnowplowEventProcessor
    {
        private readonly ISnowplowContextFactory contextFactory;

        /// <summary>
        /// Maps an event name to its converter. Lookup uses the default case-sensitive string
        /// comparison, so the name must match exactly.
        /// </summary>
        private readonly Dictionary<string, Func<AnalyticEvent, IEvent>> nativeEventProcessor;

        private readonly object lastScreenViewLock;
        private MobileScreenView lastScreenView;

        public SnowplowEventProcessor(ISnowplowContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
            nativeEventProcessor = new Dictionary<string, Func<AnalyticEvent, IEvent>>
            {
                { "screen_view", ScreenViewProcessor }
            };
            lastScreenViewLock = new object();
        }

        /// <summary>
        /// Returns null for a null event, which the publisher treats as nothing to track.
        /// </summary>
        public IEvent Process(AnalyticEvent ae)
        {
            if (ae == null)
            {
                return null;
            }

            if (HasNativeEvent(ae.Name))
            {
                return nativeEventProcessor[ae.Name](ae);
            }

            // The event name and version must match a published schema, e.g.
            // "iglu:com.sydenor/login/jsonschema/1-0-0".
            var spSchemaName = $"iglu:com.sydenor/{ae.Name}/jsonschema/{ae.Version}";

            // Parameters go into a new dictionary, so the payload does not share the event's own
            // dictionary.
            return new Unstructured()
                .SetCustomContext(contextFactory.GetCustomContext(ae.Name))
                .SetEventData(new SelfDescribingJson(spSchemaName, new Dictionary<string, object>(ae.Parameters)));
        }

        private bool HasNativeEvent(string name)
        {
            return nativeEventProcessor.ContainsKey(name);
        }

        /// <summary>
        /// Adds an app element context holding only element_type, parent_screen, row_index and
        /// column_index, and skips any that are absent. The event needs element_name and
        /// element_type, which are read as strings and become null for other types. It also needs
        /// an id stored as a boxed Guid, or the unboxing cast throws.
        /// </summary>
        private IEvent ScreenViewProcessor(AnalyticEvent ae)
        {
            var customContexts = contextFactory.GetCustomContext(ae.Name);

            customContexts.Add(CreateAdhocContext("app_element_context",
                ae.Parameters
                    .Where(g =>
                        g.Key == "element_type" ||
                        g.Key == "parent_screen" ||
                        g.Key == "row_index" ||
                        g.Key == "column_index")
                    .ToDictionary(g => g.Key, g => g.Value), "1-0-1"));

            // Each view is built from the previous one. The lock keeps that chain in one order
            // when events arrive on several threads.
            lock (lastScreenViewLock)
            {
                lastScreenView = new MobileScreenView(lastScreenView)
                    .WithName(ae.Parameters["element_name"] as string)
                    .WithType(ae.Parameters["element_type"] as string)
                    .WithId((Guid)ae.Parameters["id"]);

                return lastScreenView.Build(customContexts);
            }
        }
    }
}
