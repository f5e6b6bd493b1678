/*
 * Reads and updates user data: profile, zones, FTP estimate and reset, statistics, training score,
 * progress, training load preview and a free-form string data store. It also looks up other users
 * by username or firebase uid and reads their status. Status changes and device history are sent
 * as request bodies. Most reads return plain contract data, while GetUserStatisticsAsync wraps its
 * result with HTTP metadata.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.UserStatistics;

namespace SoldeTia.Bff.Client
{
	public interface IBffUserClient
	{
		/// <summary>
		/// Returns a single UserSegmentationProfileType value rather than a contract object.
		/// </summary>
		Task<UserSegmentationProfileType> GetUserSegmentationProfileAsync(
			CancellationToken ct = default);

		/// <summary>
		/// The data store is read as a raw string; UpdateUserDataStoreAsync sends a string and also
		/// gets one back.
		/// </summary>
		Task<string> GetUserDataStoreAsync(CancellationToken ct = default);
		
		Task<string> UpdateUserDataStoreAsync(string data, CancellationToken ct = default);

		public Task<UserDetailContractData> GetUserAsync(CancellationToken ct = default);

		public Task<AllUserZonesContractData> GetUserZonesAsync(CancellationToken ct = default);

		public Task<UserDetailContractData> UpdateUserAsync(UserDetailUpdateContractData data, CancellationToken ct = default);

		public Task<UserEstimatedFtpContractData> GetUserEstimatedFtpAsync(CancellationToken ct = default);

		public Task ResetUserFtpAsync(CancellationToken ct = default);

		/// <summary>
		/// Reports a status change through a request body; nothing is returned.
		/// </summary>
		public Task SendUserStatusChangedAsync(
			UserStatusChangedRequestBody requestBody,
			CancellationToken ct = default);

		/// <summary>
		/// Reuses DeviceAvailabilityRequestBody, the same body that
		/// IBffSubscriptionClient.GetDeviceAvailability takes.
		/// </summary>
		public Task UpdateUserDeviceHistoryAsync(DeviceAvailabilityRequestBody requestBody, CancellationToken ct = default);

		public Task<ContractWithHttpMetadataWrapper<UserStatisticsContractData>> GetUserStatisticsAsync(CancellationToken ct = default);

		/// <summary>
		/// Takes a date range, a list of firebase uids and one activity type, so statistics for
		/// several users come back in one call.
		/// </summary>
		public Task<UsersStatisticsContractData> GetUsersStatisticsAsync(
			DateTime dateFrom,
			DateTime dateTo,
			List<string> firebaseUids,
			ActivityType activityType,
			CancellationToken ct = default);

		/// <summary>
		/// Searches public user profiles that are visible to the current user.
		/// </summary>
		public Task<List<PublicUserContractData>> SearchUsersAsync(
			string username = null,
			string firebaseUids = null,
			int limit = 20,
			int offset = 0,
			CancellationToken ct = default);

		/// <summary>
		/// Fetches one public profile by firebase uid, where SearchUsersAsync returns a list.
		/// </summary>
		public Task<PublicUserContractData> GetUserByUidAsync(
			string firebaseUid,
			CancellationToken ct = default);

		public Task<TrainingScoreContractData> GetUserTrainingScoreAsync(
			CancellationToken ct = default);

		public Task<UserProgressContractData> GetUserProgressAsync(
			CancellationToken ct = default);

		/// <summary>
		/// Sends a TrainingLoadPreviewRequestBody and gets a preview contract back.
		/// </summary>
		public Task<TrainingLoadPreviewContractData> GetUserTrainingLoadPreviewAsync(
			TrainingLoadPreviewRequestBody requestBody,
			CancellationToken ct = default);
		
		/// <summary>
		/// Gets the current status of a list of users, such as group members or friends.
		/// </summary>
		public Task<List<UserStatusContractData>> GetUsersStatusAsync(
			IEnumerable<string> firebaseUids,
			CancellationToken ct = default);
	}
}
