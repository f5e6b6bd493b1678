/*
 * Shows an overlay that lists a club challenge's routes as focusable tiles and offers a way on to
 * the full challenge. Awake marks the screen as an overlay and caches the signed-in user's id.
 * LoadViews resolves the two buttons and the tile container and wires their clicks. Init
 * dereferences those elements, so it must run after LoadViews: it stores the challenge id,
 * rebuilds one tile per route with locked routes moved to the end, then calls ReScan.
 * SetUpNavigation links each tile and both buttons for directional movement.
 */
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Newtonsoft.Json;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using PeldaRia.Assetbundles;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ClubChallenge;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Route;
using Sydenor.Backend.Sys;
using Sydenor.Backend.User;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Video;
using UnityEngine;
using UnityEngine.UIElements;

#nullable enable

namespace Sydenor.UI.UIToolkit.Clubs
{
    /// <summary>
    /// Overlay screen listing a club challenge's routes as tiles.
    /// Tapping a tile opens the route detail; tapping the Continue button closes this
    /// overlay and pushes <see cref="ClubChallengeScreenAddress"/> for the challenge.
    /// </summary>
    public class ClubChallengeStartedScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Added to the root of each tile that Init clones.
        /// </summary>
        private const string RouteTileClass = "route-tile";

        /// <summary>
        /// Cloned once per route in Init; it must be assigned in the inspector before Init runs, or
        /// the null-forgiving dereference throws.
        /// </summary>
        [SerializeField]
        private VisualTreeAsset? routeTileTemplate;

        private Button? closeButton;
        private Button? continueButton;
        private VisualElement? contentContainer;

        /// <summary>
        /// Holds the tiles from the latest Init. It is cleared on each Init, so SetUpNavigation
        /// only ever wires the current set.
        /// </summary>
        private readonly List<Tile> tiles = new List<Tile>();
        private string? currentUserId;
        private string? challengeId;

        public override string AnalyticName => "club-challenge/started-screen";

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            // This is null when GetUser returns no user, and every tile then receives a null user
            // id.
            currentUserId = IoC.Get<IUserProfileManager>().GetUser()?.FirebaseUid;
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);
            continueButton = root.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(ContinueToChallengeDetail);
            contentContainer = root.AssertQ<VisualElement>("ContentContainer");
        }

        /// <summary>
        /// Populate the screen with a tile per challenge route and remember the challenge id
        /// so the Continue button can navigate to the challenge detail via
        /// <see cref="ClubChallengeScreenAddress"/>.
        /// </summary>
        public void Init(
            string challengeId,
            ClubChallengeManager clubChallengeManager,
            IReadOnlyList<ClubChallengeRouteViewModel> lockedRoutes,
            bool showContinueButton = true)
        {
            this.challengeId = challengeId;
            continueButton!.SetDisplay(showContinueButton);

            // Clearing both the container and the list makes Init repeatable: a second call
            // replaces the tiles instead of appending to them.
            contentContainer!.Clear();
            tiles.Clear();

            // Locked routes go last
            var sortedLockedRoutes = lockedRoutes.OrderBy(r => r.Completion == RouteCompletion.Locked).ToList();

            // OrderBy is a stable sort on a bool key, with false before true. Unlocked routes
            // therefore keep their given order and locked ones follow: [A locked, B open, C
            // locked] becomes [B, A, C].
            foreach (var lockedRoute in sortedLockedRoutes)
            {
                var tileElement = routeTileTemplate!.Instantiate();
                tileElement.AddToClassList(RouteTileClass);
                contentContainer.Add(tileElement);

                // Every tile is built in ReadOnlyOwn mode, and Set then binds the route data and
                // the click handler.
                var tile = new ClubChallengeRouteTile(tileElement, clubChallengeManager, currentUserId, null,
                    ClubChallengeRouteTile.Mode.ReadOnlyOwn, null, null, default, false, false, null);
                // The foreach variable is fresh on each iteration, so each lambda opens its own
                // route and not the last one.
                tile.Set(lockedRoute, clubChallengeManager, () => OpenRouteDetail(lockedRoute), default, false, false, null);
                // This makes the tile a focus target for the navigation wired in SetUpNavigation.
                tile.Root.focusable = true;
                tiles.Add(tile);
            }

            ReScan();
        }

        private static void OpenRouteDetail(ClubChallengeRouteViewModel lockedRoute)
        {
            // The navigation runs fire-and-forget, and this overlay is not closed here.
            AddressRedirectionDeeplinkResolver.GoToRouteDetail(lockedRoute.RouteId).AsyncCall();
        }

        private void ContinueToChallengeDetail()
        {
            // Close runs before the id check, so the button always dismisses the overlay. The
            // challenge screen is pushed only if Init supplied a non-empty id.
            Close();
            if (string.IsNullOrEmpty(challengeId)) return;
            Screens.Push(new ClubChallengeScreenAddress(challengeId!));
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = continueButton!.Then(closeButton!);

            closeButton!.Navigation(navigation)
                .Down(contentContainer!, continueButton!);

            continueButton!.Navigation(navigation)
                .Up(contentContainer!, closeButton!);

            // Every tile gets the same up and down targets, so a vertical move from any tile
            // leaves the list toward the close or continue button.
            foreach (var tile in tiles)
            {
                tile.Root.Navigation(navigation)
                    .Up(contentContainer!, closeButton!)
                    .Down(contentContainer!, continueButton!);
            }
        }
    }
}
