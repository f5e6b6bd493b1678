/*
 * Drives the activity summary screen after a ride. It resolves its services in Awake, receives the
 * activity and session ids through Init and SetEventId, and then serves the screen's requests for
 * Riders Portal links, marking friends, loading and saving snapshots, saving FTP and creating
 * personal-record images. Upload progress arrives as messages. The handlers and ReUploadAction
 * keep activityUploadState in step with the screen, while Update polls DoActivityProcessCheck so
 * that a Pending state lasting five seconds becomes Failed. The server id is stored once and
 * reused for portal links, snapshot saving and matching ActivityCreatedMessage, while snapshot and
 * FTP choices are mirrored through the SignalR app state provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Composers;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    using UIUtils = Sydenor.UI.Common.UIUtils;
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    /// <summary>
    /// Upload and creation handlers ignore messages for other activities; the companion-app
    /// handlers act only on specific action types.
    /// </summary>
    public class ActivitySummaryScreenController :
        UitkScreenController,
        IHandle<CompAppActionMessage>,
        IHandle<CompAppActionMessage<CompAppSelectSnapshots>>,
        IHandle<ActivityUploadStatusMessage>,
        IHandle<ActivityCreatedMessage>
    {
        /// <summary>
        /// Screen view on the same GameObject; every visible update of upload state or snapshots
        /// goes through it.
        /// </summary>
        private ActivitySummaryScreen screen;
        private IActivityManager activityManager;
        private IUserProfileManager userProfileManager;
        private IFriendManager friendManager;
        private ISnapshotManager snapshotManager;
        private IFeatureFlagManager featureFlagManager;
        private SydenorUrlProvider urlProvider;

        /// <summary>
        /// Restarted by ReUploadAction and on entering Pending, so the Pending timeout counts
        /// from when Pending began, not from Awake.
        /// </summary>
        private IClock activityProcessCheckClock;
        /// <summary>
        /// Pending timeout: once Pending has lasted this long on activityProcessCheckClock,
        /// DoActivityProcessCheck marks the upload Failed.
        /// </summary>
        private static readonly TimeSpan ActivityProcessCheckInterval = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Completed in OnAppear on a pushed appearance, so callers can await until the screen is
        /// on the stack.
        /// </summary>
        private readonly TaskCompletionSource<bool> screenPushed = new();
        public Task<bool> ScreenPushedToStackTask => screenPushed.Task;

        /// <summary>
        /// Server-side activity id; it stays null or empty until Init or an upload status message
        /// supplies one, and once set it is never replaced.
        /// </summary>
        private string activityServerId;
        public Guid ActivityLocalId { get; private set; }
        private Guid trainingSessionId;
        private Guid eventSessionId;
        private ActivityUploadState activityUploadState;
        private ISignalRAppStateProvider signalRAppStateProvider;
        /// <summary>
        /// Number of selected media at the last GetUploadedSnapshots call, used only by the close
        /// analytics in PersistSelectedSnapshots; it stays 0 if snapshots were never fetched.
        /// </summary>
        private int originalSnaphotCount;

        /// <summary>
        /// Services come from the IoC container here, so Init and the other public methods must not
        /// run before Awake.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            screen = GetComponent<ActivitySummaryScreen>();
            activityManager = IoC.Get<IActivityManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            friendManager = IoC.Get<IFriendManager>();
            snapshotManager = IoC.Get<ISnapshotManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();

            // A fresh clock starts the timeout count; it only matters once the state becomes
            // Pending.
            activityProcessCheckClock = new ClockDefault();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
        }

        protected void Update()
        {
            // Runs every frame; the check returns at once unless the upload is Pending.
            DoActivityProcessCheck();
        }

        /// <summary>
        /// Reads the stored server id and upload state, so the screen shows the right upload status
        /// before any status message arrives.
        /// </summary>
        public void Init(Guid activityLocalIdToSet, Guid trainingSessionIdToSet)
        {
            this.ActivityLocalId = activityLocalIdToSet;
            trainingSessionId = trainingSessionIdToSet;

            var serverId = activityManager.GetServerId(activityLocalIdToSet);
            TrySetActivityServerId(serverId);

            var uploadState = activityManager.GetActivityUploadState(activityLocalIdToSet);
            activityUploadState = uploadState;
            screen.UpdateUploadInfo(activityUploadState);
        }

        /// <summary>
        /// If this is never called, eventSessionId stays Guid.Empty and
        /// ShowLeaderboardOnRidersPortal only logs an error.
        /// </summary>
        public void SetEventId(Guid eventSessionIdToSet)
        {
            this.eventSessionId = eventSessionIdToSet;
        }

        public async Task SendFriendRequest(string firebaseUid)
        {
            await friendManager.SendFriendRequestAsync(firebaseUid, CancellationToken.None);
        }

        /// <summary>
        /// Loads the full friend list once and compares each rider's FirebaseUid against it; riders
        /// with no match are left unchanged.
        /// </summary>
        public async Task IdentifyFriendsInFlyByRiders(IEnumerable<ActivitySummaryFlyByRiderViewModel> flybyRiders)
        {
            var allFriendsList = await friendManager.GetAllFriendsAsync(CancellationToken.None);

            foreach (var rider in flybyRiders)
            {
                // Check if the rider is in the friend list
                if (allFriendsList.Any(f => f.FirebaseUid == rider.FirebaseUid))
                {
                    // Mark the rider as a friend
                    rider.SetAsFriend();
                }
            }
        }

        /// <summary>
        /// Same matching as IdentifyFriendsInFlyByRiders, applied to leaderboard entries.
        /// </summary>
        public async Task IdentifyFriendsInEventLeaderboard(IEnumerable<ActivitySummaryEventLeaderboardEntryViewModel> results)
        {
            var allFriendsList = await friendManager.GetAllFriendsAsync(CancellationToken.None);

            foreach (var entry in results)
            {
                // Check if the leaderboard entry is in the friend list
                if (allFriendsList.Any(f => f.FirebaseUid == entry.FirebaseUid))
                {
                    // Mark the entry as a friend
                    entry.SetAsFriend();
                }
            }
        }

        /// <summary>
        /// Without a server id the public link falls back to the user's activity list; with one it
        /// points to this activity's detail page.
        /// </summary>
        public async Task ShowActivityOnRidersPortal()
        {
            var publicUrl = string.IsNullOrEmpty(activityServerId)
                ? this.urlProvider.GetPublicUrl(RidersPortalAuthUrl.MyActivities.ToPublic())
                : this.urlProvider.GetPublicUrl(RidersPortalAuthUrl.ActivityDetail.ToPublic(), this.activityServerId);

            // With an external browser an authenticated URL is fetched; otherwise the public URL
            // is shown as a QR code to open on another device.
            if (AppConfig.CanUseExternalBrowser)
            {
                try
                {
                    // The auth URL also falls back to the activity list when the upload Failed,
                    // even if a server id is known, whereas publicUrl checks only the id.
                    var authUrl = string.IsNullOrEmpty(activityServerId) || activityUploadState == ActivityUploadState.Failed
                        ? await this.urlProvider.GetAuthUrl(RidersPortalAuthUrl.MyActivities)
                        : await this.urlProvider.GetAuthUrl(RidersPortalAuthUrl.ActivityDetail, this.activityServerId);

                    // The await may outlast the screen, and a destroyed screen opens nothing.
                    if (!IsDestroyed)
                    {
                        UIUtils.OpenUrl(authUrl);
                    }
                }
                catch
                {
                    // Any exception while fetching or opening the auth URL falls back to the
                    // public URL.
                    UIUtils.OpenUrl(publicUrl);
                }
            }
            else
            {
                var qrDialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        publicUrl.ToString(),
                        I18n.Get("ActivitySummaryUploadRidersPortalButton")
                    )
                );
                screen.ShowDialog(qrDialog, true);
            }
        }

        public async Task ShowLeaderboardOnRidersPortal()
        {
            if (this.eventSessionId == Guid.Empty)
            {
                Log.Error("Event ID is not set. Redirecting to the event leaderboard is not possible.");
                return;
            }

            // Same browser, auth and QR flow as ShowActivityOnRidersPortal, keyed by the event
            // session id.
            var publicUrl = this.urlProvider.GetPublicUrl(RidersPortalAuthUrl.EventLeaderboard.ToPublic(), this.eventSessionId);

            if (AppConfig.CanUseExternalBrowser)
            {
                try
                {
                    var authUrl = await this.urlProvider.GetAuthUrl(RidersPortalAuthUrl.EventLeaderboard, this.eventSessionId);

                    if (!IsDestroyed)
                    {
                        UIUtils.OpenUrl(authUrl);
                    }
                }
                catch
                {
                    UIUtils.OpenUrl(publicUrl);
                }
            }
            else
            {
                var qrDialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        publicUrl.ToString(),
                        I18n.Get("EventLeaderboardFullLeaderboardButton")
                    )
                );
                screen.ShowDialog(qrDialog, true);
            }
        }

        public async Task ShowSegmentLeaderboardOnRidersPortal(int routeId, string segmentId)
        {
            // A null or empty segment id stops here with an error log; routeId is not checked.
            if (segmentId.IsNullOrEmpty())
            {
                Log.Error("Segment ID is not set. Redirecting to the segment leaderboard is not possible.");
                return;
            }

            // Both the public and the auth URL carry the route id and the segment id.
            var publicUrl = this.urlProvider.GetPublicUrl(RidersPortalAuthUrl.SegmentLeaderboard.ToPublic(), routeId, segmentId);

            if (AppConfig.CanUseExternalBrowser)
            {
                try
                {
                    var authUrl = await this.urlProvider.GetAuthUrl(RidersPortalAuthUrl.SegmentLeaderboard, routeId, segmentId);

                    if (!IsDestroyed)
                    {
                        UIUtils.OpenUrl(authUrl);
                    }
                }
                catch
                {
                    UIUtils.OpenUrl(publicUrl);
                }
            }
            else
            {
                var qrDialog = QRDialog.Create(
                    QRDialogViewModelFactory.CreateFromStringUrl(
                        publicUrl.ToString(),
                        I18n.Get("FullLeaderboardButton")
                    )
                );
                screen.ShowDialog(qrDialog, true);
            }
        }

        public void OnToggleFtp(bool saveFtp)
        {
            // nameof(saveFtp) passes the string "saveFtp" as the change name; the edit does
            // nothing when the session data, its summary or its FTP test is null.
            signalRAppStateProvider.ChangeTrainingSessionData(nameof(saveFtp), d =>
            {
                if (d?.Summary?.FtpTest != null)
                {
                    d.Summary.FtpTest.SaveFtp = saveFtp;
                }
            });
        }

        public void OnSelectSnapshots(IEnumerable<string> snapshots)
        {
            // The null-conditional call makes this a no-op when no app state provider was
            // resolved.
            signalRAppStateProvider?.UpdateSnapshotsSelection(snapshots);
        }

        /// <summary>
        /// Clock and state are reset before awaiting, so the screen shows Uploading at once.
        /// </summary>
        public async Task ReUploadAction()
        {
            activityProcessCheckClock = new ClockDefault();
            activityUploadState = ActivityUploadState.Uploading;
            screen.UpdateUploadInfo(activityUploadState);
            await activityManager.TryReuploadActivityAsync(ActivityLocalId, CancellationToken.None);
        }

        public override void OnAppear(bool pushed)
        {
            // A pushed appearance only completes ScreenPushedToStackTask; the scroll hint is shown
            // only on appearances that are not pushes.
            base.OnAppear(pushed);
            if (pushed)
            {
                screenPushed.SetResult(true);
                return;
            }
            screen.ShowScrollHint().AsyncCall();
        }

        /// <summary>
        /// The close event records whether the selection changed; for example, 4 snapshots at first
        /// and 2 kept gives "snapshots/modified/original-count/4/new-count/2".
        /// </summary>
        public async Task PersistSelectedSnapshots(ActivitySummaryViewModel viewModel, List<string> selectedSnapshots, bool modified)
        {
            (screen.AnalyticName + "/close")
                .Fire(
                    modified
                        ? $"snapshots/modified/original-count/{originalSnaphotCount}/new-count/{selectedSnapshots.Count}"
                        : $"snapshots/unmodified/count/{selectedSnapshots.Count}");

            // Takes the server id from this controller, so it may still be null or empty, but
            // takes the local and training session ids from the view model.
            var info = new PersistMediaActivityInfo(activityServerId, viewModel.ActivityLocalId, viewModel.TrainingSessionId, selectedSnapshots);

            await snapshotManager.PersistSelectedSnapshots(info);
        }

        public void SaveFtpOnFtpTest(WorkoutActivitySummaryViewModel viewModel, bool shouldSave)
        {
            // Returns without firing analytics when there is no FTP test result.
            if (viewModel?.FtpTestResult == null)
            {
                return;
            }

            // The close event fires whether or not the user saves; new FTP 250 against user FTP
            // 240 with saving gives "ftp-test/save/True/improvement/True".
            var newFtp = viewModel.FtpTestResult.NewFtp;
            var userFtp = viewModel.FtpTestResult.UserFtp;

            (this.screen.AnalyticName + "/close")
                .Fire(
                    $"ftp-test/save/{shouldSave}/improvement/{(newFtp > userFtp)}");

            if (!shouldSave)
            {
                return;
            }

            // The profile gets the new FTP only when shouldSave is true.
            userProfileManager.Save(u => u.WithFtp(newFtp));
        }

        public async Task<ActivitySummarySnapshotsViewModel> GetUploadedSnapshots()
        {
            var snapshotsData = await snapshotManager.GetUploadedSnapshots(trainingSessionId);
            // Recorded for the close analytics in PersistSelectedSnapshots.
            originalSnaphotCount = snapshotsData.SelectedMedia.Count;

            // Mirrors the uploaded image names and the current selection to the app state; with no
            // provider nothing is sent.
            signalRAppStateProvider?
                .UpdateSnapshots(
                    snapshotsData.UploadedImages?.Select(x => x.Name),
                    snapshotsData.SelectedMedia?.ToList());

            return snapshotsData;
        }

        /// <summary>
        /// Only a stuck Pending state times out. Uploading, Uploaded and other states are never
        /// changed here.
        /// </summary>
        private void DoActivityProcessCheck()
        {
            if (activityUploadState != ActivityUploadState.Pending)
            {
                return;
            }

            // Time is measured from the last clock reset; for example, Pending set at 0 s stays
            // Pending until the first frame at or after 5 s, then becomes Failed and the screen is
            // refreshed.
            if (activityProcessCheckClock.Now < ActivityProcessCheckInterval)
            {
                return;
            }

            activityUploadState = ActivityUploadState.Failed;
            screen.UpdateUploadInfo(activityUploadState);
        }

        private void TrySetActivityServerId(string serverId)
        {
            // The first non-empty id wins: once one is stored, later ids from Init or status
            // messages are ignored.
            if (string.IsNullOrEmpty(activityServerId))
            {
                this.activityServerId = serverId;
            }
        }

        public async Task TryTriggerPersonalRecordsSnapshot(IReadOnlyList<PersonalRecordItem> records, RouteOverview route)
        {
            // Null or empty records produce no image; a missing route only leaves the thumbnail
            // URL null for the composer.
            if (records == null || records.Count == 0)
            {
                return;
            }

            var routeImageUrl = route?.Thumbnail;

            var texture = await UitkScreensManager.Instance
                .InstantiateComposer<PersonalRecordComposer>()
                .CreateImage(routeImageUrl, records);

            // Nothing is uploaded if the composer returned no texture.
            if (texture != null)
            {
                await UploadPersonalRecords(texture);
            }
        }

        private async Task UploadPersonalRecords(Texture2D screenshot)
        {
            // Builds the image info for this training session and uploads it; SetSnapshots runs
            // only after the upload has finished.
            var snapshotInfo = await SnapshotImageInfo.CreatePersonalRecordImageAsync(screenshot, trainingSessionId);
            await this.snapshotManager.UploadAccomplishmentImage(snapshotInfo);
            screen.SetSnapshots(false);
        }

        public void EndCompAppTrainingSession()
        {
            // Does nothing when no app state provider was resolved.
            signalRAppStateProvider?.EndTrainingSessionState();
        }

        void IHandle<ActivityUploadStatusMessage>.Handle(ActivityUploadStatusMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Status messages for other activities are ignored.
            if (message.ActivityLocalId != ActivityLocalId)
            {
                return;
            }

            // The clock restarts only on the change into Pending, so repeated Pending messages do
            // not extend the timeout: Pending at 0 s and again at 3 s still fails at 5 s.
            if (message.State == ActivityUploadState.Pending && activityUploadState != ActivityUploadState.Pending)
            {
                activityProcessCheckClock = new ClockDefault();
            }

            this.activityUploadState = message.State;

            // None and Uploading are stored but neither refresh the screen nor read the server id;
            // every other state, Pending included, records the id if none is set yet and updates
            // the screen.
            switch (message.State)
            {
                case ActivityUploadState.None:
                case ActivityUploadState.Uploading:
                    break;
                default:
                    TrySetActivityServerId(message.ActivityId);
                    screen.UpdateUploadInfo(activityUploadState);
                    break;
            }
        }

        void IHandle<ActivityCreatedMessage>.Handle(ActivityCreatedMessage message)
        {
            if (message == null)
            {
                return;
            }

            // Matched by server id rather than local id.
            if (message.ActivityId != this.activityServerId)
            {
                return;
            }

            // Creation sets Uploaded whatever the previous state was, which also stops the Pending
            // timeout.
            this.activityUploadState = ActivityUploadState.Uploaded;
            screen.UpdateUploadInfo(activityUploadState);
        }

        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            // Actions other than these two are ignored.
            switch (message.Action)
            {
                case CompAppIncomingActionType.CloseSummary:
                    this.screen.Close();
                    break;
                case CompAppIncomingActionType.ToggleSaveFtp:
                    this.screen.ToggleFtp();
                    break;
            }
        }

        void IHandle<CompAppActionMessage<CompAppSelectSnapshots>>.Handle(CompAppActionMessage<CompAppSelectSnapshots> message)
        {
            // Only SelectSnapshots actions pass their snapshot list to the screen.
            if (message.Action == CompAppIncomingActionType.SelectSnapshots)
            {
                screen.SelectSnapshots(message.Data.Snapshots);
            }
        }
    }
}
