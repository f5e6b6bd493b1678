using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
    /// <summary>
    /// Provides access to Bff provided APIs related to Miscellaneous operations.
    /// </summary>
    public interface IBffMiscClient
    {
        /// <summary>
        /// Retrieves the parameters for classic trainers provided by Bff.
        /// </summary>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns></returns>
        Task<ClassicTrainerParametersContractData[]> GetClassicTrainersParametersAsync(CancellationToken ct = default);

        /// <summary>
        /// Get hints for settings screens
        /// </summary>
        /// <param name="ct">If there is need to cancel the request</param>
        /// <returns>>Hints for settings screens.</returns>
        Task<System.Collections.Generic.List<SettingsHintContractData>> GetSettingsHintsAsync(CancellationToken ct = default);

        /// <summary>
        /// Get "What's new" article for specified version.
        /// </summary>
        /// <param name="version">Version to check for "What's new" article.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>Array of "What's new" items.</returns>
        Task<System.Collections.Generic.List<WhatsNewContractData>> GetWhatsNewAsync(string version, CancellationToken ct = default);

        /// <summary>
        /// Pings Bff using the provided timeout.
        /// </summary>
        /// <param name="timeoutInSeconds">Request timeout in seconds.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task PingAsync(double timeoutInSeconds, CancellationToken ct = default);

        /// <summary>
        /// Gets the signed URL and required headers for performance measurement upload.
        /// </summary>
        /// <param name="body">The request body containing filename, fileSize, and rpm.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Signed URL and required headers for performance measurement upload.</returns>
        Task<PerformanceMeasurementSignedUrlContractData> GetPerformanceMeasurementSignedUrlAsync(PerformanceMeasurementSignedUrlRequestBody body, CancellationToken ct = default);

        /// <summary>
        /// Reports an app action to Bff.
        /// </summary>
        /// <param name="action">The app action to report.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task ReportAppActionAsync(AppAction action, CancellationToken ct = default);
    }

    /// <summary>
    /// Provides access to Bff provided APIs related to events.
    /// </summary>
    public interface IBffEventsClient
    {
		/// <summary>
		/// Gets information about events.
		/// </summary>
		/// <param name="content">Type of events content to retrieve.</param>
		/// <param name="offset">Pagination offset.</param>
		/// <param name="limit">Pagination limit.</param>
		/// <param name="ct">Cancellation token.</param>
		/// <returns>Information about events.</returns>
		Task<System.Collections.Generic.List<EventContractData>> GetEventsAsync(GetEventsContentType content, int? offset, int? limit, CancellationToken ct = default);

        /// <summary>
        /// Gets a collection of events based on optional search criteria
        /// </summary>
        /// <param name="searchQuery">Search query (will be applied to event title and subtitle)</param>
        /// <param name="fromDateTime">Start date</param>
        /// <param name="toDateTime">End date</param>
        /// <param name="raceOnly">Filter by event type == race</param>
        /// <param name="groupRideOnly">Filter by event type == group ride</param>
        /// <param name="excludeNonOfficial">Exclude event templates && rides on</param>
        /// <param name="excludeNonJoined">Exclude events, which can be joined</param>
        /// <param name="smartTrainersOnly">Filter events that can be joined with smart trainers</param>
        /// <param name="nonDraftingOnly">Filter events that allow drafting</param>
        /// <param name="createdBy">Filter by event organizer's email address</param>
        /// <param name="includeFriendsEvents">Include events that my friends joined</param>
        /// <param name="includeMyEvents">Include events that I joined</param>
        /// <param name="offset">Paging offset</param>
        /// <param name="limit">Paging limit</param>
        /// <param name="sort">Sort by</param>
        /// <param name="order">Order by</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Information about events.</returns>
        Task<SearchWrapperContractData> SearchEventsAsync(string searchQuery = null, DateTime? fromDateTime = null, DateTime? toDateTime = null,
            bool raceOnly = false, bool groupRideOnly = false, bool excludeNonOfficial = false, bool excludeNonJoined = false,
            bool smartTrainersOnly = false, bool nonDraftingOnly = false, string createdBy = null, bool includeFriendsEvents = false,
            bool includeMyEvents = false, int? offset = null, int? limit = null, string sort = null, string order = null,
            CancellationToken ct = default);

        /// <summary>
        /// Gets basic earliest upcoming event data
        /// </summary>
        /// <param name="eventSessionId">Event ID/registration ID</param>
        /// <param name="force">Force reload - usefull when the event data did not find</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>Information about earliest event with basic data.</returns>
        Task<EventDetailContractData> GetEventAsync(string eventSessionId, bool force = false, CancellationToken ct = default);

        /// <summary>
        /// Gets the start list of the event with the provided ID
        /// </summary>
        /// <param name="eventSessionId">Event ID/registration ID</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>Event start list</returns>
        Task<System.Collections.Generic.List<EventRiderData>> GetEventStartListAsync(string eventSessionId, CancellationToken ct = default);

        /// <summary>
        /// Ask for registration to the event with the provided ID
        /// </summary>
        /// <param name="eventSessionId">Event ID/registration ID</param>
        /// <param name="passphrase">Registration passphrase</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns></returns>
        Task<EventDetailContractData> RegisterToEventAsync(string eventSessionId, string passphrase = null, CancellationToken ct = default);

        /// <summary>
        /// Ask for unregistration from the event with the provided ID
        /// </summary>
        /// <param name="eventSessionId">Event ID/registration ID</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns></returns>
        Task<EventDetailContractData> UnregisterFromEventAsync(string eventSessionId, CancellationToken ct = default);

        /// <summary>
        /// Get specific invitation by unique ID.
        /// </summary>
        /// <param name="invitationId">Unique invitation ID</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task<EventInvitationDetailContractData> GetEventInvitationAsync(string invitationId, CancellationToken ct = default);

        /// <summary>
        /// Gets all invitations to events sorted by creation date in descending order.
        /// </summary>
        /// <param name="offset">Paging offset</param>
        /// <param name="limit">Paging limit</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task<System.Collections.Generic.List<EventInvitationContractData>> GetEventInvitationsAsync(int? offset, int? limit, CancellationToken ct = default);

        /// <summary>
        /// Rejects the invitation to event with the provided ID.
        /// </summary>
        /// <param name="invitationId">Invitation ID</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task<bool> RejectEventInvitationAsync(string invitationId, CancellationToken ct = default);

        /// <summary>
        /// Gets number of invitations.
        /// </summary>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Response with invitation count.</returns>
        Task<int> GetEventInvitationsCountAsync(CancellationToken ct = default);
    }

    /// <summary>
    /// Provides access to Bff provided APIs related to notifications.
    /// </summary>
    public interface IBffNotificationsClient
    {
        /// <summary>
        /// Gets the list of notifications for the user's session.
        /// </summary>
        /// <param name="sessionId">Authenticated user's session Id.</param>
        /// <param name="createdBefore">Get notifications created before this time.</param>
        /// <param name="offset">Get notifications with offset.</param>
        /// <param name="limit">Get notifications with limit.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>List of notifications</returns>
        Task<System.Collections.Generic.List<NotificationContractData>> GetNotificationsHistoryAsync(string sessionId, DateTime createdBefore, int offset, int limit, CancellationToken ct = default);

        /// <summary>
        /// Gets the list of unseen notifications for the user's session.
        /// </summary>
        /// <param name="sessionId">Authenticated user's session Id.</param>
        /// <param name="sessionStart">Optional. Will get the notifications for specified session start (initialization) time.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>List of notifications</returns>
        Task<System.Collections.Generic.List<NotificationContractData>> GetLatestNotificationsAsync(string sessionId, DateTime? sessionStart = null, CancellationToken ct = default);

        /// <summary>
        /// Marks the notification as seen.
        /// </summary>
        /// <param name="notificationIds">List of notificaton ids</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task SetNotificationsAsSeenAsync(string[] notificationIds, CancellationToken ct = default);

        /// <summary>
        /// Sets the impression for notification.
        /// </summary>
        /// <param name="notificationId">Notificaton id</param>
        /// <param name="impression">Impression to set <see cref="NotificationImpressionContractData"/></param>
        /// <param name="ct">If there is need to cancel the request.</param>
        Task SetNotificationImpressionAsync(string notificationId, NotificationImpressionContractData impression, CancellationToken ct = default);
    }

    /// <summary>
    /// Represents a client that provides access to the long term challenge endpoints of the Bff API.
    /// </summary>
    public interface IBffLongTermChallengeClient
    {
        /// <summary>
        /// User might take part in only one Long Term Challenge at a time
        /// Endpoint returns Active Long Term Challenge (if any) or Last completed one.
        /// </summary>
        Task<LongTermChallengeContractData> GetAsync(CancellationToken ct = default);
        /// <summary>
        /// Return list of Long Term Challenges that user can register for.
        /// </summary>
        Task<System.Collections.Generic.IEnumerable<LongTermChallengeContractData>> GetListAsync(CancellationToken ct = default);
        /// <summary>
        /// Registers user into a Long Term Challenge based on the ID from the query.
        /// User sees only the information for 1 Long Term Challenge (described below)
        /// Users can register solely for one challenge and only for the current season of the challenge.
        /// </summary>
        Task<LongTermChallengeUserContractData> RegisterWithIdAsync(string longTermChallengeId, CancellationToken ct = default);

    }

    /// <summary>
    /// return a user's achievements.
    /// </summary>
    public interface IBffAchievementClient
    {
        /// <summary>
        /// Retrieves the user's achievements with fallback for any missing achievements. This method ensures that all entries used to
        /// display the Achievements UI are available in the UI, even if they are not present in Track Manager. When a fallback
        /// achievement is present, its unlockedAt value is null unless selected achievements are passed in the request model.
        /// </summary>
        /// <returns>
        /// A response model containing a list of the user's achievements with fallback achievements. For each achievement, its
        /// achievement type, its name, level information, and the timestamp at which it was to that level are present.
        /// </returns>
        Task<AchievementContractData[]> GetUserAchievementsAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves the user's achievement progress by country.
        /// </summary>
        /// <returns>
        /// A response model containing the user's achievement progress by country.
        /// </returns>
        Task<AchievementCountryProgressContractData> GetUserAchievementsCountryProgressAsync(CancellationToken ct = default);

    }

    /// <summary>
    /// Provides access to Bff provided APIs related to avatars.
    /// </summary>
    public interface IBffAvatarClient
    {
        /// <summary>
        /// Retrieves user's avatar from BFF.
        /// </summary>
        /// <returns>User's avatar info from BFF with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<UserAvatarContractData>> GetUserAvatarSetup(string userId, CancellationToken ct = default);

        /// <summary>
        /// Retrieves the list of genders available for creating user's avatar.
        /// </summary>
        /// <returns>List of genders with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarGendersContractData>> GetGendersAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves all avatar parts.
        /// </summary>
        /// <returns>List of avatar parts with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AllAvatarPartsContractData>> GetPartsAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar part categories belonging to the specified avatar part.
        /// </summary>
        /// <param name="partId">ID of the avatar part for which to retrieve the detail</param>
        /// <returns>List of avatar part categories with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarItemDetailContractData>> GetPartDetailAsync(string partId, CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar part categories. Each category has a list of types, these types will include categories.
        /// </summary>
        /// <returns>List of avatar part categories with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarCategoriesContractData>> GetPartCategoriesAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar parts in the specified category.
        /// </summary>
        /// <param name="category"> Value of the category for which to retrieve avatar parts.</param>
        /// <returns>List of avatar parts within the specified category with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarCategoryPartsContractData>> GetCategoryPartsAsync(string category, CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar part types in each category. Each type has a list of corresponding avatar parts.
        /// </summary>
        /// <returns>List of avatar part types in each category with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarCategoryTypesContractData>> GetCategoryTypesAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar presets.
        /// </summary>
        /// <returns>List of avatar presets with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarPresetsContractData>> GetPresetsAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar parts belonging to the specified avatar preset.
        /// </summary>
        /// <param name="presetId">Id of the avatar preset for which to retrieve the detail</param>
        /// <returns>List of avatar parts belonging to the specified avatar preset with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarItemDetailContractData>> GetPresetDetailAsync(string presetId, CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of presets available to the user.
        /// </summary>
        /// <returns>List presets belonging to the specified avatar preset with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarUserPresetsContractData>> GetAvailablePresetsAsync(CancellationToken ct = default);

        /// <summary>
        /// Retrieves a list of avatar parts and avatar presets marked as user's favourites.
        /// </summary>
        /// <returns>List of avatar parts and avatar presets marked as user's favourites with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarUserFavouritesContractData>> GetFavouritesAsync(CancellationToken ct = default);

        /// <summary>
        /// Adds an avatar part to user's favourites.
        /// </summary>
        /// <param name="partId">Id of the avatar part to be added to user's favourites</param>
        Task AddFavouritePartAsync(string partId, CancellationToken ct = default);

        /// <summary>
        /// Removes an avatar part from user's favourites.
        /// </summary>
        /// <param name="partId">Id of the avatar part to be removed from user's favourites</param>
        Task RemoveFavouritePartAsync(string partId, CancellationToken ct = default);

        /// <summary>
        /// Adds an avatar preset to user's favourites.
        /// </summary>
        /// <param name="presetId">Id of the avatar part to be added to user's favourites</param>
        Task AddFavouritePresetAsync(string presetId, CancellationToken ct = default);

        /// <summary>
        /// Removes an avatar preset from user's favourites.
        /// </summary>
        /// <param name="presetId">Id of the avatar part to be removed from user's favourites</param>
        Task RemoveFavouritePresetAsync(string presetId, CancellationToken ct = default);

        /// <summary>
        /// Creates an avatar preset for the user.
        /// </summary>
        /// <param name="body">Contains avatar preset structured according to the avatar parts and preset index</param>
        /// <returns>Returns the ID of the newly created preset</returns>
        Task<string> CreateCustomPresetAsync(CustomAvatarPresetRequestBody body, CancellationToken ct = default);

        /// <summary>
        /// Saves the user's avatar setup.
        /// </summary>
        /// <param name="requestBody">Contains the avatar setup to save</param>
        /// <returns>Returns the saved avatar with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<UserAvatarContractData>> SaveUserAvatarSetup(SaveAvatarSetupRequestBody requestBody, CancellationToken ct = default);

        /// <summary>
        ///  Retrieves a list of avatar presets created by the user.
        /// </summary>
        /// <returns>List of avatar presets created by the user with ETag, LastModified and ContentSize properties</returns>
        Task<ContractWithHttpMetadataWrapper<AvatarCreatedPresetsContractData>> GetCreatedPresetsAsync(CancellationToken ct = default);

        /// <summary>
        /// Overwrites the contents of an avatar preset created by the user.
        /// </summary>
        /// <param name="presetId"> Id of avatar preset to overwrite</param>
        Task UpdateCreatedPresetAsync(string presetId, CustomAvatarPresetRequestBody body, CancellationToken ct = default);

        /// <summary>
        /// Deletes an avatar preset created by the user.
        /// </summary>
        /// <param name="presetId"> Id of avatar preset to delete</param>
        Task DeleteCreatedPresetAsync(string presetId, CancellationToken ct = default);

    }

    /// <summary>
    /// Provides access to Bff provided APIs related to challenges.
    /// </summary>
    public interface IBffChallengeClient
    {
        /// <summary>
        /// Returns a challenge whose id matches the one in the query.
        /// </summary>
        /// <param name="id">Challenge id</param>
        /// <returns>Information about challenge</returns>
        Task<ChallengeContractData> GetDetailAsync(string id, CancellationToken ct = default);

        /// <summary>
        /// Returns a list of current challenges.
        /// </summary>
        /// <param name="requestParam">Request params</param>
        /// <returns>Information about challenges</returns>
        Task<PagedListResponse<ChallengeContractData>> GetListAsync(GetChallengesRequestContract requestParam, CancellationToken ct = default);

        /// <summary>
        /// Registers player for challenge.
        /// </summary>
        /// <param name="id">Challenge id</param>
        /// <returns></returns>
        Task<ChallengeContractData> RegisterAsync(string id, CancellationToken ct = default);

        /// <summary>
        /// Unregisters player for challenge.
        /// </summary>
        /// <param name="id">Challenge id</param>
        /// <returns></returns>
        Task<ChallengeContractData> UnregisterAsync(string id, CancellationToken ct = default);
    }

    /// <summary>
    /// Provides access to Bff provided APIs related to club challenges.
    /// </summary>
    public interface IBffClubChallengeClient
    {
        /// <summary>
        /// Returns a list of club challenges based on filtering and sorting.
        /// </summary>
        /// <param name="challengeIds">Comma-separated challenge IDs for retrieval. Can be sent multiple times.</param>
        /// <param name="state">Current club challenge state value.</param>
        /// <param name="sortBy">Comma-separated values specifying ways to sort the retrieved items. Each item has a sort field and expected sort order. Can be sent multiple times.</param>
        /// <param name="sortOrder">Comma-separated order values. Each item corresponds to the respective item in a multiple sortBys. Can be sent multiple times.</param>
        /// <param name="offset">Cursor specifying how many items to skip in retrieved list.</param>
        /// <param name="limit">Pagination limit.</param>
        /// <returns>List of club challenges.</returns>
        Task<System.Collections.Generic.List<ClubChallengeContractData>> GetClubChallengesAsync(string challengeIds = null, ClubChallengeState? state = null, string sortBy = null, string sortOrder = null, int? offset = null, int? limit = null, CancellationToken ct = default);

        /// <summary>
        /// Gets a club challenge by its unique identifier.
        /// </summary>
        /// <param name="id">The unique identifier of the club challenge.</param>
        /// <returns>Information about club challenge.</returns>
        Task<ClubChallengeContractData> GetClubChallengeAsync(string id, CancellationToken ct = default);

        /// <summary>
        /// Gets a club challenge details.
        /// </summary>
        /// <param name="id">The unique identifier of the club challenge.</param>
        /// <returns>Details about club challenge.</returns>
        Task<ClubChallengeDetailContractData> GetClubChallengeDetailAsync(string id, CancellationToken ct = default);

        /// <summary>
        /// Gets a club challenge leaderboard.
        /// </summary>
        /// <param name="challengeId">Id of the club challenge for which to retrieve the leaderboard.</param>
        /// <param name="offset">Cursor specifying how many items to skip in retrieved list.</param>
        /// <param name="limit">Pagination limit.</param>
        /// <returns>Club challenge leaderboard overview.</returns>
        Task<ClubChallengeLeaderboardContractData> GetClubChallengeLeaderboardAsync(string challengeId, int? offset = null, int? limit = null, CancellationToken ct = default);

        /// <summary>
        /// Sends locked items for the club challenge.
        /// </summary>
        /// <param name="challengeId">The unique identifier of the club challenge.</param>
        /// <param name="lockedItems">Array of locked items.</param>
        Task SendClubChallengeLockedItemsAsync(string challengeId, LockedItemsRequestBody lockedItems, CancellationToken ct = default);

        /// <summary>
        /// Sends unlocked items for the club challenge.
        /// </summary>
        /// <param name="challengeId">The unique identifier of the club challenge.</param>
        /// <param name="lockedItems">Array of locked items.</param>
        Task SendClubChallengeUnlockedItemsAsync(string challengeId, LockedItemsRequestBody lockedItems, CancellationToken ct = default);

        /// <summary>
        /// Marks the items lockdown for the club challenge as done.
        /// </summary>
        /// <param name="challengeId">The unique identifier of the club challenge.</param>
        Task SendClubChallengeItemsLockingCompleteAsync(string challengeId, CancellationToken ct = default);

        /// <summary>
        /// Sends poke to the club challenge.
        /// </summary>
        /// <param name="challengeId">The unique identifier of the club challenge.</param>
        /// <param name="poke">Poke.</param>
        Task SendClubChallengePokeAsync(string challengeId, ClubChallengePokeRequestBody poke, CancellationToken ct = default);
    }

    /// <summary>
    /// Provides access to Bff provided APIs related to contents.
    /// </summary>
    public interface IBffContentClient
    {
        /// <summary>
        /// Gets the new avatar parts content.
		/// <para/>
		/// If lastDaysCount set (greater than 0) result content will contain avatar parts items published in last lastDaysCount days.
        /// </summary>
        /// <param name="limit">Paging limit</param>
        /// <param name="lastDaysCount">Content publish date limit</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with new avatar parts.</returns>
        Task<NewContentListContractData<AvatarPartItemContractData>> GetNewAvatarPartsContentAsync(int? limit = null, int? lastDaysCount = null, CancellationToken ct = default);

        /// <summary>
        /// Gets the new events content.
        /// <para/>
        /// If lastDaysCount set (greater than 0) result content will contain events items published in last lastDaysCount days.
		/// <para/>
        /// </summary>
        /// <param name="limit">Paging limit</param>
        /// <param name="lastDaysCount">Content publish date limit</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with new events items.</returns>
        Task<NewContentListContractData<EventContractData>> GetNewEventsContentAsync(int? limit = null, int? lastDaysCount = null, CancellationToken ct = default);

        /// <summary>
        /// Gets the new challenges content.
		/// <para/>
		/// If lastDaysCount set (greater than 0) result content will contain challenge items published in last lastDaysCount days.
		/// <para/>
        /// </summary>
        /// <param name="limit">Paging limit</param>
        /// <param name="lastDaysCount">Content publish date limit</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with new challenge items.</returns>
        Task<NewContentListContractData<ChallengeContractData>> GetNewChallengesContentAsync(int? limit = null, int? lastDaysCount = null, CancellationToken ct = default);

        /// <summary>
        /// Gets the new training plans content.
		/// <para/>
		/// If lastDaysCount set (greater than 0) result content will contain training plan items published in last lastDaysCount days.
		/// <para/>
        /// </summary>
        /// <param name="limit">Paging limit</param>
        /// <param name="lastDaysCount">Content publish date limit</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with new training plan items.</returns>
        Task<NewContentListContractData<TrainingPlanContractData>> GetNewTrainingPlansContentAsync(int? limit = null, int? lastDaysCount = null, CancellationToken ct = default);

        /// <summary>
        /// Gets the new workouts content.
		/// <para/>
		/// If lastDaysCount set (greater than 0) result content will contain challenge workout items published in last lastDaysCount days.
		/// <para/>
        /// </summary>
        /// <param name="limit">Paging limit</param>
        /// <param name="lastDaysCount">Content publish date limit</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with new workout items.</returns>
        Task<NewContentListContractData<WorkoutContractData>> GetNewWorkoutsContentAsync(int? limit = null, int? lastDaysCount = null, CancellationToken ct = default);

        /// <summary>
        /// Gets the new routes content.
		/// <para/>
		/// If lastDaysCount set (greater than 0) result content will contain challenge routes items published in last lastDaysCount days.
		/// <para/>
        /// </summary>
        /// <param name="limit">Paging limit</param>
        /// <param name="lastDaysCount">Content publish date limit</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with new routes items.</returns>
        Task<NewContentListContractData<RouteContractData>> GetNewRoutesContentAsync(int? limit = null, int? lastDaysCount = null, CancellationToken ct = default);

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <param name="request">Identifies the content</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>Content container with content information.</returns>
        Task<IContentContainerContractData> GetContentContainerAsync(ContentAddress request, bool forceLoad = false, CancellationToken ct = default);

        /// <summary>
        /// Gets additional items from the content container.
        /// </summary>
        /// <param name="request">Identifies the content</param>
        /// <param name="limit">Paging limit</param>
        /// <param name="offset">Paging offset</param>
        /// <param name="continuationToken">Paging token</param>
        /// <param name="ct">If there is a need to cancel the request.</param>
        /// <returns>List of items added to content container.</returns>
        Task<System.Collections.Generic.List<IContentContainerContractData>> LoadMoreAsync(ContentAddress request, int limit, int? offset = null, string continuationToken = null, CancellationToken ct = default);

    }

    /// <summary>
    /// The friends service provides access to the friends APIs.
    /// The interaction APIs handle sending and receiving friend and following requests.
    /// </summary>
    public interface IBffFriendsClient
    {
        /// <summary>
        /// Gets the currently logged in user's friends.
        /// </summary>
        /// <param name="offset">Amount of items to be skipped in response.</param>
        /// <param name="limit">Pagination limit.</param>
        /// <returns>List of player's friends.</returns>
        Task<System.Collections.Generic.List<FriendContractData>> GetFriendsAsync(int? offset, int? limit, CancellationToken ct = default);

        /// <summary>
        /// Gets the friendship status between the logged in user and the provided
        /// friend by Zwift ID in the query.
        /// </summary>
        /// <param name="friendUid">Friend's firebase ID.</param>
        /// <returns>Friend object on success or null.</returns>
        Task<FriendContractData> GetFriendAsync(string friendUid, CancellationToken ct = default);

        /// <summary>
        /// Gets the number of friends and number of follower for the logged in user.
        /// </summary>
        /// <returns>Friends count <see cref="FriendsCountsContractData"/>.</returns>
        Task<FriendsCountsContractData> GetFriendsCountAsync(CancellationToken ct = default);

        /// <summary>
        /// Sends a friend request to the user with the provided firebase ID.
        /// </summary>
        /// <param name="toFirebaseUid">Target user's firebase ID.</param>
        /// <returns></returns>
        Task<UserInteractionRequestContractData> SendFriendRequestAsync(string toFirebaseUid, CancellationToken ct = default);

        /// <summary>
        /// Accepts a pending firend request on the user's behalf.
        /// </summary>
        /// <param name="friendUid">user's firebase ID.</param>
        /// <returns></returns>
        Task<FriendContractData> AcceptFriendRequestAsync(string friendUid, CancellationToken ct = default);

        /// <summary>
        /// Rejects a pending firend request on the user's behalf.
        /// </summary>
        /// <param name="requestId">user's request ID.</param>
        /// <returns></returns>
        Task RejectFriendRequestAsync(string requestId, CancellationToken ct = default);

        /// <summary>
        /// Gets the currently logged in user's friend requests for frineds that have friended the user.
        /// </summary>
        /// <param name="offset">Amount of items to be skipped in response.</param>
        /// <param name="limit">Pagination limit.</param>
        /// <returns>List of player's friends where there is a pending request.</returns>
        Task<System.Collections.Generic.IList<UserInteractionRequestContractData>> GetFriendRequestsListAsync(int? offset, int? limit, CancellationToken ct = default);
    }

    /// <summary>
    /// Feature flag BFF provides flags based on user and environment.
    /// </summary>
    public interface IBffFeatureFlagClient
    {
        /// <summary>
        /// The method allows retrieving a single feature flag configuration for a given user applying the provided contexts.
        /// See: <see cref="FeatureFlagContext"/> for more information.
        /// </summary>
        /// <param name="flagBff">Feature flag</param>
        /// <param name="context">System-specific contexts to include</param>
        /// <param name="defaultValue">Default value if the provided contexts are missing in the rule</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>Feature flag value</returns>
        Task<T> Get<T>(FeatureFlagBff flagBff, System.Collections.Generic.List<FeatureFlagContext> context, T defaultValue = default, CancellationToken ct = default);

        /// <summary>
        /// The call accepts structured data in the request body (JSON):
        /// * user contexts. See: <see cref="FeatureFlagContext"/>
        /// </summary>
        /// <param name="context">System-specific contexts to include</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>A map of all feature flags where feature flag keys are the object keys and feature flag values are the object values</returns>
        Task<System.Collections.Generic.Dictionary<string, object>> GetAll(System.Collections.Generic.List<FeatureFlagContext> context, CancellationToken ct = default);

        /// <summary>
        /// The call accepts structured data in the request body (JSON):
        ///  * user contexts
        ///  * filter - define feature flags that must be returned
        /// </summary>
        /// <param name="context">System-specific contexts to include</param>
        /// <param name="filterFlags">String list of the specific feature flags requested</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>An array of all feature flags where feature flag keys are the object keys and feature flag values are the object values</returns>
        Task<System.Collections.Generic.List<FeatureFlagDetailContractData>> GetAllDetails(System.Collections.Generic.List<FeatureFlagContext> context, System.Collections.Generic.List<string> filterFlags = null, CancellationToken ct = default);
    }

    /// <summary>
    /// Provides access to Bff health
    /// </summary>
    public interface IBffHealthClient
    {
        /// <summary>
        /// Gets Bff is healthy status
        /// </summary>
        /// <param name="ct">Cancellation token</param>
        /// <returns>True if Bff is healthy, otherwise - false</returns>
        Task<bool> GetBffHealthyAsync(CancellationToken ct = default);
    }

    /// <summary>
    /// Provides access to Bff provided APIs related to loading screens.
    /// </summary>
    public interface IBffLoadingScreensClient
    {
        /// <summary>
        /// Gets the list of loading screens for the game session.
        /// </summary>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>List of loading screens</returns>
        Task<LoadingScreensContractData> GetAsync(CancellationToken ct = default);
    }

    /// <summary>
    /// The multiplayer service provides access to the multiplayer APIs.
    /// </summary>
    public interface IBffMultiplayerDataClient
    {
        /// <summary>
        /// Gets the url for socket connection to a multiplayer route.
        /// </summary>
        /// <param name="routeId">The id of the route.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>Multiplayer endpoint URL.</returns>
        Task<MultiplayerEndpointContractData> GetMultiplayerRouteEndpoint(int routeId, CancellationToken ct = default);

        /// <summary>
        /// Gets the url for socket connection to a multiplayer event.
        /// </summary>
        /// <param name="eventId">The id of the event.</param>
        /// <param name="ct">If there is need to cancel the request.</param>
        /// <returns>Multiplayer endpoint URL.</returns>
        Task<MultiplayerEndpointContractData> GetMultiplayerEventEndpoint(string eventId, CancellationToken ct = default);
    }

    /// <summary>
    /// Represents a client that provides access to the user statistic endpoints of the Bff API.
    /// </summary>
    public interface IBffCareerClient
    {
        /// <summary>
        /// Returns user's current status (all necessary information about Unified Progression System).
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        Task<CareerStatusContractData> GetUserStatus(CancellationToken ct = default);

        /// <summary>
        /// Returns an overview of the career for all performance bands, including e.g. color and tier number.
        /// </summary>
        /// <param name="ct">Cancellation token.</param>
        Task<CareerOverviewContractData> GetCareerOverview(CancellationToken ct = default);
    }


    /// <summary>
    /// Represents a client that provides access to the activity endpoints of the Bff API.
    /// </summary>
    public interface IBffActivityClient
    {
        /// <summary>
        /// Gets the signed activity upload URL, when finished at exist then method will sign url with finishedAt.
        /// </summary>
        /// <param name="finishedAt">The end time of the activity.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Signed activity upload URL contract data.</returns>
        Task<ActivityUploadContractData> GetActivitySignedUrlAsync(DateTime finishedAt, CancellationToken ct = default);

        /// <summary>
        /// Gets the virtual partner activity.
        /// </summary>
        /// <param name="activityId">The activity identifier.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Virtual partner activity contract data.</returns>
        Task<VirtualPartnerActivityContractData> GetVirtualPartnerActivityAsync(string activityId, CancellationToken ct = default);

        /// <summary>
        /// Gets the activity media signed URL.
        /// </summary>
        /// <param name="activitySessionId">The activity session identifier.</param>
        /// <param name="mediaType">The media type.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Signed URL.</returns>
        Task<string> GetActivityMediaSignedUrlAsync(string activitySessionId, string mediaType, CancellationToken ct = default);

        /// <summary>
        /// Persists the activity media.
        /// </summary>
        /// <param name="activityId">The activity identifier.</param>
        /// <param name="activitySession">The activity session.</param>
        /// <param name="mediaNames">The media names.</param>
        /// <param name="ct">Cancellation token.</param>
        Task PersistActivityMediaAsync(string activityId, string activitySession, IList<string> mediaNames, CancellationToken ct = default);

        /// <summary>
        /// Gets the activity media URLs.
        /// </summary>
        /// <param name="activitySessionId">The activity session identifier.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>List of media URLs.</returns>
        Task<List<string>> GetActivityMediaUrlsAsync(string activitySessionId, CancellationToken ct = default);
    }
    /// <summary>
    /// Represents a client that provides access to Global Challenge endpoints of the Bff API.
    /// </summary>
    public interface IBffGlobalChallengeClient
    {
        /// <summary>
        /// Retrieves the Global Challenge related to the specified user. The method may return null in case the context of the
        /// current endpoint is inaccessible to the user for any reason.
        /// </summary>
        /// <returns>
        /// The Global Challenge current in progress.
        /// </returns>
        Task<GlobalChallengeContractData> GetAsync(CancellationToken ct = default);

        /// <summary>
        /// Registers the user to the global challenge.
        /// </summary>
        /// <returns>
        /// Response model containing the Global Challenge information needed in order to present it to the user. In case the call is
        /// successful, the response will contain the newly created user specific instance of the GC. The method may return null in
        /// case the context of the current endpoint is inaccessible to the user for any reason.
        /// </returns>
        Task<GlobalChallengeContractData> RegisterAsync(CancellationToken ct = default);

        /// <summary>
        /// Claims the unclaimed rewards of the user-specific Global Challenge the user is currently participating in.
        /// </summary>
        /// <returns>
        /// Response model containing the Global Challenge information needed in order to present it to the user, including any
        /// newly obtained items. The method may return null in case the context of the current endpoint is inaccessible to the user
        /// for any reason.
        /// </returns>
        Task<GlobalChallengeContractData> ClaimRewardsAsync(CancellationToken ct = default);

        /// <summary>
        /// Gets the leaderboard (in Race results format) of the current user in the Global Challenge the user is currently
        /// participating in.The method may return null in case the context of the current endpoint is inaccessible to the user for
        /// any reason.
        /// </summary>
        /// <returns>
        /// The Global Challenge leaderboard information that includes the scores in its ranking system respective to the user that
        /// invoked the call.
        /// </returns>
        Task<GlobalChallengeLeaderboardContractData> GetLeaderboardAsync(bool friendsOnly = false, CancellationToken ct = default);
    }
}
