/*
 * Handles the login screen's actions: opening account-portal links, checking an email, logging in
 * by password or as a remembered user, and changing the language. Awake resolves its services from
 * the IoC container. Start finds the LoginScreenBase, creates the input validator, puts the screen
 * in Login state and, when no users are remembered, pushes onboarding on top. EnterEmail moves the
 * screen to Password for a registered email and otherwise pushes the unfinished-account screen.
 * Both login methods report the outcome to analytics and, on success, dispatch navigation to the
 * startup screen; errors become error toasts.
 */
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Exceptions;
using Sydenor.UI.Common.Styles;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.Analytics;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Auth.Model;
using PeldaRia.Analytics;
using PeldaRia.Utils.Threading;
using Sydenor.UI.Login.Onboarding;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Screens;
using Sydenor.Backend.Sys.AppCommand;
using PeldaRia.UI;
using Sydenor.UI.Login.SignUp.UnfinishedAccount;
using Sydenor.UI.Common.ScreenSystem;
using Caliburn.Micro;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.Login
{
    public class LoginScreenController : AppScreenController
    {
        private ILoginAnalyticsEventManager loginAnalyticsEventManager;

        /// <summary>
        /// How long a password-login error toast stays up before it hides itself.
        /// </summary>
        private const float ErrorMessageTimeoutSeconds = 12.0f;
        private SydenorUrlProvider urlProvider;
        /// <summary>
        /// Holds only the last toast from ShowErrorNotification; toasts shown through the screen
        /// are not tracked here.
        /// </summary>
        private Toast errorNotification;
        private ILoginManager loginManager;
        private AppSettingsManager appSettingsManager;
        private SydenorUrlProvider sydenorUrlProvider;
        private I18n i18N;
        private string[] supportedLangs;
        private LoginScreenBase screen;
        /// <summary>
        /// Set by the screen; fired before validation and on failure so the login box can show the
        /// validator's state.
        /// </summary>
        public Action LoginWithEmailStarted;
        public Action LoginWithEmailFailed;

        public LoginInputValidator LoginInputValidator;

        protected override void Awake()
        {
            base.Awake();
            
            SetCrashHandlerScreenName("login");

            loginManager = IoC.Get<ILoginManager>();
            appSettingsManager = IoC.Get<AppSettingsManager>();
            loginAnalyticsEventManager = IoC.Get<ILoginAnalyticsEventManager>();
            sydenorUrlProvider = IoC.Get<SydenorUrlProvider>();
            urlProvider = IoC.Get<SydenorUrlProvider>();

            i18N = I18n.Instance;
            supportedLangs = i18N.SupportedLangs;
        }
        

        protected override void Start()
        {
            base.Start();
            screen = GetScreen<LoginScreenBase>();
            screen.CloseButtonClicked = Exit;
            // Created before SetState so the screen's validation callbacks find a validator.
            LoginInputValidator = new LoginInputValidator();
            screen.SetState(LoginViewState.Login);
            // Pushed after the screen is set up, so onboarding sits above a ready login screen.
            TryShowOnboarding();
        }

        public void OpenSydenorUrl()
        {
            UIUtils.OpenUrl(sydenorUrlProvider.GetPublicUrl(AccountPortalPublicUrl.SignUp));
        }

        /// <summary>
        /// Logs in a remembered user by uid. On any failure it reloads the user list, which also
        /// re-lays out the screen, shows the email-check error toast, and sends a failure event
        /// with no reason.
        /// </summary>
        public async Task LoginWithFirebaseUid(string firebaseUid)
        {
            DismissPasswordToastNotifications();
            try
            {
                var userProfile = await loginManager.LoginUserByFirebaseUid(firebaseUid);
                await Task.Delay(1);
                loginAnalyticsEventManager.SendLoginSucceededAsync(AuthType.EmailPass, userProfile).AsyncCall();
                FinishLogin();
            }
            catch
            {
                screen.ReloadUserList();

                loginAnalyticsEventManager.SendLoginFailedAsync(AuthType.EmailPass, null).AsyncCall();
                screen.ShowErrorToastMessage("LoginCheckEmailError");
            }
        }

        /// <summary>
        /// First step of email login: validates the address, then asks the backend whether it is
        /// registered. Invalid input fires LoginWithEmailFailed and returns without making a
        /// request.
        /// </summary>
        public async Task EnterEmail(string userEmail)
        {
            LoginWithEmailStarted?.Invoke();
            var textFields = new Dictionary<string, string>
            {
                { "username", userEmail },
            };
            try
            {
                if (!LoginInputValidator.ValidateAll(textFields))
                {
                    LoginWithEmailFailed?.Invoke();
                    return;
                }

                var isRegisteredEmail = await loginManager.CheckUserEmailAsync(userEmail);

                if (isRegisteredEmail)
                {
                    screen.SetState(LoginViewState.Password);
                }
                else
                {
                    TryShowNoAccountScreen(userEmail);
                }
            }
            catch (HttpRequestException e)
            {
                // A network failure gets its own toast, a cancellation is only logged, and any
                // other error gets the general toast. All of these are caught, so the task
                // completes normally for the caller.
                screen.ShowErrorToastMessage("LoginCheckEmailError");
                log.Warn(e, "Network error occured during email validation.");
            }
            catch (OperationCanceledException e)
            {
                log.Warn(e, "Email validation cancelled.");
            }
            catch (Exception e)
            {
                screen.ShowErrorToastMessage("LoginCheckEmailGeneralError");
                log.Warn(e, "Email validation error.");
            }
        }

        /// <summary>
        /// Second step: validates both fields, then logs in with the password and the remember-me
        /// flag. Any exception is turned into a message, reported to analytics with its reason, and
        /// fires LoginWithEmailFailed.
        /// </summary>
        public async Task LoginWithEmail(string userEmail, string password, bool rememberMe)
        {
            // Hides the previous password-login error toast before a new attempt.
            DismissPasswordToastNotifications();
            LoginWithEmailStarted?.Invoke();

            var textFields = new Dictionary<string, string>
            {
                { "username", userEmail },
                { "password", password },
            };
            try
            {
                if (!LoginInputValidator.ValidateAll(textFields))
                {
                    LoginWithEmailFailed?.Invoke();
                    return;
                }
                var userProfile = await loginManager.LoginByPassword(userEmail, password, rememberMe);
                
                loginAnalyticsEventManager.SendLoginSucceededAsync(AuthType.UserId, userProfile).AsyncCall();
                FinishLogin();
            }
            catch(Exception e)
            {
                OAuthProviderExceptionHandling(e, LoginType.CredentialsLogin);
                loginAnalyticsEventManager.SendLoginFailedAsync(AuthType.UserId, e.ToAnalyticReasonMessage()).AsyncCall();
                LoginWithEmailFailed?.Invoke();
            }
        }

        public void LanguageChanged(int index)
        {
            DismissPasswordToastNotifications();
            // Applies the language, stores it as the local fallback, announces it on a background
            // thread and then dispatches the startup-screen command.
            var lang = supportedLangs[index];
            i18N.SetLang(lang);
            appSettingsManager.Save(s => s.LocalFallbackLanguage = lang);
            messenger.PublishOnBackgroundThread(new BasicSelectedLanguageChangedMessage(lang));
            ReloadLogin();
        }
        
        public void ForgottenPassword()
        {
            DismissPasswordToastNotifications();
            UIUtils.OpenUrl(urlProvider.GetPublicUrl(AccountPortalPublicUrl.PasswordReset));
        }

        private void TryShowOnboarding()
        {
            // Onboarding is shown only when no users are remembered.
            if (loginManager.GetRememberedUsers().Count > 0)
                return;
            
            Screens.Push(UIScreen.CreateScreen<LoginOnboardingScreenBase, LoginOnboardingScreenBase, LoginOnboardingScreenBase, LoginOnboardingScreenBase>());
        }

        private void TryShowNoAccountScreen(string email)
        {
            // Pushes a screen that shows the no-account message for the email that was entered.
            var screen = UIScreen.CreateScreen<UnfinishedAccountScreenBase, UnfinishedAccountScreenBase, UnfinishedAccountScreenBase, UnfinishedAccountScreenBase>();
            screen.Controller.ShowNoAccount(email);
            Screens.Push(screen);
        }

        private void DismissPasswordToastNotifications()
        {
            if (errorNotification != null)
            {
                errorNotification.Hide();
                errorNotification = null;
            }
        }

        private void OAuthProviderExceptionHandling(Exception e, LoginType lt)
        {
            // An invalid OAuth client gets the app-version message. Invalid-grant and
            // gateway-validation errors are mapped by their error code, and a cancellation is
            // logged without a toast. A timeout logs a warning and any other error logs an error;
            // both of these show the generic message.
            switch (e)
            {
                case OAuth2InvalidClientException _:
                    ShowErrorNotification(I18n.Other.Get("loginInvalidAppVersion"));
                    break;
                case OAuth2InvalidGrantException exception:
                    ShowErrorNotification(GetLocalizedAuthErrorMessage(exception));
                    break;
                case ApiGatewayValidationException exception:
                    ShowErrorNotification(GetLocalizedAuthErrorMessage(exception));
                    break;
                case OperationCanceledException _:
                    log.Warn("AuthProvider for {LoginType} cancelled", lt);
                    break;
                case TimeoutException _:
                    log.Warn("AuthProvider for {LoginType} timeout", lt);
                    ShowErrorNotification(I18n.Other.Get("loginError"));
                    break;
                default:
                    log.Error(e, "AuthProvider for {LoginType} finished by error: {Message}", lt, e.Message);
                    ShowErrorNotification(I18n.Other.Get("loginError"));
                    break;
            }
        }

        private static string GetLocalizedAuthErrorMessage(string errorCode)
        {
            // Maps backend error codes to localized messages, with several codes sharing one;
            // INVALID_PASSWORD and USER_DELETED both give the invalid-email-or-password text. An
            // unknown or null code falls through to the generic login error.
            switch (errorCode)
            {
                case "INVALID_PASSWORD":
                case "INVALID_LOGIN_CREDENTIALS":
                case "USER_DELETED":
                    return I18n.Other.Get("loginInvalidEmailOrPasswordError");
                case "TOO_MANY_REQUESTS":
                    return I18n.Other.Get("LoginTooManyAttemptsErrorMessage");
                case "EMAIL_EXISTS":
                case "CREDENTIAL_ALREADY_IN_USE":
                    return I18n.Other.Get("signupAlreadySydenorUserByEmailAndPass", new object[] { "trainer.example" });
                case "INVALID_EMAIL":
                    return I18n.Other.Get("signupEmailOnlyFieldError");
                case "USER_DISABLED":
                    return I18n.Other.Get("LoginUserDisabledErrorMessage");
                default:
                    return I18n.Other.Get("loginError");
            }
        }

        private static string GetLocalizedAuthErrorMessage(OAuth2InvalidGrantException exception)
        {
            // A null exception or a null code passes null, which the switch sends to the default
            // message.
            return GetLocalizedAuthErrorMessage(exception?.Code);
        }

        private static string GetLocalizedAuthErrorMessage(ApiGatewayValidationException exception)
        {
            return GetLocalizedAuthErrorMessage(exception?.Error?.Code);
        }

        private void ShowErrorNotification(string text)
        {
            // Overwrites the tracked toast, so DismissPasswordToastNotifications hides only the
            // most recent one.
            errorNotification = new Toast(text, ToastStyle.Error);
            errorNotification.Show(TimeSpan.FromSeconds(ErrorMessageTimeoutSeconds));
        }

        private static void ReloadLogin()
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new NavigateToStartUpScreenCommand());
        }

        private static void Exit()
        {
            ApplicationUtils.Quit();
        }
        
        private static void FinishLogin()
        {
            // A finished login leaves through the same startup-screen navigation that a language
            // change uses.
            UIController.Instance.AppCommandDispatcher.Dispatch(new NavigateToStartUpScreenCommand());
        }
    }
}
