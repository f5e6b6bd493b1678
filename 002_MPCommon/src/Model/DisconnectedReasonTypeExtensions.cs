namespace MPCommon.Model
{
    public static class DisconnectedReasonTypeExtensions
    {
        /// <summary>
        /// A network drop or a redirect is followed by a new connect; every other reason ends the
        /// client.
        /// </summary>
        public static bool IsReconnectReason(this DisconnectedReasonType reason) =>
            reason == DisconnectedReasonType.ByNetwork || reason == DisconnectedReasonType.Redirect;
    }
}
