/*
 * Waiting screen with two modes: loading mandatory user data, with a retry-or-quit view on
 * failure, and logging in, where callers can await a minimum display time. Both static entry
 * points go through Show, which sets the analytics name and loading text key, shows the loading
 * view and pushes the screen. In mandatory-data mode the screen runs the user container's init,
 * waits at least two seconds, then calls the failure or success callback; retry repeats the same
 * path.
 */
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;
using PeldaRia.Utils.Threading;
using Sydenor.Backend;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Login
{
    public class WaitingScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// The init task and this delay are awaited together, so loading takes at least this long
        /// even when the data comes back sooner.
        /// </summary>
        private static readonly TimeSpan MandatoryDataMinDuration = TimeSpan.FromSeconds(2);
        private static readonly TimeSpan LoginMinDuration = TimeSpan.FromSeconds(1); // To avoid flashes when the responses are too quick

        private const string MandatoryDataAnalyticName = "mandatory-data-waiting";
        private const string LoggingInAnalyticName = "login/waiting";

        private IUserContainer userContainer;

        private Action mandatoryDataRetrieved;
        private Action mandatoryDataFailed;
        private string loadingTextKey;

        private VisualElement loadingView;
        private VisualElement errorView;
        private Label loadingLabel;
        private Button retryButton;
        private Button quitButton;
        private Button closeButton;

        /// <summary>
        /// Completed by default; only ShowLoggingIn replaces it with a one-second delay that
        /// callers can await before leaving the screen.
        /// </summary>
        public Task MinDurationElapsed { get; private set; } = Task.CompletedTask;

        public static void ShowMandatoryDataLoading(Action dataRetrieved, Action dataFailed)
        {
            // The callbacks are stored before loading starts, so InitMandatoryData can invoke
            // them.
            var screen = Show(MandatoryDataAnalyticName, "MandatoryDataWaitingScreenLoadingLabel");
            screen.mandatoryDataRetrieved = dataRetrieved;
            screen.mandatoryDataFailed = dataFailed;
            screen.LoadMandatoryData();
        }

        public static WaitingScreen ShowLoggingIn()
        {
            var screen = Show(LoggingInAnalyticName, "LoginWaitingScreenLoadingLabel");
            screen.MinDurationElapsed = Task.Delay(LoginMinDuration);
            return screen;
        }

        private static WaitingScreen Show(string analyticName, string loadingTextKey)
        {
            var screen = Screens.Create<WaitingScreen>();
            screen.ScreenAnalytics = new BasicAddressableViewAnalyticsData(analyticName, AnalyticsComponentType.Screen);
            screen.loadingTextKey = loadingTextKey;
            screen.ShowLoading();
            Screens.Push(screen);
            return screen;
        }

        protected override void Awake()
        {
            base.Awake();
            userContainer = Caliburn.Micro.IoC.Get<IUserContainer>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            loadingView = root.AssertQ("LoadingView");
            errorView = root.AssertQ("ErrorView");

            loadingLabel = loadingView.AssertQ<Label>("LoadingLabel");

            retryButton = errorView.AssertQ<Button>("RetryButton");
            retryButton.Clicked(LoadMandatoryData);

            quitButton = errorView.AssertQ<Button>("QuitButton");
            // Both quit and the close button exit the application.
            quitButton.Clicked(() => ApplicationUtils.Quit());

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(() => ApplicationUtils.Quit());

            // Applies the loading state once the views exist; loadingTextKey may still be null
            // here, and ShowLoading allows for that.
            ShowLoading();
        }

        private void ShowLoading()
        {
            // Without a key, the label keeps its current text.
            if (loadingTextKey != null)
            {
                loadingLabel.text = I18n.Get(loadingTextKey).ToUpper();
            }
            loadingView.SetDisplay(true);
            errorView.SetDisplay(false);
            // Close is offered only on the error view.
            closeButton.SetDisplay(false);
        }

        private void ShowRetry()
        {
            loadingView.SetDisplay(false);
            errorView.SetDisplay(true);
            closeButton.SetDisplay(true);
            // Called after the error view is shown; SetUpNavigation makes the retry button the
            // default target.
            RefreshOrFocusDefault();
        }

        private void LoadMandatoryData()
        {
            InitMandatoryData().AsyncCall();
        }

        private async Task InitMandatoryData()
        {
            ShowLoading();
            // Passing CancellationToken.None means the init cannot be cancelled from this screen.
            var ready = userContainer.MandatoryDataInit(CancellationToken.None);
            // Waits for both tasks: an init that ends after 0.5 s still keeps the loading view up
            // for 2 s, and one that takes 3 s is waited on in full.
            await Task.WhenAll(ready, Task.Delay(MandatoryDataMinDuration));
            // ready has already completed at this point, so reading Result does not block.
            if (!ready.Result)
            {
                // The failure callback runs on every failed attempt, retries included, before the
                // error view appears.
                mandatoryDataFailed?.Invoke();
                ShowRetry();
                return;
            }
            mandatoryDataRetrieved?.Invoke();
            // Cleared so the success callback fires at most once, even if this path runs again.
            mandatoryDataRetrieved = null;
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Retry and quit sit side by side below the close button, and Down from close can
            // reach either of them.
            navigation.Default = retryButton;
            retryButton.Navigation(navigation).Right(quitButton).Up(closeButton);
            quitButton.Navigation(navigation).Left(retryButton).Up(closeButton);
            closeButton.Navigation(navigation).Down(retryButton, quitButton);
        }
    }
}
