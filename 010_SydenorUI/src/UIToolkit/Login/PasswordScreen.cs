/*
 * Signs the user in with a password for an email that Set supplied earlier, and shows a localized
 * error under the field when that fails. LoadViews binds the field's submit and the login button
 * to the same LogIn, which validates the password, calls the login manager and sends a success or
 * failure analytics event. The loginInProgress flag, changed only through SetLoginInProgress,
 * stops a second login from starting and stops Close while a request runs. A waiting screen covers
 * the request, and LogIn waits for both the request and that screen's minimum duration. On
 * success, navigation to the start-up screen is dispatched as an app command. On failure,
 * GetErrorMessage turns the exception into the text shown.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using PeldaRia.Common;
using PeldaRia.Analytics;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.Analytics;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Exceptions;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Login;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using UitkNavigation = Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigation;
using Sydenor.UI.UIToolkit.Common.Navigation;
using SoldeTia.Bff.Client.Model.Exceptions;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.UIToolkit.Login;

public class PasswordScreen : UitkScreen, IScaling<DashboardScaling>
{
    /// <summary>
    /// ShowError adds this USS class to the input field while an error is visible and removes it
    /// when the error is cleared.
    /// </summary>
    private const string TextFieldErrorUssClassName = "textFieldError";

    private ILoginManager loginManager;
    private ILoginAnalyticsEventManager loginAnalyticsEventManager;
    private AppVersionManager appVersionManager;
    private SydenorUrlProvider urlProvider;
    private TextField inputField;
    private VisualElement errorBox;
    private Label errorLabel;
    private Button forgottenPasswordButton;
    private Button logInButton;
    private Button closeButton;
    private TextFieldContainer inputFieldContainer;
    private LoginInputValidator inputValidator;
    /// <summary>
    /// Set fills rememberMe and email, and LogIn passes both unchanged to LoginByPassword.
    /// </summary>
    private bool rememberMe;
    /// <summary>
    /// While this is true, LogIn returns at once and Close does nothing; OnEscape and the close
    /// button both go through Close.
    /// </summary>
    private bool loginInProgress;
    /// <summary>
    /// Set only while a login runs; LogIn awaits its MinDurationElapsed, so it must be assigned
    /// before that await.
    /// </summary>
    private WaitingScreen waitingScreen;
    /// <summary>
    /// Stays empty until Set is called.
    /// </summary>
    private string email = string.Empty;

    public override string AnalyticName => "login/password";

    protected override bool ApplySafeLeftOffset => true;
    protected override bool ApplySafeRightOffset => true;

    protected override void Awake()
    {
        base.Awake();

        loginManager = IoC.Get<ILoginManager>();
        loginAnalyticsEventManager = IoC.Get<ILoginAnalyticsEventManager>();
        appVersionManager = IoC.Get<AppVersionManager>();
        urlProvider = IoC.Get<SydenorUrlProvider>();
        inputValidator = new LoginInputValidator();
    }

    protected override void LoadViews()
    {
        base.LoadViews();

        var loginBox = root.AssertQ("LoginBox");

        inputFieldContainer = new TextFieldContainer(loginBox.AssertQ("InputFieldContainer"));
        inputFieldContainer.PlaceholderText = I18n.Get("PasswordScreenPasswordPlaceholder");
        // The submit event runs the same LogIn as the button without awaiting it; the
        // loginInProgress check in LogIn stops overlapping requests.
        inputFieldContainer.OnSubmit += () => LogIn().AsyncCall();

        inputField = inputFieldContainer.Root.AssertQ<TextField>("InputField");
        errorBox = loginBox.AssertQ("Error");
        errorLabel = errorBox.AssertQ<Label>("ErrorLabel");
        // A null message hides the error box and removes the error class, so the screen opens with
        // no error showing.
        ShowError(null);

        forgottenPasswordButton = loginBox.AssertQ<Button>("ForgottenPasswordButton");
        forgottenPasswordButton.Clicked(OpenPasswordReset, "forgotten-password");
        // The password reset link is hidden on tvOS.
        forgottenPasswordButton.SetDisplay(!Platform.IsTvOs);

        logInButton = loginBox.AssertQ<Button>("LogInButton");
        logInButton.AsyncClicked(LogIn, "log-in");

        closeButton = root.AssertQ<Button>("CloseButton");
        closeButton.Clicked(Close, "close");
    }

    public void Set(string email, bool rememberMe)
    {
        this.email = email;
        this.rememberMe = rememberMe;
    }

    public override void OnScreenAppeared(bool pushed)
    {
        base.OnScreenAppeared(pushed);
        // Focus is requested only when pushed is true, and the root element's scheduler delays it
        // by 250 ms.
        if (pushed)
        {
            // Focus the input field
            root.schedule.Execute(() => inputFieldContainer.FocusInputField(false)).ExecuteLater(250);
        }
    }

    public override void OnEscape()
    {
        Close();
    }
    public override void Close()
    {
        if (loginInProgress)
        {
            return;
        }

        base.Close();
    }
    protected override void SetUpNavigation(INavigationSetup navigation)
    {
        // The close button is above the input field. Below the field is the login button, with
        // forgot-password as the alternative, and the two buttons are left and right of each
        // other.
        var emptyPassword = new UitkNavigation.NavTarget(inputFieldContainer);
        var loginButton = new UitkNavigation.NavTarget(logInButton);
        var forgotPassword = new UitkNavigation.NavTarget(forgottenPasswordButton);
        var closeButtonTarget = new UitkNavigation.NavTarget(closeButton);

        navigation.Default = new UitkNavigation.NavTarget(inputFieldContainer);
        closeButton.Navigation(navigation)
            .Down( emptyPassword );
        inputFieldContainer.Root.Navigation(navigation)
            .Up( closeButtonTarget )
            .Down( logInButton.Or(forgotPassword));
        forgottenPasswordButton.Navigation(navigation)
            .Up( emptyPassword )
            .Right( loginButton );
        logInButton.Navigation(navigation)
            .Up( emptyPassword )
            .Left( forgotPassword );
    }

    private async Task LogIn()
    {
        if (loginInProgress)
        {
            return;
        }
        // A required app update stops the login before the password is even checked.
        if (appVersionManager.IsRequiredUpdate)
        {
            ShowDialog(ForceUpdateRequiredDialog.Create(), false);
            return;
        }
        var password = inputFieldContainer.Text;
        // If validation fails, the message is shown and no waiting screen or request is started.
        if (!inputValidator.Validate("password", password))
        {
            ShowError(inputValidator.GetErrorMessage("password"));
            return;
        }

        // Any earlier error is cleared before the waiting screen appears.
        ShowError(null);
        SetLoginInProgress(true);
        try
        {
            var loginTask = loginManager.LoginByPassword(email, password, rememberMe);
            // WhenAll keeps the waiting screen up for at least its minimum time, even when the
            // response is fast. If loginTask faults, the await throws that exception into the
            // catch below.
            await Task.WhenAll(loginTask, waitingScreen.MinDurationElapsed);
            // loginTask has already completed here, so Result does not block. The analytics call
            // is fired without being awaited.
            loginAnalyticsEventManager.SendLoginSucceededAsync(AuthType.EmailPass, loginTask.Result).AsyncCall();

            FinishLogin();
        }
        catch (Exception exception)
        {
            loginAnalyticsEventManager.SendLoginFailedAsync(AuthType.EmailPass, exception.ToAnalyticReasonMessage()).AsyncCall();
            
            // A null result, from cancellation, makes ShowError hide the box instead of showing
            // text.
            var errorMessage = GetErrorMessage(exception);
            // in case login was successful the login screen may already be destroyed here
            if (this != null)
            {
                ShowError(errorMessage);
            }
        }
        finally
        {
            // in case login was successful the login screen may already be destroyed here
            if (this != null)
            {
                SetLoginInProgress(false);
            }
        }
    }

    /// <summary>
    /// The cases are tried in order and the first match wins. For example, a
    /// UserProfileInitializationException wrapping an OAuth2InvalidGrantException with code
    /// "INVALID_PASSWORD" recurses into the inner exception and returns the invalid email or
    /// password text.
    /// </summary>
    private static string GetErrorMessage(Exception exception)
    {
        switch (exception)
        {
            // This matches only when InnerException is non-null; without one, the exception falls
            // to the default case.
            case UserProfileInitializationException { InnerException: { } innerException }:
                return GetErrorMessage(innerException);
            case OAuth2InvalidClientException:
                return I18n.Other.Get("loginInvalidAppVersion", true);
            case OAuth2InvalidGrantException invalidGrant:
                return GetAuthErrorMessage(invalidGrant.Code);
            case ApiGatewayValidationException validationError:
                return GetAuthErrorMessage(validationError.Error?.Code);
            case SoldeTia.Bff.Client.Model.Exceptions.BffApiErrorException apiException:
                // err falls back from the API error message to the base exception message, then to
                // "unknown". That value is both logged and matched in GetAuthErrorMessage.
                var err = apiException.Error?.Message ?? apiException.GetBaseException().Message ?? "unknown";
                Log.Error(apiException, "Password login failed [Code: {Code}, Err: {Err}]", apiException.Error?.Code ?? apiException.StatusCode.ToString(), err);
                return GetAuthErrorMessage(err);
            case SoldeTia.Bff.Client.Model.Exceptions.BffApiException apiException:
                Log.Error(apiException, "Password login failed [Code: {Code}, Err: {Err}]", apiException.StatusCode, apiException.GetBaseException().Message ?? "unknown");
                return I18n.Other.Get("loginError", true);
            // Returning null means the user sees no error text for a cancelled login.
            case OperationCanceledException:
                Log.Warn("Password login cancelled");
                return null;
            case TimeoutException:
                Log.Warn("Password login timed out");
                return I18n.Other.Get("loginError", true);
            default:
                Log.Error(exception, "Password login failed");
                return I18n.Other.Get("loginError", true);
        }
    }

    /// <summary>
    /// A null or unrecognized code gives the generic loginError text; for example,
    /// "TOO_MANY_REQUESTS" gives LoginTooManyAttemptsErrorMessage. The existing-credential case
    /// uses a Get overload that takes a domain argument instead of true.
    /// </summary>
    private static string GetAuthErrorMessage(string errorCode)
    {
        return errorCode switch
        {
            "INVALID_PASSWORD" or "INVALID_LOGIN_CREDENTIALS" or "USER_DELETED" => I18n.Other.Get("loginInvalidEmailOrPasswordError", true),
            "TOO_MANY_REQUESTS" => I18n.Other.Get("LoginTooManyAttemptsErrorMessage", true),
            "EMAIL_EXISTS" or "CREDENTIAL_ALREADY_IN_USE" => I18n.Other.Get("signupAlreadySydenorUserByEmailAndPass", "sydenor.com"),
            "INVALID_EMAIL" => I18n.Other.Get("signupEmailOnlyFieldError", true),
            "USER_DISABLED" => I18n.Other.Get("LoginUserDisabledErrorMessage", true),
            _ => I18n.Other.Get("loginError", true)
        };
    }

    private void OpenPasswordReset()
    {
        UIUtils.OpenUrl(urlProvider.GetPublicUrl(AccountPortalPublicUrl.PasswordReset));
    }

    private void ShowError(string message)
    {
        // A null or empty message hides the box and removes the error class; any other text shows
        // both.
        var visible = !string.IsNullOrEmpty(message);
        errorLabel.text = message;
        errorBox.SetDisplay(visible);
        inputField.EnableInClassList(TextFieldErrorUssClassName, visible);
    }

    private void SetLoginInProgress(bool inProgress)
    {
        // Returning early when the state is unchanged keeps a second false call from trying to
        // close an already cleared waiting screen.
        if (loginInProgress == inProgress)
        {
            return;
        }

        loginInProgress = inProgress;
        if (inProgress)
        {
            waitingScreen = WaitingScreen.ShowLoggingIn();
        }
        else
        {
            waitingScreen?.Close();
            waitingScreen = null;
        }
    }

    /// <summary>
    /// The screen does not close itself; the dispatched command handles navigation, which is why
    /// LogIn guards against the screen being destroyed afterwards.
    /// </summary>
    private static void FinishLogin()
    {
        UIController.Instance.AppCommandDispatcher.Dispatch(new NavigateToStartUpScreenCommand());
    }
}
