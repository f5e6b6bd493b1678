/*
 * Declares the contract for the rider's own profile and for looking up other riders. Several reads
 * come in a synchronous and a Task-returning form: GetUser and GetUserAsync, GetByUid and
 * GetByUidAsync, GetUserZones and GetUserZonesAsync. Lookups of others return IPublicUserProfile,
 * while the rider's own reads return IUserProfile. Edits go through IDataEditable typed with
 * IUserProfileUpdater, since IUserProfile has only getters.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Storage;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.User {
    
    public interface IUserProfileManager : IDataEditable<IUserProfileUpdater> {
         Task<IUserProfile> GetUserAsync(bool force = false, CancellationToken ct = default);

         IUserProfile GetUser();

        /// <summary>
        /// Both SearchUser overloads share the defaults of limit 20 and offset 0, so a caller that
        /// passes neither gets the same window from either one.
        /// </summary>
        Task<List<IPublicUserProfile>> SearchUser(
            string userName,
            int limit = 20,
            int offset = 0,
            CancellationToken ct = default);
        
        Task<List<IPublicUserProfile>> SearchUser(
            List<string> userIds,
            int limit = 20,
            int offset = 0,
            CancellationToken ct = default);
        
        IPublicUserProfile GetByUid(string firebaseUid);
        
        Task<IPublicUserProfile> GetByUidAsync(string firebaseUid);
        
        Task ClearCachedDataAsync();
        
        Task<int> GetEstimatedUserFtpAsync(CancellationToken ct = default);

        Task<UserProgressContractData> GetCurrentProgressAsync(CancellationToken ct = default);

        Task ResetUserFtpAsync(CancellationToken ct = default);

        Task<IUserZonesContainer> GetUserZonesAsync(CancellationToken ct = default);

        IUserZonesContainer GetUserZones();
        
        Task<TrainingScoreData> GetUserTrainingScoreAsync(CancellationToken ct = default);
        
        Task InvalidateTrainingScoreCacheAsync(CancellationToken ct = default);

        /// <summary>
        /// Defaults to a single attempt and resolves to the same IUserProfile type that
        /// GetUserAsync returns.
        /// </summary>
        Task<IUserProfile> InitAsync(int attempts = 1);
        
        /// <summary>
        /// Accepts any sequence of uids, not only a list, and returns one list of status data.
        /// </summary>
        Task<List<UserStatusData>> GetUsersStatusAsync(IEnumerable<string> firebaseUids, CancellationToken ct = default);
    }
}
