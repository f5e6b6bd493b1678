using System;

namespace MPCommon
{
    /// <summary>
    /// Fixed values of the multiplayer client: the protocol version it speaks and the intervals it
    /// sends at.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// The protocol version written into the connect request and used for every message body.
        /// Version 4 is the newest the messages know (it adds the event start time).
        /// </summary>
        public const uint ProtocolVersion = 4;

        /// <summary>
        /// At most one riders info request per this window on one connection.
        /// </summary>
        public static readonly TimeSpan SendRidersInfoTimeout = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Own rider info is sent at most once per this interval (the sending buffer keeps the
        /// newest one).
        /// </summary>
        public static readonly TimeSpan RiderInfoSendingInterval = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Own runtime data (and race splits) go out once per this interval while connected.
        /// </summary>
        public static readonly TimeSpan RuntimeDataSendInterval = TimeSpan.FromSeconds(1);

        /// <summary>
        /// After a network drop or a redirect, a new connect is tried at most once per this
        /// interval.
        /// </summary>
        public static readonly TimeSpan ReconnectInterval = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Debug logging of the multiplayer traffic; the app sets it from its own settings.
        /// </summary>
        public static bool Debug { get; set; }
    }
}
