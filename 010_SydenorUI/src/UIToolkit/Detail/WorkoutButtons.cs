/*
 * Drives the action row of a workout detail page: the start and favourite buttons, an FTP readout
 * for 20-minute FTP tests, a target FTP picker for ramp tests and a change-route widget. Each
 * container load goes through Set. Set records whether the user's FTP has changed since the first
 * load, passes the data to a WorkoutControlComponent and refreshes which widgets show. Clicks are
 * handed to that component, which does the workout, favourite and dialog work, while this class
 * keeps the favourite flag and button styling in step.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Route;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.WorkoutImport;
using Sydenor.UI.Workout;
using UnityEngine;
using UnityEngine.UIElements;
using Caliburn.Micro;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class WorkoutButtons : DetailContainerScript
    {
        private readonly Button startButton;
        private readonly ChangeRouteWidget changeRouteWidget;
        private readonly Button favoriteButton;
        private readonly VisualElement ftpWidget;
        private readonly Label ftpWidgetLabel;
        private readonly Button ftpWidgetButton;
        private readonly StartingValueWidget targetFtpWidget;
        private readonly WorkoutControlComponent controller;
        private readonly TrainingCheckVideoControlComponent checkVideoComponent;
        private WorkoutButtonsViewModel data;
        /// <summary>
        /// Holds the FTP from the first non-null load, and later loads are compared against it to
        /// detect a change by the user.
        /// </summary>
        private int? initialUserFtp;
        /// <summary>
        /// Once set it stays true for the life of this instance, so the FTP override is ignored
        /// from then on.
        /// </summary>
        private bool userManuallyChangedFtp;
        private bool isFavourite;

        public WorkoutButtons(VisualElement root, DetailPageButtonsContainer<WorkoutButtonsViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public WorkoutButtons(VisualElement root) : base(root)
        {
            controller = new WorkoutControlComponent();
            checkVideoComponent = new TrainingCheckVideoControlComponent();

            RegisterContainerLoaded<DetailPageButtonsContainer<WorkoutButtonsViewModel>>(Set);

            startButton = root.AssertQ<Button>("Start");
            changeRouteWidget =
                new ChangeRouteWidget(root.AssertQ<VisualElement>("ChangeRouteWidget"));
            favoriteButton = root.AssertQ<Button>("Favorite");
            ftpWidget = root.AssertQ<VisualElement>("FtpWidget");
            ftpWidgetLabel = ftpWidget.AssertQ<Label>("ValueLabel");
            ftpWidgetButton = ftpWidget.AssertQ<Button>();

            targetFtpWidget =
                new StartingValueWidget(root.AssertQ<VisualElement>("TargetFtpWidget"));

            startButton.AsyncClicked(StartWorkout, analyticsName: "startworkoutbutton");
            // The analytics name is built at click time from the current flag, so it names the
            // state the click switches to, for example "favoritebutton_on" when the workout is not
            // yet a favourite.
            favoriteButton.AsyncClicked(ToggleFavoritesButton, () => "favoritebutton_" + (isFavourite ? "off" : "on"));
            ftpWidgetButton.Clicked(controller.ShowWorkoutOptionsPanel);
            targetFtpWidget.ValueChanged = controller.UpdateTargetFtp;
        }

        public void Set(DetailPageButtonsContainer<WorkoutButtonsViewModel> container)
        {
            data = container.Data;

            if (data != null)
            {
                // Example: the first load has UserFtp 250, so initialUserFtp becomes 250. A reload
                // with 260 sets the flag, and a later reload back at 250 does not clear it.
                if (initialUserFtp.HasValue && data.UserFtp != initialUserFtp.Value)
                {
                    userManuallyChangedFtp = true;
                }

                initialUserFtp ??= data.UserFtp;
            }

            // The flag is passed on so the controller can keep or clear the FTP-test target before
            // the picker below reads InitialTargetFtp.
            controller.Set(data, userManuallyChangedFtp);

            // Hidden first, and SetRouteName shows it again only when the route can be changed.
            changeRouteWidget.SetDisplay(false);
            SetRouteName(data);
            SetFavouriteButton(data.IsFavourite);

            ftpWidget.SetDisplay(data?.WorkoutType == WorkoutType.FtpTest20Minutes);
            // Example: UserFtp 250 and FtpOverride 230 with no user change shows 230, and after a
            // change shows 250.
            int effectiveFtp = ResolveEffectiveFtp(data);
            ftpWidgetLabel.text = Units.FormatPower(effectiveFtp);

            targetFtpWidget.SetDisplay(data?.WorkoutType == WorkoutType.RampTest);

            // Runs after controller.Set so the picker starts from the target the controller just
            // set or cleared, within the user FTP limits and with the same power formatting as the
            // readout.
            targetFtpWidget.Init(controller.InitialTargetFtp, UserConstants.MmdFtp.Min,
                UserConstants.MmdFtp.Max, 5, 25, f => Units.FormatPower(f));
        }

        private void SetRouteName(WorkoutButtonsViewModel newData)
        {
            // The video check is started without being awaited, so it runs even when the route
            // cannot be changed and the method returns early.
            checkVideoComponent.SetRoute(newData.RouteId, newData.AvailableVideoGenerations).AsyncCall();

            if (!newData.RouteCanBeChanged)
            {
                return;
            }

            changeRouteWidget.Set(newData.Id.ToString(), newData.RouteId, newData.RouteName);
            changeRouteWidget.SetDisplay(true);
        }

        private async Task StartWorkout()
        {
            // The controller is not called at all when the compatibility check reports false.
            if (!await checkVideoComponent.CheckVideoCompatibility(false))
                return;

            await controller.StartButtonClicked();
        }

        private int ResolveEffectiveFtp(WorkoutButtonsViewModel d)
        {
            if (d == null) return 0;
            // The override applies only while the user hasn't changed FTP. Otherwise, or when
            // there is no override, the user's own FTP is shown.
            if (!userManuallyChangedFtp && d.FtpOverride.HasValue)
                return d.FtpOverride.Value;
            return d.UserFtp;
        }

        private async Task ToggleFavoritesButton()
        {
            // The controller gets the current state so it knows whether to remove or add. The
            // button flips only after that call completes.
            await controller.ToggleFavoritesButton(isFavourite);
            SetFavouriteButton(!isFavourite);
        }

        /// <summary>
        /// Keeps the flag, the on/off classes and the tooltip key together so they always match.
        /// </summary>
        private void SetFavouriteButton(bool shouldBeFavourite)
        {
            isFavourite = shouldBeFavourite;
            favoriteButton.EnableInClassList("favorite-button--on", shouldBeFavourite);
            favoriteButton.EnableInClassList("favorite-button--off", !shouldBeFavourite);
            favoriteButton.SetTooltip(shouldBeFavourite ? "simple/RemoveFromFavouritesButton" : "simple/AddToFavouritesButton");
        }
    }
}
