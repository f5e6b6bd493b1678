// Stand-in for SnowplowTracker.Tracker (the Snowplow tracker, not served on NuGet): turns each
// tracked event into a tracker protocol payload (the event's fields, the tracker's namespace, app id
// and platform, the subject's fields, and its contexts with the session's client_session context)
// and hands it to the emitter. Events are taken only between StartEventTracking and
// StopEventTracking. With synchronous set, Track returns when the emitter has sent the event; with
// logPayloads, each payload is written to the tracker's log.
using System;
using System.Collections.Generic;
using System.Linq;
using SnowplowTracker.Emitters;
using SnowplowTracker.Enums;
using SnowplowTracker.Events;
using SnowplowTracker.Payloads;

namespace SnowplowTracker
{
    public class Tracker
    {
        /// <summary>
        /// This stub always sends this fixed tv value, where the Snowplow tracker sends its own
        /// version.
        /// </summary>
        private const string TrackerVersion = "cs-standin-1.0";
        private const string ContextsSchema = "iglu:com.snowplowanalytics.snowplow/contexts/jsonschema/1-0-1";

        private readonly object trackerLock = new object();
        private readonly IEmitter emitter;
        private readonly string trackerNamespace;
        private readonly string appId;
        private readonly DevicePlatforms platform;
        private readonly bool base64Encoded;
        private readonly bool synchronous;
        private readonly bool logPayloads;
        private Subject subject;
        private Session session;
        private bool tracking;

        public Tracker(IEmitter emitter, string trackerNamespace, string appId, Subject subject, Session session,
            DevicePlatforms platform, bool base64Encoded, bool synchronous, bool logPayloads)
        {
            this.emitter = emitter ?? throw new ArgumentNullException(nameof(emitter));
            this.trackerNamespace = trackerNamespace;
            this.appId = appId;
            this.subject = subject;
            this.session = session;
            this.platform = platform;
            this.base64Encoded = base64Encoded;
            this.synchronous = synchronous;
            this.logPayloads = logPayloads;
        }

        public void StartEventTracking()
        {
            lock (trackerLock)
            {
                if (tracking)
                    return;
                tracking = true;
                emitter.Start();
                session?.StartChecker();
            }
        }

        public void StopEventTracking()
        {
            lock (trackerLock)
            {
                if (!tracking)
                    return;
                tracking = false;
                session?.StopChecker();
                emitter.Stop();
            }
        }

        public void SetSubject(Subject newSubject)
        {
            lock (trackerLock)
            {
                subject = newSubject;
            }
        }

        public void SetSession(Session newSession)
        {
            lock (trackerLock)
            {
                session?.StopChecker();
                session = newSession;
                if (tracking)
                    session?.StartChecker();
            }
        }

        public void Track(IEvent newEvent)
        {
            if (newEvent == null)
                throw new ArgumentNullException(nameof(newEvent));

            Dictionary<string, string> payload;
            lock (trackerLock)
            {
                if (!tracking)
                {
                    Log.Warn("Event not tracked: tracking is stopped");
                    return;
                }

                payload = newEvent.GetPayload(base64Encoded);
                payload["tv"] = TrackerVersion;
                payload["tna"] = trackerNamespace;
                payload["aid"] = appId;
                payload["p"] = platform.ToProtocolValue();
                if (subject != null)
                {
                    foreach (var field in subject.Fields)
                        payload[field.Key] = field.Value;
                }

                var contexts = newEvent.GetContexts().Where(c => c != null).ToList();
                if (session != null)
                    contexts.Add(session.GetSessionContext());
                if (contexts.Count > 0)
                {
                    var contextsJson = new SelfDescribingJson(ContextsSchema,
                        contexts.Select(c => c.GetJson().GetDictionary()).ToList()).ToString();
                    payload[base64Encoded ? "cx" : "co"] = base64Encoded ? PayloadJson.Base64Url(contextsJson) : contextsJson;
                }
            }

            if (logPayloads)
                Log.Debug("Tracked: " + PayloadJson.Serialize(payload));

            emitter.Add(payload);
            if (synchronous)
                emitter.FlushAsync().Wait();
        }
    }
}
