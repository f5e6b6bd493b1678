/*
 * Runs the action buttons of a route detail page: start, setup, favourite, ride-later, watch and
 * download. Set takes the view model and syncs the toggle states, the download view, the "new"
 * setup indicator and the start component. In the background it then points the video check at the
 * route and may show a user-generated-content warning. Setup indicators follow flags in the remote
 * user settings and are read again whenever those settings change. Favourite and ride-later first
 * call the route manager and only then flip their local state and styling.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.RideSettings;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;
using SydenorButtonExtensions = Sydenor.UI.UIToolkit.Common.Elements.ButtonExtensions;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class RouteButtons : DetailContainerScript, IHandle<UserSettingsRemoteChangedMessage>
    {
        private readonly VisualElement setupIndicator;
        private readonly VisualElement setupNewIndicator;
        private readonly Button favoriteButton;
        private readonly Button rideLaterButton;
        private readonly Button watchButton;
        private readonly DownloadRouteButton downloadButton;
        private readonly VisualElement downloadedInfo;

        private readonly IRouteManager routeManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IUserProfileManager userProfileManager;

        /// <summary>
        /// Null until Set runs; ShouldDisplayNewSettings guards for that, and the other handlers
        /// assume the container has loaded.
        /// </summary>
        private RouteButtonsViewModel data;

        /// <summary>
        /// Local mirrors of the toggle states, set from the view model in Set and flipped after
        /// each successful route-manager call.
        /// </summary>
        private bool isFavourite;
        private bool fromRideLater;
        private readonly TrainingStartControlComponent startTrainingComponent;
        private readonly TrainingCheckVideoControlComponent checkVideoComponent;

        private bool IsOpenedFromLongTermChallenge
        {
            // True whenever the container address carries a "long-term-challenge-route" parameter,
            // whatever its value.
            get { return containerAddress.Parameters.TryGetValue("long-term-challenge-route", out string _); }
        }

        /// <summary>
        /// These flag properties read the remote settings on each access, so they always reflect
        /// the most recently saved state.
        /// </summary>
        private bool HelpScreenAlreadyDisplayed
        {
            get { return userSettingsManager.GetRemoteSettings().IsFlagTrue("ride-settings-help"); }
        }

        private bool IgnoreUgcWarning
        {
            get { return userSettingsManager.GetRemoteSettings().IsFlagTrue("user-generated-content-warning"); }
        }

        private bool DiscoveredPacePartners
        {
            get { return userSettingsManager.GetRemoteSettings().IsFlagTrue("pace-partners-discovered"); }
        }

        /// <summary>
        /// The "new" indicator shows only once the help screen has been seen, pace partners are not
        /// yet discovered and the route is AR. Help seen, pace partners undiscovered and a non-AR
        /// route gives false. Before data loads, the null check also gives false.
        /// </summary>
        private bool ShouldDisplayNewSettings
        {
            get
            {
                if (HelpScreenAlreadyDisplayed && !DiscoveredPacePartners)
                {
                    bool isArRoute = data?.IsArRoute ?? false;
                    return isArRoute;
                }

                return false;
            }
        }

        public RouteButtons(VisualElement root, DetailPageButtonsContainer<RouteButtonsViewModel> container) : this(root)
        {
            InitContainer(container);
        }
        
        public RouteButtons(VisualElement root) : base(root)
        {
            startTrainingComponent = new TrainingStartControlComponent();
            checkVideoComponent = new TrainingCheckVideoControlComponent();

            RegisterContainerLoaded<DetailPageButtonsContainer<RouteButtonsViewModel>>(Set);

            routeManager = IoC.Get<IRouteManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            userProfileManager = IoC.Get<IUserProfileManager>(); 
           
            Button startButton = root.AssertQ<Button>("Start");
            Button optionsButton = root.AssertQ<Button>("Setup");
            setupIndicator = optionsButton.AssertQ("Indicator");
            setupNewIndicator = optionsButton.AssertQ("NewIndicator");

            favoriteButton = root.AssertQ<Button>("Favorite");
            rideLaterButton = root.AssertQ<Button>("RideLater");
            watchButton = root.AssertQ<Button>("Watch");

            downloadButton = new DownloadRouteButton(root.AssertQ<Button>("Download"), compact: false);
            downloadedInfo = root.AssertQ("DownloadedInfo");

            startButton.AsyncClicked(StartTraining, "starttrainingbutton");
            optionsButton.Clicked(OpenSetup, "optionsbutton");
            // At construction data is still null, so only the help flag decides here; the "new"
            // indicator stays hidden until Set.
            setupIndicator.SetDisplay(!HelpScreenAlreadyDisplayed);
            setupNewIndicator.SetDisplay(false);

            // The name is passed as a function, so it follows the current toggle state instead of
            // the value at construction.
            favoriteButton.AsyncClicked(ToggleFavourite, ()=> "favoritebutton_" + (isFavourite ? "off" : "on"));
            rideLaterButton.AsyncClicked(ToggleFromRideLater, ()=> "ride-later-" + (fromRideLater ? "off" : "on"));

            watchButton.AsyncClicked(StartWatch, "watchbutton");

            // Only the Done status counts as downloaded; any other status shows the download
            // button again on video routes.
            downloadButton.DownloadStatusChanged += (RouteVideoDownloadStatus status) =>
            {
                bool isDownloaded = status == RouteVideoDownloadStatus.Done;
                UpdateDownloadView(isDownloaded);
            };
        }

        public void Set(DetailPageButtonsContainer<RouteButtonsViewModel> container)
        {
            data = container.Data;

            SetFavouriteButton(data.IsFavourite);
            SetRideLaterButton(data.FromRideLater);
            
            watchButton.SetDisplay(data.CanWatch);

            // The route must be set on the download button before IsDownloaded is read, or the
            // flag would describe the previous route.
            downloadButton.SetRoute(data.Id);
            bool isDownloaded = downloadButton.IsDownloaded;
            UpdateDownloadView(isDownloaded);

            setupNewIndicator.SetDisplay(ShouldDisplayNewSettings);

            startTrainingComponent.Init(data, IsOpenedFromLongTermChallenge);
            // Runs in the background so Set returns at once.
            ShowInitialDialogs(data).AsyncCall();
        }

        private async Task ShowInitialDialogs(RouteButtonsViewModel data)
        {
            // The video check gets its route before the warning is considered, and the warning
            // waits for that to finish.
            await checkVideoComponent.SetRoute(data.Id, data.AvailableVideoGenerations);
            await TryShowUgcWarning(data);
        }

        private void SetFavouriteButton(bool shouldBeFavourite)
        {
            isFavourite = shouldBeFavourite;

            // Both classes are toggled together, so exactly one of the on/off styles is present at
            // a time.
            favoriteButton.EnableInClassList("favorite-button--on", isFavourite);
            favoriteButton.EnableInClassList("favorite-button--off", !isFavourite);

            string tooltipKey = isFavourite ? "RemoveFromFavouritesButton" : "AddToFavouritesButton";
            favoriteButton.SetTooltip("simple/" + tooltipKey);
        }

        private void SetRideLaterButton(bool shouldBeFromRideLater)
        {
            fromRideLater = shouldBeFromRideLater;

            rideLaterButton.EnableInClassList("ride-later-button--on", fromRideLater);
            rideLaterButton.EnableInClassList("ride-later-button--off", !fromRideLater);

            string tooltipKey= fromRideLater ? "ActionButtonsRemoveFromRideLaterButtonTooltip" : "ActionButtonsAddToRideLaterButtonTooltip";
            rideLaterButton.SetTooltip("simple/" + tooltipKey);
        }

        private void OpenSetup()
        {
            RideSettingsScreen screen = Screens.Create<RideSettingsScreen>();
            screen.Set(data, IsOpenedFromLongTermChallenge);
            Screens.Push(screen);

            // The help screen is pushed after the settings screen, so it appears on top of it. The
            // flag is saved so later opens skip it, and the indicator is hidden right away instead
            // of waiting for the settings-change message.
            if (!HelpScreenAlreadyDisplayed)
            {
                var helpScreen = Screens.Create<RideSettingsHelpScreen>();
                helpScreen.ShowFirstTimeInfo = true;
                
                Screens.Push(helpScreen);
                userSettingsManager.SaveRemoteSettings(x =>
                {
                    x.SetFlag("ride-settings-help", true);
                });
                setupIndicator.SetDisplay(false);
            }
        }

        private async Task StartTraining()
        {
            if (!await checkVideoComponent.CheckVideoCompatibility())
            {
                return;
            }
            await startTrainingComponent.StartTraining();
        }

        private async Task StartWatch()
        {
            // Watching runs the video check with the incompatible-only option, then dispatches a
            // watch-mode training command for this route id.
            if (!await checkVideoComponent.CheckVideoCompatibility(onlyShowIncompatibleDialog: true))
            {
                return;
            }

            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(TrainingPrepareSettingsData.CreateWatch(data.Id)));
        }

        private async Task ToggleFavourite()
        {
            // If the route-manager call throws, the lines below are skipped, so no toast appears
            // and the button keeps its old state.
            if (isFavourite)
            {
                await routeManager.UnsetRouteAsFavouriteAsync(data.Id);
                
                new Toast(
                    text: I18n.Get("RemovedFromFavoritesToast"),
                    style: ToastStyle.Warning.With(iconPath: "Images/Vector/icon-trash")
                ).Show();
            }
            else
            {
                await routeManager.SetRouteAsFavouriteAsync(data.Id);
                
                new Toast(
                    text: I18n.Get("AddedToFavoritesToast"),
                    style: ToastStyle.Success
                ).Show();;
            }

            // The local state flips only after the server call has completed.
            SetFavouriteButton(!isFavourite);
        }

        private async Task ToggleFromRideLater()
        {
            if (fromRideLater)
            {
                await routeManager.RemoveRouteFromRideLaterAsync(data.Id);

                new Toast(
                    text: I18n.Get("RemovedFromRideLaterToast"),
                    style: ToastStyle.Warning.With(iconPath: "Images/Vector/icon-trash")
                ).Show();
            }
            else
            {
                await routeManager.AddRouteIntoRideLaterAsync(data.Id);
                
                new Toast(
                    text: I18n.Get("AddedToRideLaterToast"),
                    style: ToastStyle.Success
                ).Show();;
            }

            SetRideLaterButton(!fromRideLater);
        }

        private void UpdateDownloadView(bool isDownloaded)
        {
            // For non-video routes both elements are hidden; for video routes exactly one is
            // shown.
            downloadedInfo.SetDisplay(isDownloaded && data.IsVideoRoute);
            downloadButton.SetDisplay(!isDownloaded && data.IsVideoRoute);
        }

        /// <summary>
        /// Static, so it is shared by every RouteButtons instance for the process lifetime; each
        /// route id gets the warning at most once per run.
        /// </summary>
        private static readonly HashSet<int> UgcWarningShownForRouteId = new HashSet<int>();

        private async Task TryShowUgcWarning(RouteButtonsViewModel data)
        {
            if (UgcWarningShownForRouteId.Contains(data.Id))
            {
                return;
            }

            if (data.IsOfficialContent)
            {
                return;
            }


            // Routes created by the signed-in user, matched by FirebaseUid, never get the warning.
            if (data.CreatedBy?.FirebaseUid == userProfileManager.GetUser().FirebaseUid)
            {
                return;
            }

            // The warning shows only while a DetailContentScreen is on top, for example not when
            // the setup screen has been pushed over it.
            if (!(Screens.TopScreen is DetailContentScreen { }))
            {
                return;
            }

            if (IgnoreUgcWarning)
            {
                return;
            }

            // The id is recorded before the dialog opens, so a second Set for the same route
            // during the dialog will not show it again.
            UgcWarningShownForRouteId.Add(data.Id);
            var dialog = new UserGeneratedContentWarningDialog();
            Screens.ShowUitkDialog(dialog);
            // Awaiting the dialog's lifetime keeps ShowInitialDialogs running until the user
            // closes it.
            await dialog.Lifetime.Task;
        }

        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            // Reads both flags again after a remote settings change, so the indicators also follow
            // changes saved elsewhere, including the flag written in OpenSetup.
            setupIndicator.SetDisplay(!HelpScreenAlreadyDisplayed);
            setupNewIndicator.SetDisplay(ShouldDisplayNewSettings);
        }
    }
}
