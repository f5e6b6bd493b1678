/*
 * Stores training activities locally, uploads them to the server through a signed URL, and tracks
 * the upload state of each activity in memory. UploadActivityAsync first saves the activity
 * through the dao. UploadActivityInternalAsync then fetches a signed URL keyed by the activity's
 * end time, adds the returned location to the user data, sends the payload on the activities
 * queue, records the server ID and deletes the local copy. Each state change is published as a
 * message. A failure in any step sets the state to Error, logs the step and rethrows. Because the
 * local copy is removed only after success, DataInit's UploadBackups resends whatever is still
 * stored.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Activity.Api;
using Sydenor.Backend.Activity.Model.Upload;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.Health;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Utils;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Exceptions;
using PeldaRia.Logging;
using NLog;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Activity
{
    public class ActivityManager : EventAggregatorSubscriber, IActivityManager, ICachedData, IUserDataLoader
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IHttpRequestManager requestManager;
        private readonly IBffActivityClient bffActivityClient;
        private readonly IHealthActivityManager healthActivityManager;
        private readonly ISnapshotManager snapshotManager;
        private readonly IActivityDao dao;
        private readonly IActivityServerIdRegistry activityServerIdRegistry;
        public bool WaitForDataInit => false;
        /// <summary>
        /// Upload state per local ID, held only in memory. Entries are never removed, so an
        /// activity keeps its last state (for example Uploaded) after its stored copy is deleted.
        /// </summary>
        private readonly Dictionary<Guid, ActivityUploadState> activityUploadState = new();

        /// <summary>
        /// Lets only one caller at a time write to storage, so a save and a delete of stored
        /// activities cannot interleave; loads do not take it.
        /// </summary>
        private readonly SemaphoreSlim localStorageLock = new(1, 1);

        /// <summary>
        /// Every dependency is required; a null argument throws ArgumentNullException.
        /// </summary>
        public ActivityManager(
            IActivityDao dao,
            IHttpRequestManager requestManager,
            IBffActivityClient bffActivityClient,
            IHealthActivityManager healthActivityManager,
            ISnapshotManager snapshotManager,
            IActivityServerIdRegistry activityServerIdRegistry) : base(null, true)
        {
            this.requestManager = requestManager ?? throw new ArgumentNullException(nameof(requestManager));
            this.bffActivityClient = bffActivityClient ?? throw new ArgumentNullException(nameof(bffActivityClient));
            this.dao = dao ?? throw new ArgumentNullException(nameof(dao));
            this.healthActivityManager = healthActivityManager ??
                                         throw new ArgumentNullException(nameof(healthActivityManager));
            this.snapshotManager = snapshotManager ?? throw new ArgumentNullException(nameof(snapshotManager));
            this.activityServerIdRegistry = activityServerIdRegistry ??
                                            throw new ArgumentNullException(nameof(activityServerIdRegistry));
        }

        /// <summary>
        /// Only retries stored activities. It does not throw on upload or load failures, because
        /// UploadBackups catches and logs them.
        /// </summary>
        public async Task DataInit(CancellationToken ct)
        {
            await UploadBackups(ct);
        }

        /// <summary>
        /// Persists the activity without uploading it, so a later DataInit or
        /// TryReuploadActivityAsync can send it.
        /// </summary>
        public async Task SaveAsync(Model.ITrainingActivity activity, CancellationToken ct = default)
        {
            if (activity == null) throw new ArgumentNullException(nameof(activity));

            var data = ActivityUploadDataHelper.FromTrainingActivity(activity, true);
            await SaveInternalAsync(data, ct);
        }

        public string? GetServerId(Guid localId)
        {
            return activityServerIdRegistry.GetServerId(localId);
        }

        public ActivityUploadState GetActivityUploadState(Guid localId)
        {
            // Activities with no recorded state read as None.
            return activityUploadState.GetValueOrDefault(localId, ActivityUploadState.None);
        }

        public void ClearCachedData()
        {
            // Removes only stored activity data; in-memory upload states and registered server IDs
            // stay.
            dao.RemoveAll();
        }

        public async Task<string?> UploadActivityAsync(Model.ITrainingActivity? trainingActivity, CancellationToken ct)
        {
            if (trainingActivity == null) throw new ArgumentNullException(nameof(trainingActivity));
            // Rejects a second upload while the same local ID is in the Uploading state.
            if (IsActivitySending(trainingActivity.LocalId))
                throw new InvalidOperationException(
                    $"Upload of activity with local ID {trainingActivity.LocalId} is already in progress");

            // The health save is not awaited; the upload continues without waiting for it.
            healthActivityManager.SaveHealthActivityAsync(trainingActivity).AsyncCall();

            var data = ActivityUploadDataHelper.FromTrainingActivity(trainingActivity, true);
            // Saving before uploading means a failed upload leaves the data stored for
            // UploadBackups to retry.
            await SaveInternalAsync(data, ct);

            return await UploadActivityInternalAsync(data, ct);
        }

        public async Task<string> TryReuploadActivityAsync(Guid localId, CancellationToken ct)
        {
            if (localId == Guid.Empty) throw new ArgumentException("Local ID cannot be empty", nameof(localId));
            if (IsActivitySending(localId))
                throw new InvalidOperationException(
                    $"Upload of activity with local ID {localId} is already in progress");

            // Only activities still stored can be re-uploaded; a successful upload deletes the
            // stored copy, so those are not found here.
            var data = await LoadLocalActivityAsync(localId, ct);
            if (data == null)
                throw new InvalidOperationException(
                    $"Re-upload attempt of activity with local ID {localId} failed, activity not found");

            return await UploadActivityInternalAsync(data, ct);
        }

        /// <summary>
        /// Split into three try blocks so the log names the step that failed. Each block sets Error
        /// and rethrows.
        /// </summary>
        private async Task<string?> UploadActivityInternalAsync(ActivityUploadData trainingActivity, CancellationToken ct)
        {
            if (trainingActivity == null) throw new ArgumentNullException(nameof(trainingActivity));

            ActivityUploadContractData signedUrl;
            try
            {
                UpdateActivityUploadState(trainingActivity, ActivityUploadState.Uploading);
                // End time is start plus elapsed seconds, e.g. start 10:00:00 UTC with 3600 s
                // elapsed gives 11:00:00 UTC.
                var activityEndTime =
                    trainingActivity.Attributes.StartDateUtc.AddSeconds(trainingActivity.Attributes
                        .ElapsedTimeSeconds);
                signedUrl = await bffActivityClient.GetActivitySignedUrlAsync(activityEndTime, ct);
            }
            catch (Exception ex)
            {
                UpdateActivityUploadState(trainingActivity, ActivityUploadState.Error);
                HandleActivityUploadError(trainingActivity, ex, "Signed URL fetching step");
                throw;
            }

            // Update user info
            try
            {
                // Fills the user's location from the IP and lat/lon returned with the signed URL.
                // This happens before the upload operation is created from trainingActivity.
                ActivityUploadDataHelper.CompleteUserLocation(trainingActivity.User, signedUrl.IpAddress, signedUrl.LatLon);
            }
            catch (Exception ex)
            {
                UpdateActivityUploadState(trainingActivity, ActivityUploadState.Error);
                HandleActivityUploadError(trainingActivity, ex, "User info completion step");
                throw;
            }

            // Declared outside the try so the error handler can report ActivityJsonLength. When
            // construction failed, op is null and the size logs as "-".
            ActivityBaseSignedUrlUploadOperation? op = null;
            try
            {
                op = new ActivityBaseSignedUrlUploadOperation(signedUrl.UploadUrl!, trainingActivity, ct);
                await op.SendAsync(requestManager, QueueId.Activities);
                // The server ID is registered before the state changes to Uploaded, so the
                // published status message carries it.
                activityServerIdRegistry.Set(trainingActivity.LocalId, signedUrl.ActivityId!);
                UpdateActivityUploadState(trainingActivity, ActivityUploadState.Uploaded);
                // If the delete throws, the state becomes Error even though the upload succeeded
                // and the server ID is already registered.
                await DeleteAsync(trainingActivity.LocalId);

                return signedUrl.ActivityId;
            }
            catch (Exception ex)
            {
                UpdateActivityUploadState(trainingActivity, ActivityUploadState.Error);
                HandleActivityUploadError(trainingActivity, ex, "Activity upload step", op?.ActivityJsonLength);
                throw;
            }
        }

        /// <summary>
        /// Validation errors log their parsed Error, or the message when it is null. Response
        /// errors log the whole exception text. Anything else is logged as a warning with the root
        /// cause from GetBaseException, or "-" when the exception is its own root. A missing size
        /// logs as "-".
        /// </summary>
        private static void HandleActivityUploadError(ActivityUploadData trainingActivity, Exception e,
            string method, int? activitySize = null)
        {
            switch (e)
            {
                case ApiGatewayValidationException apiEx:
                    Log.Error(e, "Activity upload failed [Method: {Method}, LocalId: {LocalId}, ActivitySize: {ActivitySize}, StartTime: {StartTime}, Cause: {Message}]",
                        method,
                        trainingActivity.LocalId,
                        activitySize?.ToString() ?? "-",
                        trainingActivity.Attributes.StartDateUtc,
                        apiEx.Error?.ToString() ?? e.Message);
                    break;
                case ApiGatewayResponseException respEx:
                    Log.Error(e, "Activity upload failed [Method: {Method}, LocalId: {LocalId}, ActivitySize: {ActivitySize}, StartTime: {StartTime}, Cause: {Message}",
                        method,
                        trainingActivity.LocalId,
                        activitySize?.ToString() ?? "-",
                        trainingActivity.Attributes.StartDateUtc,
                        respEx.ToString());
                    break;
                default:
                    var rootCauseException = e.GetBaseException();
                    Log.Warn(e,
                        "Activity upload failed [Method: {Method}, LocalId: {LocalId}, ActivitySize: {ActivitySize}, StartTime: {StartTime}, Cause: {Message}, RootCause: {RootCause}]",
                        method,
                        trainingActivity.LocalId,
                        activitySize?.ToString() ?? "-",
                        trainingActivity.Attributes.StartDateUtc,
                        e.Message,
                        ReferenceEquals(rootCauseException, e) ? "-" : rootCauseException.Message);
                    break;
            }
        }

        private void UpdateActivityUploadState(ActivityUploadData trainingActivity, ActivityUploadState newState)
        {
            var activityLocalId = trainingActivity.LocalId;
            // Setting the same state again does nothing, so no duplicate message is published; for
            // example, Error followed by Error publishes once.
            if (activityUploadState.TryGetValue(activityLocalId, out var currentState) && newState == currentState)
                return;

            activityUploadState[activityLocalId] = newState;
            var activityServerId = activityServerIdRegistry.GetServerId(activityLocalId);
            // A missing or non-numeric route ID becomes 0; "42" becomes 42.
            var routeId = int.TryParse(trainingActivity.Route?.Id, out var routeIdValue) ? routeIdValue : 0;
            // When messenger is null, the state is still stored but no message is sent.
            messenger?.PublishOnCurrentThread(new ActivityUploadStatusMessage(
                trainingActivity.LocalId,
                activityServerId,
                newState,
                routeId));
        }

        private async Task DeleteAsync(Guid localActivityId)
        {
            // Uses no cancellation token, so a delete that follows a successful upload cannot be
            // skipped by the caller's token.
            await localStorageLock.WaitAsync(CancellationToken.None);
            try
            {
                dao.Delete(localActivityId);
            }
            finally
            {
                localStorageLock.Release();
            }
        }

        private bool IsActivitySending(Guid localId)
        {
            return activityUploadState.TryGetValue(localId, out var currentState) &&
                   currentState == ActivityUploadState.Uploading;
        }

        private async Task SaveInternalAsync(ActivityUploadData data, CancellationToken ct)
        {
            await localStorageLock.WaitAsync(ct);
            try
            {
                // dao.Save runs on the thread pool while the lock is held, and the lock is
                // released only after it finishes or fails.
                await Task.Run(() => { dao.Save(data); }, ct);
            }
            finally
            {
                localStorageLock.Release();
            }
        }

        /// <summary>
        /// Runs on the thread pool without the storage lock.
        /// </summary>
        private async Task<List<ActivityUploadData>> LoadLocalActivitiesAsync(CancellationToken ct = default)
        {
            return await Task.Run(() => { return dao.LoadAll(); }, ct);
        }

        /// <summary>
        /// Runs on the thread pool without the storage lock; returns null when the dao has no
        /// entry.
        /// </summary>
        private async Task<ActivityUploadData?> LoadLocalActivityAsync(Guid localId, CancellationToken ct = default)
        {
            return await Task.Run(() => { return dao.Load(localId); }, ct);
        }

        private async Task UploadBackups(CancellationToken ct)
        {
            try
            {
                // Activities are uploaded one after another; a failure with one does not stop the
                // rest.
                var localTrainingActivities = await LoadLocalActivitiesAsync(ct);
                foreach (var activity in localTrainingActivities)
                {
                    string? activityServerId = null;
                    try
                    {
                        // cancellation is not supported here
                        activityServerId = await UploadActivityInternalAsync(activity, CancellationToken.None);
                    }
                    catch (Exception e)
                    {
                        // The internal upload has already logged the failing step; this logs the
                        // failure again under "Backups upload". activityServerId stays null.
                        HandleActivityUploadError(activity, e, "Backups upload");
                    }
                    finally
                    {
                        // Activities flagged as Backup are logged as possibly crashed whether or
                        // not the upload succeeded. The server ID shows "upload-failed" when the
                        // upload failed.
                        if (activity.Attributes?.Backup ?? false)
                        {
                            Log.Error(
                                "[CrashDetection] Potentially crashed activity identified [LocalId: {LocalId}, ServerId: {ServerId}, StartTime: {StartTime}]",
                                activity.LocalId,
                                activityServerId ?? "upload-failed",
                                activity.Attributes.StartDateUtc);
                        }
                    }

                    try
                    {
                        // Snapshots are persisted only for activities that uploaded successfully.
                        if (string.IsNullOrEmpty(activityServerId))
                        {
                            continue;
                        }

                        await snapshotManager.PersistDefaultSelectedSnapshots(
                            activityServerId,
                            activity.LocalId,
                            activity.SessionId);
                    }
                    catch (Exception e)
                    {
                        Log.Warn(e, "Failed to persist snapshots for activity [Activity: {ActivityId}, Cause: {Message}]",
                            activityServerId,
                            e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                // Catches load failures, so DataInit completes even when stored activities cannot
                // be read.
                Log.Error(e, "Failed to load and upload local activities (New). [Cause: {Message}]", e.Message);
            }
        }
    }
}
