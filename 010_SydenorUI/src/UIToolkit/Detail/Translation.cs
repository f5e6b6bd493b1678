/*
 * Gathers the event detail screen's translation keys in one place, so callers pass a
 * compile-checked constant instead of a string literal. Because nameof yields the identifier,
 * renaming a constant also changes its key, and the translation tables must be changed with it.
 */
namespace Sydenor.UI.UIToolkit.Detail
{
    /// <summary>
    /// Translation keys of the event detail screen: each constant holds its own name, the key I18n looks up.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// As a const, the value is copied into each caller at compile time; for example, this one
        /// is the string "EventDetailHeaderAllTrainersText".
        /// </summary>
        public const string EventDetailHeaderAllTrainersText = nameof(EventDetailHeaderAllTrainersText);
        public const string EventDetailHeaderPrivateTitle = nameof(EventDetailHeaderPrivateTitle);
        public const string EventDetailHeaderSmartTrainersText = nameof(EventDetailHeaderSmartTrainersText);
        public const string EventDetailNoDraftingTag = nameof(EventDetailNoDraftingTag);
        public const string EventDetailTimeSynchronizationFailed = nameof(EventDetailTimeSynchronizationFailed);
        public const string EventErrorMessage = nameof(EventErrorMessage);
        public const string EventInvitationTileInvitationTag = nameof(EventInvitationTileInvitationTag);
        public const string EventJoinApiErrorMessage = nameof(EventJoinApiErrorMessage);
        public const string EventJoinErrorMessage = nameof(EventJoinErrorMessage);
        public const string EventPasswordWrongErrorMessage = nameof(EventPasswordWrongErrorMessage);
        public const string EventRegistrationClosedErrorMessage = nameof(EventRegistrationClosedErrorMessage);
        public const string EventTileTypeGroupRideTag = nameof(EventTileTypeGroupRideTag);
        public const string EventTileTypeRaceTag = nameof(EventTileTypeRaceTag);
        public const string EventTooLateToJoinErrorMessage = nameof(EventTooLateToJoinErrorMessage);
        /// <summary>
        /// These two keys carry no event prefix, as their names show.
        /// </summary>
        public const string JoinedTag = nameof(JoinedTag);
        public const string OfficialTag = nameof(OfficialTag);
    }
}
