/*
 * Renders one club challenge route card and lets the user pick (lock) or release (unlock) that
 * route through ClubChallengeManager. The constructor binds the child elements once and, when data
 * is given, hands over to Set. Set derives the completed, locked and own-pick state from the view
 * model, toggles classes and labels, decides which button to show and wires their handlers. The
 * mode and the button result then make the tile either inert or a single click target. Lock and
 * unlock requests run asynchronously and report failures with toasts. ownPick and hasButtons are
 * written by Set and read later by MakeTileInert and UpdateFocusTarget.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using BelsadexForUnity;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Route;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using static Sydenor.UI.Common.Consts.Colors.Design3.NonContextual;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class ClubChallengeRouteTile : Tile
    {
        /// <summary>
        /// Interactive allows locking, unlocking and click-through, while both read-only modes hide
        /// the lock button and restrict unlocking. ReadOnlyOwn never marks a route as locked by
        /// others. ReadOnlyOther drops the click action and leaves the tile inert unless an unlock
        /// button is shown.
        /// </summary>
        public enum Mode
        {
            Interactive,
            ReadOnlyOwn,
            ReadOnlyOther,
        }
        
        private readonly VisualElement tileBackground;
        private readonly Label titleLabel;

        private readonly RouteProfile routeProfile;
        private readonly RemoteImage image;
        private readonly RemoteImage lockedOrFinishedByProfileImage;
        private readonly Label lockedOrFinishedByLabel;
        private readonly Label lockedOrFinishedByProfileName;
        private readonly VisualElement userNameBackground;
        private readonly Button lockButton;
        private readonly Button unlockButton;
        private readonly Label reward;
        private readonly Label availableLabel;
        
        private readonly string currentUserId;
        private readonly Mode mode;
        private bool ReadOnly => mode != Mode.Interactive;
        /// <summary>
        /// True when either button is visible after the last Set; SetGridMargins reapplies it
        /// through UpdateFocusTarget, so a later grid update keeps the same focusability.
        /// </summary>
        private bool hasButtons;
        /// <summary>
        /// True only for a route that is locked and not completed, with the current user as the
        /// locker; it keeps the read-only--other style off the user's own pick.
        /// </summary>
        private bool ownPick;
        /// <summary>
        /// Optional per-route predicate; when it is null or returns false, the unlock request is
        /// sent at once.
        /// </summary>
        private readonly Func<ClubChallengeRouteViewModel, bool> requiresUnlockConfirmation;
        /// <summary>
        /// Gets the route and a continuation; the unlock is sent only if this callback invokes that
        /// continuation.
        /// </summary>
        private readonly Action<ClubChallengeRouteViewModel, Action> showUnlockConfirmation;

        /// <summary>
        /// With data null, only the elements and callbacks are bound and the tile stays empty until
        /// Set is called. With data, the click action opens the route detail for data.RouteId.
        /// </summary>
        public ClubChallengeRouteTile(VisualElement root,
            ClubChallengeManager clubChallengeManager,
            string currentUserId,
            ClubChallengeRouteViewModel data = null,
            Mode mode = Mode.Interactive,
            Func<ClubChallengeRouteViewModel, bool> requiresUnlockConfirmation = null,
            Action<ClubChallengeRouteViewModel, Action> showUnlockConfirmation = null,
            CancellationToken ct = default,
            bool lockedAllRoutes = false,
            bool userIsClubOwner = false,
            Action reloadAction = null) : base(root)
        {
            this.mode = mode;
            this.currentUserId = currentUserId;

            tileBackground = root.AssertQ("TileBackground");

            titleLabel = root.AssertQ<Label>("TitleLabel");

            routeProfile = root.AssertQ<RouteProfile>("RouteProfile");
            image = root.AssertQ<RemoteImage>("Image");

            lockedOrFinishedByProfileImage = root.AssertQ<RemoteImage>("AvatarImage");
            lockedOrFinishedByLabel = root.AssertQ<Label>("LockedOrFinishedByLabel");
            lockedOrFinishedByProfileName = root.AssertQ<Label>("UserName");
            userNameBackground = root.AssertQ("UserNameBackground");
            reward = root.AssertQ<Label>("Reward");
            availableLabel = root.AssertQ<Label>("Available");

            lockButton = root.AssertQ<Button>("LockButton");
            unlockButton = root.AssertQ<Button>("UnlockButton");
            
            this.requiresUnlockConfirmation = requiresUnlockConfirmation;
            this.showUnlockConfirmation = showUnlockConfirmation;
            
            // Registered once here; each later Set call only changes ClickAction and the button
            // handlers.
            tileBackground.Clicked(Click);

            if (data != null)
                Set(data, clubChallengeManager, () => (AddressRedirectionDeeplinkResolver.GoToRouteDetail(data.RouteId)).AsyncCall(), ct, lockedAllRoutes, userIsClubOwner, reloadAction);
        }

        /// <summary>
        /// Disables picking for everything background.Query() returns, then re-enables the
        /// background and both buttons; the blanket Ignore must come first or it would undo the
        /// re-enabled elements.
        /// </summary>
        private void MakeBackgroundSingleClickTarget()
        {
            background.Query().ForEach(element => element.pickingMode = PickingMode.Ignore);

            // as the last in hierarchy, intercepts the whole area via the background element (big border padding)
            background.pickingMode = PickingMode.Position;

            // makes it possible to put the click to lock button, which is in the background
            lockButton.pickingMode = PickingMode.Position;
            unlockButton.pickingMode = PickingMode.Position;
        }

        /// <summary>
        /// Used for ReadOnlyOther tiles that have no unlock button; unlike
        /// MakeBackgroundSingleClickTarget, it leaves no button pickable.
        /// </summary>
        private void MakeTileInert()
        {
            background.EnableInClassList("read-only--other", !ownPick);
            background.DeactivateChildrenPicking();
        }

        public override void SetGridMargins()
        {
            base.SetGridMargins();
            // Applies the hasButtons value from the last Set after the base margin update.
            UpdateFocusTarget();
        }

        /// <summary>
        /// Dont make the background focus target when it contains buttons,
        /// our own navigation will handle navigation to buttons via background
        /// </summary>
        private void UpdateFocusTarget()
        {
            if (Root is Focusable focusable)
                focusable.focusable = !hasButtons;
        }
        
        public void Set(ClubChallengeRouteViewModel data, ClubChallengeManager clubChallengeManager, Action onClickActionOverride = null, CancellationToken ct = default, bool lockedAllRoutes = false, bool userIsClubOwner = false, Action reloadAction = null)
        {
            // The tile can be set again with new data, so update functions registered by an
            // earlier Set are dropped first.
            ClearRegisteredUpdateFuncs();
            
            Analytics = data.Analytics;

            titleLabel.text = data.Name.ToUpper();
            image.Url = data.Thumbnail;

            // Example: a route completed by the current user gives completed true, isLocked false
            // (isLocked needs the route to be unfinished), showAvatar true and ownPick false.
            var completed = data.Completion == RouteCompletion.Completed;
            var isLocked = completed == false && string.IsNullOrEmpty(data.LockedByUserId) == false;
            // showAvatar ignores completion, so a route the current user finished still shows the
            // user name background.
            var showAvatar = string.IsNullOrEmpty(data.LockedByUserId) == false && data.LockedByUserId == currentUserId;

            ownPick = isLocked && showAvatar;
            // Example: a route locked by "B" seen by user "A" in Interactive mode gives ownPick
            // false and isLockedByOthers true; in ReadOnlyOwn the same route gives false.
            var isLockedByOthers = isLocked && mode != Mode.ReadOnlyOwn && !ownPick;
            userNameBackground.SetDisplay(showAvatar);
            background.EnableInClassList("own-pick", ownPick);
            if (isLocked)
            {
                background.EnableInClassList("read-only", ReadOnly);
                background.EnableInClassList("locked", isLockedByOthers);

                lockedOrFinishedByProfileImage.Url = data.LockedByUserAvatarUrl;
                lockedOrFinishedByLabel.text = I18n.Get("ClubChallengeRoutePickedByLabel");
                lockedOrFinishedByProfileName.text = data.LockedByUserName;
            }

            // Never runs together with the locked block, because isLocked already requires the
            // route to be unfinished.
            if (completed)
            {
                background.AddToClassList("completed");
                lockedOrFinishedByProfileImage.Url = data.LockedByUserAvatarUrl;
                lockedOrFinishedByLabel.text = I18n.Get("ClubChallengeRouteFinishedByLabel");
                lockedOrFinishedByProfileName.text = data.LockedByUserName;
            }

            // UserFinished selects which availability text is shown.
            availableLabel.text = I18n.Get(data.UserFinished ? "ClubChallengeRouteAvailableToOthers" : "ClubChallengeRouteAvailable");

            // The pattern `is Preparation or Riding` applies only to Phase. A free route
            // can be picked in Preparation or Riding, unless every route is already taken.
            var showLockButton = !ReadOnly && isLocked == false && completed == false && lockedAllRoutes == false
                                 && data.Phase is ClubChallengePhase.Preparation or ClubChallengePhase.Riding;
            
            // A non-owner may release only their own pick, and only while the phase is Riding. The
            // club owner may release any pick during Preparation or Riding. In a read-only mode
            // the owner gets the button only when data.UserFinished is set.
            var showUnlockButton = userIsClubOwner == false ?
                !ReadOnly && isLocked && data.Phase == ClubChallengePhase.Riding && !completed && data.LockedByUserId == currentUserId
                    : (!ReadOnly || data.UserFinished) && isLocked && !completed && data.Phase is ClubChallengePhase.Riding or ClubChallengePhase.Preparation;
            
            // Example: in Interactive mode, a non-owner holding their own pick sees the unlock
            // button in Riding but not in Preparation. A club owner in ReadOnlyOwn sees it only
            // when UserFinished is set.
            lockButton.SetDisplay(showLockButton);
            unlockButton.SetDisplay(showUnlockButton);
            
            hasButtons = showLockButton || showUnlockButton;

            // Focusability is refreshed right after hasButtons changes.
            UpdateFocusTarget();

            // The handlers capture this call's data, manager, token and reload action.
            lockButton.Clicked(() => (LockRoute(data, clubChallengeManager, ct, reloadAction)).AsyncCall());
            unlockButton.Clicked(() => OnUnlockClicked(data, clubChallengeManager, ct, reloadAction));

            // ReadOnlyOther discards any override, and a null ClickAction also removes the pointer
            // cursor class below.
            ClickAction = mode == Mode.ReadOnlyOther ? null : onClickActionOverride; 
            background.EnableInClassList("custom-cursor--pointer", ClickAction != null);

            // Hidden at zero or below, but the text is still formatted for every value.
            reward.SetDisplay(data.Reward > 0);
            reward.text = I18n.Get("ClubChallengeRouteReward", data.Reward).ToUpper();
            AddAttributes(data, completed);
            // The dimming flag is isLockedByOthers, so in ReadOnlyOwn the profile is never drawn
            // as locked by others.
            routeProfile.SetData(data.SimplifiedGeometryPoints, completed ? RouteProfile.Completed.Yes : RouteProfile.Completed.No, isLockedByOthers);

            // A ReadOnlyOther tile with an unlock button skips this branch, so its button stays
            // pickable through the single-click setup.
            if (mode == Mode.ReadOnlyOther && !showUnlockButton)
            {
                MakeTileInert();
                return;
            }

            background.EnableInClassList("read-only--other", mode == Mode.ReadOnlyOther && !ownPick);
            MakeBackgroundSingleClickTarget();
        }

        /// <summary>
        /// Rebuilds the attribute list from scratch in display order: distance, climb, either the
        /// actual completion time or the estimate, then coins.
        /// </summary>
        private void AddAttributes(ClubChallengeRouteViewModel data, bool isCompleted)
        {
            attributes.Clear();

            var (numberPart, unitPart) = Units.FormatDistanceParts(data.DistanceMeters, UnitSystem, 0);

            AddAttribute(UnitsFormatter.Format(numberPart, unitPart, UnitsFormatter.SpacingFormat.SingleSpace), "Images/Vector/icon-distance");
            AddAttribute(new Climb(data.AscendedMeters).GetFormattedValue(), "Images/Vector/icon-elevation");
            
            // A completed route without a CompletionTime falls back to the estimated time.
            if (isCompleted && data.CompletionTime != null)
                AddAttribute(new Duration(data.CompletionTime.Value.TotalSeconds).GetFormattedValue(), "Images/Vector/icon-stopwatch");
            else
                AddAttribute(new EstimatedTime(data.EstimatedTime.TotalSeconds).GetFormattedValue(), "Images/Vector/icon-eta");
            
            // Coins appear only when positive and are tinted yellow.
            if (data.CoinsForCompletion > 0)
                AddAttribute(new Coins(data.CoinsForCompletion).GetFormattedValue(), "Images/Vector/icon-coin", JonquilYellow.Default);
        }

        /// <summary>
        /// Soft-disables the lock button before the request, and it stays disabled on success. A
        /// ClubChallengeException shows its own message and calls reloadAction without re-enabling
        /// the button. Network and other errors re-enable the button so the user can retry.
        /// </summary>
        private async Task LockRoute(ClubChallengeRouteViewModel data, ClubChallengeManager clubChallengeManager, CancellationToken ct = default, Action reloadAction = null)
        {
            try
            {
                lockButton.SetSoftEnabled(false);

                // The route id is sent as a string along with the item type Route.
                await clubChallengeManager.SendClubChallengeLockedItemsAsync(
                    data.ChallengeId,
                    data.RouteId.ToString(),
                    ClubChallengeItemType.Route,
                    ct);
            }
            catch (ClubChallengeException e)
            {
                Log.Warn(e, "Failed to lock route [ChallengeId: {ChallengeId}, RouteId: {RouteId}]", data.ChallengeId, data.RouteId);
                new Toast(e.MessageFromLockedException(), ToastStyle.Error).Show();
                reloadAction?.Invoke();
            }
            catch (Exception e) when (e is HttpRequestException || e is TimeoutException)
            {
                // ClubChallengeException is caught first, so this branch sees only HTTP and
                // timeout failures.
                lockButton.SetSoftEnabled(true);
                Log.Warn(e, "Connection problem while locking route [ChallengeId: {ChallengeId}, RouteId: {RouteId}]", data.ChallengeId, data.RouteId);
                new Toast(I18n.Get("ClubChallengeLockNetworkErrorMessage"), ToastStyle.Error).Show();
            }
            catch (Exception e)
            {
                lockButton.SetSoftEnabled(true);
                Log.Warn(e, "Failed to lock route [ChallengeId: {ChallengeId}, RouteId: {RouteId}] Cause: {Cause}", data.ChallengeId, data.RouteId, e.Message);
                new Toast(I18n.Get("ClubChallengeLockRouteUnknownErrorMessage"), ToastStyle.Error).Show();
            }
        }
        /// <summary>
        /// Mirrors LockRoute with the unlock button, the unlock request and the unlock-specific
        /// messages, including the reload after a ClubChallengeException.
        /// </summary>
        private async Task UnlockRoute(ClubChallengeRouteViewModel data, ClubChallengeManager clubChallengeManager, CancellationToken ct = default, Action reloadAction = null)
        {
            try
            {
                unlockButton.SetSoftEnabled(false);

                await clubChallengeManager.SendClubChallengeUnlockedItemsAsync(
                    data.ChallengeId,
                    data.RouteId.ToString(),
                    ClubChallengeItemType.Route,
                    ct);
            }
            catch (ClubChallengeException e)
            {
                Log.Warn(e, "Failed to unlock route [ChallengeId: {ChallengeId}, RouteId: {RouteId}]", data.ChallengeId, data.RouteId);
                new Toast(e.MessageFromUnlockedException(), ToastStyle.Error).Show();
                reloadAction?.Invoke();
            }
            catch (Exception e) when (e is HttpRequestException || e is TimeoutException)
            {
                unlockButton.SetSoftEnabled(true);
                Log.Warn(e, "Connection problem while unlocking route [ChallengeId: {ChallengeId}, RouteId: {RouteId}]", data.ChallengeId, data.RouteId);
                new Toast(I18n.Get("ClubChallengeUnlockNetworkErrorMessage"), ToastStyle.Error).Show();
            }
            catch (Exception e)
            {
                unlockButton.SetSoftEnabled(true);
                Log.Warn(e, "Failed to unlock route [ChallengeId: {ChallengeId}, RouteId: {RouteId}] Cause: {Cause}", data.ChallengeId, data.RouteId, e.Message);
                new Toast(I18n.Get("ClubChallengeUnlockRouteUnknownErrorMessage"), ToastStyle.Error).Show();
            }
        }
        /// <summary>
        /// Example: when requiresUnlockConfirmation returns true, the request waits for
        /// showUnlockConfirmation to call OnConfirm. When it is null or returns false, OnConfirm
        /// runs immediately.
        /// </summary>
        private void OnUnlockClicked(
            ClubChallengeRouteViewModel data,
            ClubChallengeManager clubChallengeManager,
            CancellationToken ct,
            Action reloadAction)
        {
            if (requiresUnlockConfirmation != null && 
                requiresUnlockConfirmation.Invoke(data))
            {
                // If confirmation is required but no showUnlockConfirmation was supplied, nothing
                // is sent.
                showUnlockConfirmation?.Invoke(data, OnConfirm);
            }
            else
            {
                OnConfirm();
            }

            return;

            // Captures the click's arguments so the confirmation callback can start the unlock
            // later.
            void OnConfirm()
            {
                UnlockRoute(data, clubChallengeManager, ct, reloadAction).AsyncCall();
            }
        }

        public void SetUpNavigation(INavigationSetup navigation)
        {
            // Moving right from the background goes to whichever button Or resolves, and both
            // buttons lead back left, so directional navigation reaches the buttons only through
            // the background.
            tileBackground.Navigation(navigation).Right(
                lockButton.Or(unlockButton));

            lockButton.Navigation(navigation).Left(tileBackground);
            unlockButton.Navigation(navigation).Left(tileBackground);
        }
    }
}
