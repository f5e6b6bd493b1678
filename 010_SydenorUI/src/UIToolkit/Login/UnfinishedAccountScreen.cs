/*
 * Tells the user their account can't be used yet, in one of two modes. The default mode asks them
 * to finish their profile, and its call-to-action button opens profile completion. After
 * ShowNoAccount, the texts switch to creating an account and the button opens signup with the
 * given email. CreateController builds an UnfinishedAccountScreenController, and LoadViews binds
 * the buttons to its methods, so the controller must exist before LoadViews runs. Escape and the
 * close button both log out. On mobile and tvOS the button is hidden and the info text uses its
 * mobile wording.
 */
using System;
using Caliburn.Micro;
using NLog;
using PeldaRia.Common;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using UitkNavigation = Sydenor.UI.UIToolkit.Common.Navigation.UitkNavigation;
using Sydenor.UI.UIToolkit.Common.Navigation;

namespace Sydenor.UI.UIToolkit.Login;

public class UnfinishedAccountScreen : UitkScreen, IScaling<DashboardScaling>
{
    /// <summary>
    /// Set by CreateController; the button handlers and OnEscape all call into it.
    /// </summary>
    private UnfinishedAccountScreenController controller;
    private Label titleLabel;
    private Label descriptionLabel;
    private Label infoTitleLabel;
    private Label infoDescriptionLabel;
    private Button ctaButton;
    private Button closeButton;

    public override string AnalyticName => "unfinished-account";

    protected override bool ApplySafeLeftOffset => true;
    protected override bool ApplySafeRightOffset => true;

    protected override UitkScreenController CreateController()
    {
        return controller = gameObject.AddComponent<UnfinishedAccountScreenController>();
    }

    /// <summary>
    /// Escape logs the user out instead of only closing the screen.
    /// </summary>
    public override void OnEscape()
    {
        controller.Logout();
    }

    protected override void LoadViews()
    {
        base.LoadViews();

        titleLabel = root.AssertQ<Label>("Title");
        descriptionLabel = root.AssertQ<Label>("Description");

        var infoBox = root.AssertQ("InfoBox");
        infoTitleLabel = infoBox.AssertQ<Label>("InfoTitle");
        infoDescriptionLabel = infoBox.AssertQ<Label>("InfoDescription");

        ctaButton = infoBox.AssertQ<Button>("CtaButton");
        ctaButton.AsyncClicked(controller.RedirectToFinishProfile, "finish-profile");
        // Hidden where IsWebSetupOnly is true, so those platforms only show text pointing to the
        // web.
        ctaButton.SetDisplay(!IsWebSetupOnly);

        closeButton = root.AssertQ<Button>("CloseButton");
        closeButton.Clicked(controller.Logout, "close");

        // The screen starts in finish-profile mode; ShowNoAccount switches it to create-account
        // mode.
        SetTexts(false);
    }

    public void ShowNoAccount(string email)
    {
        // The email is stored on the controller so GoToSignup can put it into the signup URL. The
        // button's display is not changed here, so it stays hidden on mobile and tvOS.
        controller.SignUpEmail = email;
        SetTexts(true);
        // Replaces the finish-profile handler set in LoadViews, as Clicked clears the button's
        // clickable first.
        ctaButton.Clicked(controller.GoToSignup, "create-account");
    }

    private void SetTexts(bool createAccount)
    {
        titleLabel.text = I18n.Get(createAccount ? "UnfinishedAccountScreenNoAccountTitle" : "LoginProfileNotSetTitle").ToUpper();
        descriptionLabel.text = I18n.Get(createAccount ? "LoginCreateAccountHelloDescription" : "LoginProfileNotSetDesc");
        infoTitleLabel.text = I18n.Get(createAccount ? "LoginYouNeedAccount" : "LoginFinishSettingYourProfile");
        infoDescriptionLabel.text = I18n.Get(GetInfoDescriptionKey(createAccount));
        ctaButton.text = I18n.Get(createAccount ? "LoginCreateAccountButton" : "UnfinishedAccountScreenSetUpProfileButton").ToUpper();
    }

    /// <summary>
    /// For example, createAccount true on a mobile platform gives "LoginCreateAnAccountMobile", and
    /// false on desktop gives "LoginYouCanSetupYourProfile".
    /// </summary>
    private static string GetInfoDescriptionKey(bool createAccount)
    {
        bool webSetupOnly = IsWebSetupOnly;
        if (createAccount)
        {
            return webSetupOnly ? "LoginCreateAnAccountMobile" : "LoginCreateAnAccount";
        }
        return webSetupOnly ? "LoginYouCanSetupYourProfileMobile" : "LoginYouCanSetupYourProfile";
    }

    private static bool IsWebSetupOnly => Platform.IsMobile || Platform.IsTvOs;

    /// <summary>
    /// Up and Down on either button both move to the other, so focus cycles between them. The
    /// default target is built from the call-to-action button, then the close button.
    /// </summary>
    protected override void SetUpNavigation(INavigationSetup navigation)
    {
        var ctaButtonTarget = new UitkNavigation.NavTarget(ctaButton);
        var closeButtonTarget = new UitkNavigation.NavTarget(closeButton);

        navigation.Default = ctaButton.Then(closeButtonTarget);
        ctaButton.Navigation(navigation)
            .Up(closeButtonTarget)
            .Down(closeButtonTarget);
        closeButton.Navigation(navigation)
            .Up(ctaButtonTarget)
            .Down(ctaButtonTarget);
    }
}
