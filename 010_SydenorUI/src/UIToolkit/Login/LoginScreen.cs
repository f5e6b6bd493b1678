/*
 * Drives the login screen. It lists remembered accounts as clickable avatars, takes an e-mail
 * address, and asks the login manager whether that account exists. It then pushes either a
 * password screen or a no-account screen, or logs a remembered account straight in. Services are
 * fetched from the IoC container in Awake, and the view elements are bound in LoadViews. A single
 * loginInProgress flag is shared by the e-mail check and the remembered-user login, so only one of
 * them runs at a time. Every entry point is also blocked while a required update is pending.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.Analytics;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Login;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Analytics;
using PeldaRia.Common;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Login {
    /// <summary>
    /// Screen for choosing or entering an account; back navigation is swallowed, and the close
    /// button quits the application and is displayed only on desktop.
    /// </summary>
    public class LoginScreen : UitkScreen, IScaling<DashboardScaling> {
        private const string TextFieldErrorUssClassName = "textFieldError";
        /// <summary>
        /// Rich-text wrapper used to color the sign-up link text appended to the description label
        /// on desktop.
        /// </summary>
        private const string LinkRichTextFormat = "<color=#4faaff>{0}</color>";

        /// <summary>
        /// Parallel lists filled together in ReloadLoggedUsers: index i in both lists belongs to
        /// the same remembered user, which the navigation loop in SetUpNavigation relies on.
        /// </summary>
        private readonly List<VisualElement> loggedUserElements = new();
        private readonly List<VisualElement> removeUserButtons = new();

        private ILoginManager loginManager;
        private ILoginAnalyticsEventManager loginAnalyticsEventManager;
        private AppVersionManager appVersionManager;
        private SydenorUrlProvider urlProvider;

        private Label descriptionLabel;
        private VisualElement loggedUsersContainer;
        private VisualTreeAsset loggedUserTemplate;

        private VisualElement loginBox;
        private VisualElement loadingOverlay;
        private TextField inputField;
        private VisualElement errorBox;
        private Label errorLabel;
        private Toggle rememberToggle;
        private Button continueButton;
        private Button closeButton;
        private TextFieldContainer inputFieldContainer;
        private LanguageSelectionButton languageButton;

        private LoginInputValidator inputValidator;
        /// <summary>
        /// Shared busy flag for both the e-mail check and the remembered-user login; it is changed
        /// only through SetEmailCheckInProgress and SetLoginInProgress.
        /// </summary>
        private bool loginInProgress;
        /// <summary>
        /// Non-null only while a remembered-user login runs; its MinDurationElapsed task is awaited
        /// alongside the login.
        /// </summary>
        private WaitingScreen waitingScreen;

        public override string AnalyticName => "login";
        protected override bool ApplySafeLeftOffset => true;
        protected override bool ApplySafeRightOffset => true;
        public override bool NavigateToHome => true;

        protected override void Awake() {
            base.Awake();
            loginManager = Caliburn.Micro.IoC.Get<ILoginManager>();
            loginAnalyticsEventManager = Caliburn.Micro.IoC.Get<ILoginAnalyticsEventManager>();
            appVersionManager = Caliburn.Micro.IoC.Get<AppVersionManager>();
            urlProvider = Caliburn.Micro.IoC.Get<SydenorUrlProvider>();
            inputValidator = new LoginInputValidator();
        }

        protected override void LoadViews() {
            base.LoadViews();

            // Description
            descriptionLabel = root.AssertQ<Label>("Description");
            SetDescription();

            // Logged users
            loggedUsersContainer = root.AssertQ("LoggedUsers");
            // The template is taken from the placeholder user element in the layout; the Clear at
            // the start of ReloadLoggedUsers removes that placeholder along with the rest of the
            // container content.
            loggedUserTemplate = loggedUsersContainer.AssertQ("LoggedUser").GetTemplate();

            ReloadLoggedUsers();

            // Login box
            VisualElement infoBox = root.AssertQ("InfoBox");
            loginBox = infoBox.AssertQ("LoginBox");

            loadingOverlay = infoBox.AssertQ("LoadingOverlay");

            // Submitting from the field runs the same e-mail check as the continue button, so both
            // paths pass the same busy and update guards.
            inputFieldContainer = new TextFieldContainer(loginBox.AssertQ("InputFieldContainer")) {
                PlaceholderText = I18n.Get("LoginScreenEmailPlaceholder"),
                OnSubmit = () => ContinueWithEmail().AsyncCall(),
            };
            inputField = inputFieldContainer.Root.AssertQ<TextField>("InputField");

            errorBox = loginBox.AssertQ("Error");
            errorLabel = errorBox.AssertQ<Label>("ErrorLabel");
            // Starts with the error box hidden and the field without the error style.
            ShowError(null);

            rememberToggle = loginBox.AssertQ<Toggle>("RememberToggle");
            continueButton = loginBox.AssertQ<Button>("ContinueButton");
            continueButton.AsyncClicked(ContinueWithEmail, "continue");

            // Header
            VisualElement header = root.AssertQ("Headline");

            Label versionLabel = header.AssertQ<Label>("Version");
            versionLabel.text = $"v {AppConfig.Version}";

            languageButton = new LanguageSelectionButton(header.AssertQ<Button>("LanguageButton"));
            closeButton = header.AssertQ<Button>("CloseButton");
            closeButton.Clicked(() => ApplicationUtils.Quit(), "close");
            closeButton.SetDisplay(global::PeldaRia.Common.Platform.IsDesktop);
        }

        /// <summary>
        /// Onboarding and the update check run only when the appearance comes from a push, not on
        /// other appearances.
        /// </summary>
        public override void OnScreenAppeared(bool pushed) {
            base.OnScreenAppeared(pushed);
            if (!pushed) {
                return;
            }

            // Deferred through the root element's scheduler instead of running inside the appear
            // callback; onboarding is tried first, then the update dialog.
            root.schedule.Execute(() => {
                TryShowOnboarding();
                ShowUpdateRequiredIfNeeded();
            });
        }

        public override void OnEscape() {
            // Preventing back navigation from this screen
        }

        /// <summary>
        /// Directional focus links between the screen's controls, with the e-mail field as the
        /// default focus.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation) {
            navigation.Default = inputFieldContainer;

            languageButton
                .Navigation(navigation)
                .Down(inputFieldContainer)
                .Left(descriptionLabel)
                .Right(closeButton);

            closeButton
                .Navigation(navigation)
                .Down(inputFieldContainer)
                .Left(languageButton);

            descriptionLabel
                .Navigation(navigation)
                .Up(languageButton)
                .Down(loggedUserElements.AsTargetOptions())
                .Right(inputFieldContainer);

            inputFieldContainer.Root
                .Navigation(navigation)
                .Up(languageButton)
                .Left(loggedUserElements.AsTargetOptions(), descriptionLabel)
                .Down(rememberToggle.Or(continueButton));

            rememberToggle
                .Navigation(navigation)
                .Up(inputFieldContainer)
                .Left(loggedUserElements.AsTargetOptions(), descriptionLabel)
                .Right(continueButton);

            continueButton
                .Navigation(navigation)
                .Up(inputFieldContainer)
                .Left(rememberToggle);

            // Remembered users form a horizontal row: each avatar goes up to its remove button and
            // each remove button goes down to its avatar. With three users, index 0 gets no left
            // link, index 1 links left to 0 and right to 2, and index 2 links right to the input
            // field.
            for (int i = 0; i < loggedUserElements.Count; i++) {
                var loggedUserNavigation = loggedUserElements[i]
                    .Navigation(navigation)
                    .Up(removeUserButtons[i]);
                var removeUserButtonNavigation = removeUserButtons[i]
                    .Navigation(navigation)
                    .Up(descriptionLabel, languageButton)
                    .Down(loggedUserElements[i]);

                if (i > 0) {
                    loggedUserNavigation.Left(loggedUserElements[i - 1]);
                    removeUserButtonNavigation.Left(removeUserButtons[i - 1]);
                }

                if (i < loggedUserElements.Count - 1) {
                    loggedUserNavigation.Right(loggedUserElements[i + 1]);
                    removeUserButtonNavigation.Right(removeUserButtons[i + 1]);
                }
                else {
                    loggedUserNavigation.Right(inputFieldContainer);
                    removeUserButtonNavigation.Right(inputFieldContainer);
                }
            }
        }

        /// <summary>
        /// On non-desktop platforms the label shows a plain subtitle and is made unfocusable with
        /// no click handler. On desktop a colored link text is appended, and clicking the whole
        /// label opens the sign-up page.
        /// </summary>
        private void SetDescription() {
            if (!Platform.IsDesktop) {
                descriptionLabel.text =
                    I18n.Get("LoginToSydenorSubtitleLabelMobile");
                descriptionLabel.focusable = false;
                return;
            }

            // Trailing whitespace is trimmed so exactly one space separates the subtitle from the
            // link text.
            string subtitle = I18n.Get("LoginToSydenorSubtitleLabel").TrimEnd();
            string urlButtonText =
                string.Format(LinkRichTextFormat, I18n.Get("LoginUrlButtonTitle"));
            descriptionLabel.text = $"{subtitle} {urlButtonText}";
            descriptionLabel.Clicked(OpenSignUpUrl, "sign-up-url");
        }

        /// <summary>
        /// Rebuilds the remembered-user row from the login manager. It clears the container and
        /// both parallel lists first, so repeated calls do not duplicate entries.
        /// </summary>
        private void ReloadLoggedUsers() {
            loggedUsersContainer.Clear();
            loggedUserElements.Clear();
            removeUserButtons.Clear();

            foreach (RememberMeUserData user in loginManager.GetRememberedUsers()) {
                TemplateContainer template = loggedUserTemplate.CloneTree();

                VisualElement container = template.AssertQ("User");

                Label nameLabel = container.AssertQ<Label>("Name");
                // Shows the username once the account is set, otherwise the e-mail.
                nameLabel.text = user.AccountSet ? user.Username : user.Email;

                RemoteImage image = container.AssertQ<RemoteImage>("Image");
                image.Url = user.AvatarUrl;

                // Each handler captures its own user, since foreach declares a fresh loop variable
                // per iteration.
                container.Clicked(() => LoginRememberedUser(user.FirebaseUid).AsyncCall(), "remembered-user");

                Button removeButton = container.AssertQ<Button>("RemoveButton");
                removeButton.Clicked(() => RemoveRememberedUser(user.FirebaseUid), "remove-user");

                loggedUsersContainer.Add(template);
                loggedUserElements.Add(container);
                removeUserButtons.Add(removeButton);
            }
        }

        /// <summary>
        /// Validates the trimmed address and asks the backend whether an account exists, then
        /// routes to the password or the no-account screen. The login box is swapped for a loading
        /// overlay during the request.
        /// </summary>
        private async Task ContinueWithEmail() {
            // Returns early while another check or login is running, or right after showing the
            // force-update dialog.
            if (loginInProgress || ShowUpdateRequiredIfNeeded()) {
                return;
            }

            string email = inputFieldContainer.Text.Trim();

            // On invalid input, the error text comes from the validator's "username" rule and no
            // request is made.
            if (!inputValidator.Validate("username", email)) {
                ShowError(inputValidator.GetErrorMessage("username"));
                return;
            }

            ShowError(null);
            SetEmailCheckInProgress(true);

            try {
                bool accountExists = await loginManager.CheckUserEmailAsync(email);
                // The null comparison after the await stops the screen from being touched once it
                // no longer counts as alive.
                if (this == null) {
                    return;
                }

                if (accountExists) {
                    ShowPasswordScreen(email);
                }
                else {
                    ShowNoAccountScreen(email);
                }
            }
            catch (HttpRequestException ex) {
                Log.Warn(ex, "Network error occurred during e-mail validation");
                ShowErrorToast("LoginCheckEmailError");
            }
            catch (OperationCanceledException ex) {
                Log.Warn(ex, "E-mail validation cancelled");
            }
            catch (Exception ex) {
                Log.Warn(ex, "E-mail validation failed");
                ShowErrorToast("LoginCheckEmailGeneralError");
            }
            finally {
                // Clears the busy state after every outcome as long as the screen is still alive.
                if (this != null) {
                    SetEmailCheckInProgress(false);
                }
            }
        }

        /// <summary>
        /// Logs in a remembered account by its id while a waiting screen is shown, reports the
        /// result to analytics and then navigates to the start-up screen.
        /// </summary>
        private async Task LoginRememberedUser(string firebaseUid) {
            if (loginInProgress || ShowUpdateRequiredIfNeeded()) {
                return;
            }

            // Must come before the await below, because it creates waitingScreen; otherwise
            // MinDurationElapsed would be read from null.
            SetLoginInProgress(true);

            try {
                var loginTask = loginManager.LoginUserByFirebaseUid(firebaseUid);
                // Waits for both the login and the waiting screen's minimum duration, so even a
                // fast login keeps the waiting screen up for that time. If the login faults, the
                // await rethrows into the catch.
                await Task.WhenAll(loginTask, waitingScreen.MinDurationElapsed);

                // Reading loginTask.Result does not block here because WhenAll has already
                // completed the task; the analytics call is fired without being awaited.
                loginAnalyticsEventManager.SendLoginSucceededAsync(AuthType.UserId, loginTask.Result).AsyncCall();

                // Closes the waiting screen before navigating; the call in finally then finds the
                // flag already cleared and does nothing.
                SetLoginInProgress(false);
                FinishLogin();
            }
            catch (Exception ex) {
                // Logging and failure analytics run before the null check, so they happen even if
                // the screen is gone.
                LogRememberedUserLoginFailure(ex, firebaseUid);

                loginAnalyticsEventManager.SendLoginFailedAsync(
                    AuthType.UserId,
                    ex.ToAnalyticReasonMessage()).AsyncCall();

                if (this == null) {
                    return;
                }

                // The remembered list is rebuilt after a failure, followed by ReScan, just as
                // after removing a user.
                ReloadLoggedUsers();
                ReScan();

                ShowErrorToast("LoginCheckEmailError");
            }
            finally {
                if (this != null) {
                    SetLoginInProgress(false);
                }
            }
        }

        /// <summary>
        /// Picks the log level and fields from the exception type. A
        /// UserProfileInitializationException is unwrapped to its inner exception when it has one,
        /// but the exception object logged is always the original. Cases are tested top to bottom,
        /// and the first matching type wins.
        /// </summary>
        private static void LogRememberedUserLoginFailure(Exception exception, string firebaseUid) {
            switch (exception is UserProfileInitializationException initializationException ? initializationException.InnerException ?? exception : exception) {
                case Sydenor.Http.Auth.Exceptions.OAuth2InvalidGrantException responseException:
                    Log.Warn(exception, "Login of a remembered user failed [FirebaseUid: {FirebaseUid}, Code: {Code}]", firebaseUid, responseException.Code);
                    break;
                case Sydenor.Http.Exceptions.ApiGatewayValidationException validationException:
                    Log.Warn(exception, "Login of a remembered user failed [FirebaseUid: {FirebaseUid}, Code: {Code}, Status: {Status}]", firebaseUid, validationException.Error?.Code, validationException.HttpStatusCode);
                    break;
                case Sydenor.Http.Exceptions.ApiGatewayResponseException responseException:
                    Log.Warn(exception, "Login of a remembered user failed [FirebaseUid: {FirebaseUid}, Status: {Status}]", firebaseUid, responseException.HttpStatusCode);
                    break;
                case SoldeTia.Bff.Client.Model.Exceptions.BffApiErrorException bffErrorException:
                    // Falls back to the status code when no error code is present, and for the
                    // message to the base exception's message, then "unknown".
                    Log.Error(exception, "Login of a remembered user failed [FirebaseUid: {FirebaseUid}, Code: {Code}, Err: {Err}]", firebaseUid, bffErrorException.Error?.Code ?? bffErrorException.StatusCode.ToString(), bffErrorException.Error?.Message ?? bffErrorException.GetBaseException().Message ?? "unknown");
                    break;
                case SoldeTia.Bff.Client.Model.Exceptions.BffApiException bffException:
                    Log.Error(exception, "Login of a remembered user failed [FirebaseUid: {FirebaseUid}, Code: {Code}, Err: {Err}]", firebaseUid, bffException.StatusCode, bffException.GetBaseException().Message ?? "unknown");
                    break;
                // Cancellation and timeout are logged as warnings without the exception object;
                // anything unmatched is logged as an error.
                case OperationCanceledException:
                    Log.Warn("Login of a remembered user cancelled [FirebaseUid: {FirebaseUid}]", firebaseUid);
                    break;
                case TimeoutException:
                    Log.Warn("Login of a remembered user timed out [FirebaseUid: {FirebaseUid}]", firebaseUid);
                    break;
                default:
                    Log.Error(exception, "Login of a remembered user failed [FirebaseUid: {FirebaseUid}]", firebaseUid);
                    break;
            }
        }

        /// <summary>
        /// Forgets the account in the login manager and rebuilds the row, so its avatar and remove
        /// button disappear.
        /// </summary>
        private void RemoveRememberedUser(string firebaseUid) {
            loginManager.RemoveRememberMe(firebaseUid);
            ReloadLoggedUsers();
            ReScan();
        }

        private void ShowPasswordScreen(string email) {
            PasswordScreen screen = Screens.Create<PasswordScreen>();
            // Hands the remember toggle's current value to the password screen together with the
            // address.
            screen.Set(email, rememberToggle.value);
            Screens.Push(screen);
        }

        private static void ShowNoAccountScreen(string email) {
            UnfinishedAccountScreen screen = Screens.Create<UnfinishedAccountScreen>();
            screen.ShowNoAccount(email);
            Screens.Push(screen);
        }

        /// <summary>
        /// Onboarding is pushed only when no accounts are remembered.
        /// </summary>
        private void TryShowOnboarding() {
            if (loginManager.GetRememberedUsers().Count > 0) {
                return;
            }

            Screens.Push(Screens.Create<LoginOnboardingScreen>());
        }

        private void OpenSignUpUrl() {
            UIUtils.OpenUrl(urlProvider.GetPublicUrl(AccountPortalPublicUrl.SignUp));
        }

        /// <summary>
        /// A null or empty message hides the error box and removes the error style from the field;
        /// any other text shows both.
        /// </summary>
        private void ShowError(string message) {
            bool active = !string.IsNullOrEmpty(message);

            errorLabel.text = message;
            errorBox.SetDisplay(active);

            inputField.EnableInClassList(TextFieldErrorUssClassName, active);
        }

        /// <summary>
        /// Swaps the login box for the loading overlay and soft-disables the language button and
        /// every remembered-user avatar and remove button. The early return makes repeated calls
        /// with the same value no-ops.
        /// </summary>
        private void SetEmailCheckInProgress(bool inProgress) {
            if (loginInProgress == inProgress) {
                return;
            }

            loginInProgress = inProgress;

            loginBox.SetVisible(!inProgress);

            loadingOverlay.SetDisplay(inProgress);

            languageButton.SetSoftEnabled(!inProgress);
            foreach (VisualElement loggedUserButton in loggedUserElements) {
                loggedUserButton.SetSoftEnabled(!inProgress);
            }

            foreach (VisualElement removeUserButton in removeUserButtons) {
                removeUserButton.SetSoftEnabled(!inProgress);
            }
        }

        /// <summary>
        /// Shares loginInProgress with SetEmailCheckInProgress but shows a full waiting screen
        /// instead of the overlay. The equality check keeps a second true from opening another
        /// waiting screen and a second false from closing it again.
        /// </summary>
        private void SetLoginInProgress(bool inProgress) {
            if (loginInProgress == inProgress) {
                return;
            }

            loginInProgress = inProgress;

            if (inProgress) {
                waitingScreen = WaitingScreen.ShowLoggingIn();
            }
            else {
                waitingScreen?.Close();
                waitingScreen = null;
            }
        }

        /// <summary>
        /// Returns true after showing the force-update dialog when the app version requires an
        /// update, so callers can stop; otherwise returns false and shows nothing.
        /// </summary>
        private bool ShowUpdateRequiredIfNeeded() {
            if (!appVersionManager.IsRequiredUpdate) {
                return false;
            }

            ShowDialog(ForceUpdateRequiredDialog.Create(), false);
            return true;
        }

        private static void ShowErrorToast(string localizationKey) {
            new Toast(I18n.Get(localizationKey), ToastStyle.Error).Show();
        }

        /// <summary>
        /// Hands navigation to the start-up screen to the app command dispatcher; it is reached
        /// only after the waiting screen has been closed.
        /// </summary>
        private static void FinishLogin() {
            UIController.Instance.AppCommandDispatcher.Dispatch(
                new NavigateToStartUpScreenCommand());
        }
    }
}
