using System;
using System.IO;

namespace SoldeTia.Bff.Client
{
    /// <summary>
    /// Settings shared by the factory, every feature client and every operation. BffUrlHost must be
    /// non-empty or the factory throws. The serialization and deserialization functions are called
    /// without a null check, so a request with a body or a reply that gets deserialized needs them
    /// set.
    /// </summary>
    public class BffClientOptions
    {
        /// <summary>
        /// Host name of the Bff.
        /// </summary>
        public string BffUrlHost { get; set; }

        /// <summary>
        /// Whether the Firebase UID of the logged in user is passed through "X-Firebase-UID" header
        /// </summary>
        public bool SendFirebaseUidViaHeader { get; set; }

        /// <summary>
        /// The logger to log the failures.
        /// </summary>
        public IBffClientLogger Logger { get; set; }

        /// <summary>
        /// The custom Deserializer for response content.
        /// </summary>
        public Func<Stream, Type, object> DeserializationFunc { get; set; }

        /// <summary>
        /// The custom Serializer for request content.
        /// </summary>
        public Func<object, string> SerializationFunc { get; set; }

        /// <summary>
        /// The default BFF request timeout, after which requests are cancelled
        /// </summary>
        public TimeSpan DefaultRequestTimeout { get; set; } = TimeSpan.FromSeconds(30);
    }
}
