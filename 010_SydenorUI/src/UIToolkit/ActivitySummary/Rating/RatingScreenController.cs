/*
 * Drives the rate-route or rate-workout screen and mirrors its state to the SignalR app state
 * provider. It publishes a rating dialog on appear, updates it when a rating is sent or the
 * favourite changes, and closes it together with the screen. Set picks route or workout mode and
 * the id, and it should run before OnAppear so the dialog type and favourite flag published there
 * are current. Incoming CompApp messages are handled here as well: ToggleFavourite runs the
 * favourite toggle, Rate is passed on to the screen, and a Cancel dialog action for either rating
 * dialog closes the screen.
 */
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Analytics;
using PeldaRia.Utils.Threading;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.ActivitySummary.Rating
{
    public class RatingScreenController : UitkScreenController, 
        IHandle<CompAppActionMessage<int>>, 
        IHandle<CompAppActionMessage>,
        IHandle<CompAppActionMessage<CompAppDialogActionData>>
    {
        private const string FavoriteInteraction = "favorite";

        private RatingScreen screen;
        
        private IRouteManager routeManager;
        private ISignalRAppStateProvider signalRAppStateProvider;
        
        private bool isWorkout;
        private int id;
        private bool isFavourite;

        /// <summary>
        /// The mode decides which of the two dialog types each provider call uses.
        /// </summary>
        private AppTrainingSessionDialogType dialogType => 
            isWorkout ? AppTrainingSessionDialogType.RateWorkoutDialog : AppTrainingSessionDialogType.RateRouteDialog;

        //True means that rating was sent even if screen is closed by the user
        private bool ratingSent;
        
        protected override void Awake()
        {
            base.Awake();
            
            screen = baseScreen as RatingScreen;
            
            routeManager = IoC.Get<IRouteManager>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();

            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
        }

        public override void OnAppear(bool pushed)
        {
            base.OnAppear(pushed);
            // Every provider call uses ?., so with no provider the app-state updates are skipped
            // while the screen still works.
            signalRAppStateProvider?.SetTrainingSessionDialog(dialogType, new RatingDialogData
            {
                IsFavourite = isFavourite,
            });
        }

        public void Set(RouteDetail route)
        {
            isWorkout = false;
            id = route.Id;
            isFavourite = route.IsFavourite;
        }

        /// <summary>
        /// Unlike the route overload, this one leaves isFavourite untouched.
        /// </summary>
        public void Set(WorkoutOverview workout)
        {
            isWorkout = true;
            id = workout.Id;
        }

        public void Close()
        {
            var type = isWorkout ? AppTrainingSessionDialogType.RateWorkoutDialog : AppTrainingSessionDialogType.RateRouteDialog;
            signalRAppStateProvider?.CloseTrainingSessionDialog(type);

            // When no rating was sent, closing counts as skipping and fires the skip event.
            if (!ratingSent)
            {
                $"{screen.AnalyticName}/rate".Fire($"rate/route/{id}/skip-rating");
            }   
            screen.Close();
        }

        public void SendRating(int rating)
        {
            // Set before the update so that the dialog data reports the rating as sent and a later
            // Close does not fire the skip event.
            ratingSent = true;

            signalRAppStateProvider?.SetTrainingSessionDialog<RatingDialogData>(dialogType, data =>
            {
                data.RatingSent = ratingSent;
                data.UserRating = rating;
            });

            if (isWorkout)
            {
                SendWorkoutRating(rating);
            }
            else
            {
                SendRouteRating(rating);
            }
        }

        /// <summary>
        /// The dialog's favourite flag is updated only after the mode-specific toggle has finished,
        /// so it reports the resulting state.
        /// </summary>
        public async Task FavouritesOnClick()
        {
            if (isWorkout)
            {
                await WorkoutFavouritesOnClick();
            }
            else
            {
                await RouteFavouritesOnClick();
            }
            
            signalRAppStateProvider?.SetTrainingSessionDialog<RatingDialogData>(dialogType, data =>
            {
                data.IsFavourite = isFavourite;
            });
        }

        private void SendRouteRating(int rating)
        {
            $"{screen.AnalyticName}/rate".Fire($"rate/route/{id}/stars/{rating}");

            // The rating request starts without being awaited, so SendRating returns before it
            // completes.
            routeManager.RateRouteAsync(id, rating).AsyncCall();
        }

        private async Task RouteFavouritesOnClick()
        {
            // Both events report the target state, taken from the flag before toggling: a route
            // that is already a favourite reports "off" and is then unset.
            uiAnalyticsManager.SendInteraction(this, FavoriteInteraction, isFavourite ? "off" : "on");
            
            $"{screen.AnalyticName}/favourite".Fire($"route/{id}/favourite_{(isFavourite ? "off" : "on")}");
            if (isFavourite)
            {
                await routeManager.UnsetRouteAsFavouriteAsync(id);
            }
            else
            {
                await routeManager.SetRouteAsFavouriteAsync(id);
            }

            // The flag flips only after the awaited call returns; if that call throws, the flag
            // and the button keep their old state.
            isFavourite = !isFavourite;
            screen.UpdateFavouriteButton(isFavourite);
        }

        private void SendWorkoutRating(int rating)
        {
        }

        private async Task WorkoutFavouritesOnClick()
        {
        }

        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            // Null messages are ignored, and only the matching action type is acted on.
            if (message == null) return;

            if (message.Action == CompAppIncomingActionType.ToggleFavourite)
            {
                FavouritesOnClick().AsyncCall();
            }
        }

        void IHandle<CompAppActionMessage<int>>.Handle(CompAppActionMessage<int> message)
        {
            if (message == null) return;

            if (message.Action == CompAppIncomingActionType.Rate)
            {
                // The incoming rating goes through the screen rather than calling SendRating
                // directly.
                screen?.SendRatingFromCompApp(message.Data);
            }
        }

        void IHandle<CompAppActionMessage<CompAppDialogActionData>>.Handle(CompAppActionMessage<CompAppDialogActionData> message)
        {
            if (message == null) return;

            if (message.Action == CompAppIncomingActionType.DialogAction)
            {
                // Cancels for any dialog types other than the two rating dialogs are ignored.
                var isRightType = message?.Data?.Type == AppTrainingSessionDialogType.RateRouteDialog ||
                              message?.Data?.Type == AppTrainingSessionDialogType.RateWorkoutDialog;
                if (isRightType && message.Data.Action == CompAppDialogActionType.Cancel)
                {
                    Close();
                }
            }
        }
    }
}
