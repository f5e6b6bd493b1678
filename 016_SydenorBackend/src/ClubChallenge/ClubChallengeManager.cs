/*
 * Wraps a club challenge client so callers get converted model objects and simple failure signals
 * instead of raw responses and exceptions. Read methods validate their ids, call the client and
 * convert the result through ClubChallengeConverter, turning most failures into a logged null. The
 * lock, unlock and poke senders turn API errors into ClubChallengeException.
 * GetClubChallengesAsync is the shared query path behind the available, running and last-closed
 * lookups, and GetClubChallengeDetailAsync feeds the string overload of GetUserLockedGoalsAsync.
 * Member profiles and the current user come from the injected user profile manager, and the class
 * keeps no state beyond its two collaborators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Sort;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.ClubChallenge
{
    public class ClubChallengeManager : EventAggregatorSubscriber
    {
        private readonly IBffClubChallengeClient bffClubChallengeClient;
        private readonly IUserProfileManager userProfileManager;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Both collaborators are required and a null one throws ArgumentNullException; the
        /// messenger goes straight to the base subscriber without a check here.
        /// </summary>
        public ClubChallengeManager(
            IBffClubChallengeClient bffClubChallengeClient,
            IEventAggregator messenger,
            IUserProfileManager userProfileManager) : base(messenger, true)
        {
            this.bffClubChallengeClient = bffClubChallengeClient ??
                                  throw new ArgumentNullException(nameof(bffClubChallengeClient));
            this.userProfileManager = userProfileManager ?? throw new ArgumentNullException(nameof(userProfileManager));
        }

        /// <summary>
        /// Prefers the open challenge with the earliest start time. If none exists, it falls back
        /// to the challenge that closed most recently. Returns null when neither query yields a
        /// result, including when both requests fail.
        /// </summary>
        public async Task<ClubChallengeData> GetAvailableClubChallengeAsync(CancellationToken ct = default)
        {
            var list = await GetClubChallengesAsync(new ClubChallengeQuery
            {
                State = ClubChallengeState.Open,
                SortOrder = Sort.SortOrder.Ascending,
                Limit = 1,
                SortBy = Sort.SortBy.AvailableFrom,
            }, ct).ConfigureAwait(false);

            // The property pattern matches only a non-null list with at least one entry, so a
            // failed open query, which comes back as null, falls through to the closed query
            // instead of throwing. Cancellation is not swallowed, because GetClubChallengesAsync
            // rethrows it, so no fallback runs once the token fires.
            if (list is { Count: > 0 })
                return list[0];

            list = await GetClubChallengesAsync(new ClubChallengeQuery
            {
                State = ClubChallengeState.Closed,
                SortOrder = Sort.SortOrder.Descending,
                Limit = 1,
                SortBy = Sort.SortBy.AvailableTo,
            }, ct).ConfigureAwait(false);

            if (list is { Count: > 0 })
                return list[0];

            return null;
        }

        /// <summary>
        /// Runs only the first of the two queries in GetAvailableClubChallengeAsync: the open
        /// challenge with the earliest AvailableFrom, or null when the list has no entries.
        /// </summary>
        public async Task<ClubChallengeData> GetRunningChallengeAsync(CancellationToken ct = default)
        {
            var list = await GetClubChallengesAsync(new ClubChallengeQuery
            {
                State = ClubChallengeState.Open,
                SortOrder = Sort.SortOrder.Ascending,
                Limit = 1,
                SortBy = Sort.SortBy.AvailableFrom,
            }, ct).ConfigureAwait(false);

            if (!list.IsNullOrEmpty())
            {
                return list.First();
            }

            return null;
        }

        /// <summary>
        /// Mirrors the fallback branch: closed challenges are sorted by AvailableTo descending and
        /// one is kept, so the result is the challenge that ended last.
        /// </summary>
        public async Task<ClubChallengeData> GetLastClosedChallengeAsync(CancellationToken ct = default)
        {
            var list = await GetClubChallengesAsync(new ClubChallengeQuery
            {
                State = ClubChallengeState.Closed,
                SortOrder = Sort.SortOrder.Descending,
                Limit = 1,
                SortBy = Sort.SortBy.AvailableTo,
            }, ct).ConfigureAwait(false);

            if (!list.IsNullOrEmpty())
            {
                return list.First();
            }

            return null;
        }

        /// <summary>
        /// Shared query path. A null query is logged and gives null rather than an exception, and
        /// so does any client or conversion failure except cancellation, which is rethrown so
        /// callers can stop. Callers must therefore handle a null list as well as an empty one.
        /// </summary>
        public async Task<List<ClubChallengeData>> GetClubChallengesAsync(ClubChallengeQuery query, CancellationToken ct = default)
        {
            try
            {
                if (query == null)
                {
                    Log.Warn("Club challenge query is null");
                    return null;
                }

                // The sort field and sort order go through ToQueryParam to become request values,
                // while ids, state, offset and limit are passed as they are. A query left at its
                // defaults therefore sends offset 0 and limit 0.
                var challenges = await bffClubChallengeClient.GetClubChallengesAsync(
                    query.ChallengeIds,
                    query.State,
                    query.SortBy.ToQueryParam(),
                    query.SortOrder.ToQueryParam(),
                    query.Offset,
                    query.Limit,
                    ct).ConfigureAwait(false);

                var result = ClubChallengeConverter.ConvertToModel(challenges);
                // Materializes the converted result into a new List so callers can read Count and
                // index into it.
                return new List<ClubChallengeData>(result);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to get club challenges {Cause}", e.Message);
                return null;
            }
        }
        
        /// <summary>
        /// Fetches a single challenge summary by id. Unlike the detail and leaderboard fetchers, a
        /// cancelled request here ends in null rather than a rethrown OperationCanceledException.
        /// </summary>
        public async Task<ClubChallengeData> GetClubChallengeAsync(string challengeId, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return null;
                }

                var challengeDetail = await bffClubChallengeClient.GetClubChallengeAsync(challengeId, ct).ConfigureAwait(false);
                // A null response from the client is passed on as null instead of being handed to
                // the converter.
                return challengeDetail is null ? null : ClubChallengeConverter.ConvertToModel(challengeDetail);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to get club challenge detail {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the full detail model, with goals and per-member progress, that
        /// GetMembersProfileAsync and GetUserLockedGoalsAsync read. An empty id or any failure
        /// gives null, and cancellation is rethrown.
        /// </summary>
        public async Task<ClubChallengeDetailData> GetClubChallengeDetailAsync(
            string challengeId, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return null;
                }

                var challengeDetail = await bffClubChallengeClient.GetClubChallengeDetailAsync(challengeId, ct).ConfigureAwait(false);
                return challengeDetail is null ? null : ClubChallengeConverter.ConvertToModel(challengeDetail);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to get club challenge detail {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Offset and limit are optional and are forwarded unchanged, nulls included. The result
        /// follows the same null-on-failure and rethrow-on-cancel rules as the detail fetch.
        /// </summary>
        public async Task<ClubChallengeLeaderboardData> GetClubChallengeLeaderboardAsync(
            string challengeId, int? offset = null, int? limit = null, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return null;
                }

                var leaderboard = await bffClubChallengeClient.GetClubChallengeLeaderboardAsync(challengeId, offset, limit, ct).ConfigureAwait(false);
                return leaderboard is null ? null : ClubChallengeConverter.ConvertToModel(leaderboard);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to get club challenge leaderboard {Cause}", e.Message);
                return null;
            }
        }

        public async Task<Dictionary<string, IPublicUserProfile>> GetMembersProfileAsync(
            ClubChallengeDetailData challengeDetailData, CancellationToken ct = default)
        {
            try
            {
                // The member uids are the keys of the progress dictionary, copied into a list, and
                // no search runs when that list is empty, which yields an empty dictionary. A null
                // challengeDetailData throws here and is caught below, so the method returns null.
                var firebaseUids = new List<string>(challengeDetailData.MembersProgressDictionary.Keys);
                var members = firebaseUids.Count > 0
                    ? await userProfileManager.SearchUser(firebaseUids, firebaseUids.Count, 0, ct)
                    : new List<IPublicUserProfile>();
                
                // Null profiles are dropped and duplicates collapse to the first profile per uid,
                // because ToDictionary would throw on a repeated key; for example, two profiles
                // with uid a give one entry. A profile with a null uid makes ToDictionary throw,
                // which the catch turns into a null result.
                return members
                    .Where(profile => profile != null)
                    .GroupBy(profile => profile.FirebaseUid)
                    .ToDictionary(group => group.Key, group => group.First());
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to get members profile {Cause}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// Locks one item for the given challenge. Empty ids are logged and skipped without a call,
        /// and API errors are rethrown as ClubChallengeException. Cancellation is swallowed so the
        /// task completes normally, and any other exception propagates unchanged.
        /// </summary>
        public async Task SendClubChallengeLockedItemsAsync(string challengeId, string itemId, 
            ClubChallengeItemType itemType, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return;
                }

                if (string.IsNullOrEmpty(itemId))
                {
                    Log.Warn("Item Id is null or empty {Cause}", itemId);
                    return;
                }

                // The request body carries exactly one item, built from the id and type passed in.
                var body = new LockedItemsRequestBody
                {
                    Items = new List<LockedItem>
                    {
                        new LockedItem
                        {
                            ItemId = itemId,
                            ItemType = itemType
                        }
                    }
                };

                await bffClubChallengeClient.SendClubChallengeLockedItemsAsync(
                    challengeId,
                    body,
                    ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (BffApiErrorException bffApiException)
            {
                throw ClubChallengeException.FromBffException(bffApiException, "Unable to lock item for club challenge");
            }
        }

        /// <summary>
        /// Uses the same validation, body shape and error handling as the lock call, but sends to
        /// the unlock endpoint; the thrown exception carries its own message.
        /// </summary>
        public async Task SendClubChallengeUnlockedItemsAsync(string challengeId, string itemId, 
            ClubChallengeItemType itemType, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return;
                }

                if (string.IsNullOrEmpty(itemId))
                {
                    Log.Warn("Item Id is null or empty {Cause}", itemId);
                    return;
                }

                var body = new LockedItemsRequestBody
                {
                    Items = new List<LockedItem>
                    {
                        new LockedItem
                        {
                            ItemId = itemId,
                            ItemType = itemType
                        }
                    }
                };
                
                await bffClubChallengeClient.SendClubChallengeUnlockedItemsAsync(
                    challengeId,
                    body,
                    ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (BffApiErrorException bffApiException)
            {
                throw ClubChallengeException.FromBffException(bffApiException,
                    "Unable to unlock item for club challenge");
            }
        }

        /// <summary>
        /// Unlike lock and unlock, every failure here is logged and swallowed, so the returned task
        /// does not fault on API errors.
        /// </summary>
        public async Task SendClubChallengeItemsLockingCompleteAsync(
            string challengeId, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return;
                }
                await bffClubChallengeClient.SendClubChallengeItemsLockingCompleteAsync(
                    challengeId, ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to complete item locking for club challenge {Cause}", e.Message);
            }
        }

        /// <summary>
        /// Validates both ids, then sends the target uid in the request body. Only API errors are
        /// translated to ClubChallengeException. Cancellation and other exceptions are not caught
        /// and reach the caller, unlike the lock and unlock calls, which swallow cancellation.
        /// </summary>
        public async Task SendClubChallengePokeAsync(string challengeId, string targetFirebaseUid, CancellationToken ct = default)
        {
            try
            {
                if (string.IsNullOrEmpty(challengeId))
                {
                    Log.Warn("Challenge Id is null or empty {Cause}", challengeId);
                    return;
                }

                if (string.IsNullOrEmpty(targetFirebaseUid))
                {
                    Log.Warn("Target Firebase uid is null or empty {Cause}", targetFirebaseUid);
                    return;
                }
                
                var body = new ClubChallengePokeRequestBody { TargetFirebaseUid = targetFirebaseUid };
                await bffClubChallengeClient.SendClubChallengePokeAsync(challengeId, body, ct)
                    .ConfigureAwait(false);
            }
            catch (BffApiErrorException bffApiException)
            {
                throw ClubChallengeException.FromBffException(bffApiException, "Unable to poke club challenge member");
            }
        }

        /// <summary>
        /// Convenience overload that loads the detail first. A failed or invalid fetch gives null,
        /// which the other overload turns into an empty list.
        /// </summary>
        public async Task<List<ClubChallengeRouteViewModel>> GetUserLockedGoalsAsync(string challengeId, string userId = null, CancellationToken ct = default)
        {
            var challengeDetail = await GetClubChallengeDetailAsync(challengeId, ct).ConfigureAwait(false);
            return await GetUserLockedGoalsAsync(challengeDetail, userId, ct).ConfigureAwait(false);
        }
        
        public async Task<List<ClubChallengeRouteViewModel>> GetUserLockedGoalsAsync(ClubChallengeDetailData challengeDetail, string userId = null, CancellationToken ct = default)
        {
            // Checked before any work, so a token that is already cancelled stops the call even
            // though no await has happened yet.
            ct.ThrowIfCancellationRequested();
            // When no user id is given, the current user's uid is used. If there is no current
            // user, the id stays null and the method returns an empty list below.
            userId ??= userProfileManager.GetUser()?.FirebaseUid;

            if (challengeDetail?.Goals is null || string.IsNullOrEmpty(userId))
            {
                return new List<ClubChallengeRouteViewModel>();
            }

            // A user with no progress entry or no locked items has nothing to show, so the profile
            // lookup is skipped.
            if (!challengeDetail.MembersProgressDictionary.TryGetValue(userId, out var userProgress) ||
                userProgress.LockedItems.Count == 0)
            {
                return new List<ClubChallengeRouteViewModel>();
            }

            // The profile lookup takes no token, so cancellation is checked again right after it
            // returns.
            var user = await userProfileManager.GetByUidAsync(userId).ConfigureAwait(false);
            
            ct.ThrowIfCancellationRequested();
            if (user == null)
            {
                return new List<ClubChallengeRouteViewModel>();
            }

            var result = new List<ClubChallengeRouteViewModel>();
            // The result follows the order of LockedItems. Each locked item is matched to its goal
            // by id with a linear search, and items whose goal is not in Goals are skipped; for
            // example, locked ids g1 and g9 against goals g1 and g2 yield one entry.
            foreach (var lockedItem in userProgress.LockedItems)
            {
                var goal = Array.Find(challengeDetail.Goals, g => g.GoalId == lockedItem.ItemId);
                if (goal != null)
                {
                    var item = new ClubChallengeRouteViewModel(goal, lockedItem, user, challengeDetail.Id, challengeDetail.Phase);
                    // View models with an empty Name are dropped from the result.
                    if (!string.IsNullOrEmpty(item.Name))
                        result.Add(item);
                }
            }
            return result;
        }
    }
}
