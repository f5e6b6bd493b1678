/*
 * Builds the data of a mobile screen_view self-describing event. Each view is linked to the one
 * passed as previous, so its data also carries that screen's name, id and type. The With methods
 * set fields on the same instance, and Build wraps the data and the given contexts in an
 * Unstructured event.
 */
using System;
using System.Collections.Generic;
using SnowplowTracker.Events;
using SnowplowTracker.Payloads;
using SnowplowTracker.Payloads.Contexts;

namespace PeldaRia.Analytics.Snowplow.NativeEvent
{
    /// <summary>
    /// Snowplow's own mobile screen view event (schema com.snowplowanalytics.mobile/screen_view),
    /// which names the screen shown before it: each view is built from the previous one.
    /// </summary>
    public class MobileScreenView
    {
        private const string Schema = "iglu:com.snowplowanalytics.mobile/screen_view/jsonschema/1-0-0";

        private readonly MobileScreenView previous;

        public MobileScreenView(MobileScreenView previous)
        {
            this.previous = previous;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public Guid Id { get; private set; }

        public MobileScreenView WithName(string name)
        {
            Name = name;
            return this;
        }

        public MobileScreenView WithType(string type)
        {
            Type = type;
            return this;
        }

        public MobileScreenView WithId(Guid id)
        {
            Id = id;
            return this;
        }

        public IEvent Build(List<IContext> contexts)
        {
            // Name is written even when unset, as null, while type is added only when it is set.
            var data = new Dictionary<string, object>
            {
                ["name"] = Name,
                ["id"] = Id.ToString()
            };
            if (Type != null)
            {
                data["type"] = Type;
            }

            if (previous != null)
            {
                // The previous view's fields are read when Build runs, so changes made to it after
                // this view was created still show here.
                data["previousName"] = previous.Name;
                data["previousId"] = previous.Id.ToString();
                if (previous.Type != null)
                {
                    data["previousType"] = previous.Type;
                }
            }

            return new Unstructured()
                .SetCustomContext(contexts)
                .SetEventData(new SelfDescribingJson(Schema, data));
        }
    }
}
