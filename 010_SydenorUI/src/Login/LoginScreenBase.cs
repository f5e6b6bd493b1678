/*
 * Builds and lays out the login screen: a title and subtitle with a sign-up link, a carousel of
 * remembered users, a login box, a language picker, a version label and a close button. Awake
 * attaches a LoginScreenController before Initialize runs, because Initialize wires the controls'
 * callbacks to that controller. User actions go to the controller, which calls back through
 * SetState, ReloadUserList and ShowErrorToastMessage. SetState and ReloadUserList mark the layout
 * dirty, so LayoutChildren repositions everything for the current LoginViewState. The screen has
 * two states: Login shows email entry, the user list and the language picker, and Password shows
 * password entry with those controls hidden.
 */
using System;
using PeldaRia.UI;
using PeldaRia.UI.Dropdown;
using PeldaRia.Common;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.Events;
using Sydenor.UI.Login.User;
using Sydenor.UI.Login.LoginBox;
using Sydenor.UI.Login.SignUp;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.Command;
using Sydenor.Backend.Settings;

namespace Sydenor.UI.Login
{
    public abstract class LoginScreenBase : BaseSignUpScreen, IScaling<LoginScreenScaling>
    {
        /// <summary>
        /// Caps how many user pages the list shows at once; LayoutChildren sizes the list to at
        /// most this many pages, and further users are reached by scrolling.
        /// </summary>
        public const int MaxUsersOnScreen = 3;

        /// <summary>
        /// Invoked by the close button only while the state is Login; the controller sets it to
        /// quit the application.
        /// </summary>
        public Action CloseButtonClicked { get; set; }
        protected LoginScreenController ScreenController;

        protected UserListView UserList;

        protected UILabel VersionLabel;

        protected LoginBoxView LoginBox;
        protected UIDropdown LanguageDropdown;
        protected UIView Splitter;
        protected UILabel LogInToSydenorTitle;
        protected UILabel LogInToSydenorSubTitle;

        protected UIButton closeButton;
        protected UIButton urlButton;

        /// <summary>
        /// Decides which controls LayoutChildren hides and what the login button does. Change it
        /// through SetState so that the login box, the texts and the layout follow.
        /// </summary>
        public LoginViewState currentState = LoginViewState.Login;

        protected override void Awake()
        {
            base.Awake();
            // Created here, before Initialize, because Initialize subscribes controls to this
            // controller's methods.
            ScreenController = AddComponent<LoginScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            LogInToSydenorTitle = LabelFactory.Design3.Create(transform, "LogInToSydenorTitle",
                LabelStyles.Display72, Colors.White, I18n.Get("LoginToSydenorTitleLabel"));

            LogInToSydenorSubTitle = LabelFactory.Design3.Create(transform, "LogInToSydenorSubTitle",
                LabelStyles.Text32Bold, Colors.Design3.Text.Muted, I18n.Get("LoginToSydenorSubtitleLabel"));
            urlButton = ButtonFactory.Design3.Create(transform, "urlButton", ButtonStyles.TextLinkButton, I18n.Get("LoginUrlButtonTitle"));
            LabelFactory.Design3.Style(urlButton.Label, LabelStyles.Text32Bold);
            urlButton.Active = global::PeldaRia.Common.Platform.IsDesktop;
            urlButton.OnClick.AddListener(ScreenController.OpenSydenorUrl);

            // These lambdas read ScreenController.LoginInputValidator when they run, not when they
            // are assigned, so the validator only has to exist once the controller's Start has
            // created it. The login box shows the validator's result both when a login starts and
            // when it fails.
            ScreenController.LoginWithEmailStarted = () =>
            {
                LoginBox.OnValidation(ScreenController.LoginInputValidator);
            };
            ScreenController.LoginWithEmailFailed = () =>
            {
                LoginBox.OnValidation(ScreenController.LoginInputValidator);
            };

            UserList = UIRect.Create<UserListView>(transform, "UserList");
            UserList.UserSelected = OnUserSelected;
            UserList.UserRemoved = OnUserRemoved;
            UserList.LastItemRemoved = OnLastItemRemoved;
            // Starting height only. The first layout centres the title using this value, and
            // LayoutChildren then overwrites it with 180 for later layouts.
            UserList.Height = 126.0f;

            UserList.PageInsets = new Insets(12.0f, 0.0f, 12.0f, 0.0f);

            InitLoginBox();

            VersionLabel = LabelFactory.Design3.Create(transform, "VersionLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Disabled, "v" + AppConfig.Version);
            VersionLabel.name = "VersionLabel";
            VersionLabel.Alignment = TextAnchor.UpperRight;

            Splitter = UIRect.Create<UIView>(transform, "Splitter");
            Splitter.BackgroundColor = Colors.Design3.Text.Disabled;

            LanguageDropdown = DropdownFactory.Create(RectTransform, "LanguageDropdown", ButtonSize.Plain);
            // SelectedIndex is looked up in the long-name list, while the controller's
            // LanguageChanged uses the same index into SupportedLangs, so both lists must share
            // the same order.
            LanguageDropdown.SetItems(I18n.Instance.SupportedLangLongs);
            LanguageDropdown.SelectedIndex = I18n.Instance.SupportedLangLongs.IndexOf(I18n.Instance.LangLong);
            LanguageDropdown.OnValueChanged.AddListener(ScreenController.LanguageChanged);

            // Targets the waiting indicator at this screen; OnLoginButtonClicked shows and hides
            // it around the email check.
            WaitingScreen = UIRect.Create<UIWaitingIndicatorView>(transform, "WaitingScreen");
            WaitingScreen.SetTarget(this);

            // Hidden off desktop until SetState switches to Password, which activates it on every
            // platform so the user can leave the password step.
            closeButton = CreateCloseButton(transform, "closeButton");
            closeButton.Active = global::PeldaRia.Common.Platform.IsDesktop;
        }

        private void InitLoginBox()
        {
            LoginBox = UIRect.Create<LoginBoxView>(transform, "LoginBox");
            // A change in the login box's height re-runs layout, because the box is vertically
            // centred from its height.
            LoginBox.HeightChanged = () =>
            {
                NeedsLayoutChildren = true;
            };
            LoginBox.LoginButtonClicked = OnLoginButtonClicked;
            LoginBox.ForgottenPasswordButtonClicked = ScreenController.ForgottenPassword;
            LoginBox.Width = 984.0f;
        }

        /// <summary>
        /// The controller calls this after a failed remembered-user login so the list and the
        /// layout reflect the current users.
        /// </summary>
        public void ReloadUserList()
        {
            UserList.ReloadUsers();
            OnUserReload();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            closeButton.Right = Width - 40.0f;

            LogInToSydenorTitle.TrimSize(552.0f);
            LogInToSydenorSubTitle.TrimSize(552.0f);

            UserList.Hidden = currentState != LoginViewState.Login;
            // The user list adds its height plus a 64 gap only when it has pages and is shown. For
            // example, Height 1080, title 90, subtitle 40 and list height 180 give a block of
            // 90+40+32+244 = 406, so the title's Top is (1080-406)/2 = 337.
            float totalBlockHeight = (UserList.PageCount > 0 && !UserList.Hidden ? UserList.Height + 64.0f : 0.0f);
            LogInToSydenorTitle.Top = (Height - (LogInToSydenorTitle.Height + LogInToSydenorSubTitle.Height + 32.0f + totalBlockHeight)) / 2.0f;
            LogInToSydenorSubTitle.Top = LogInToSydenorTitle.Bottom + 32.0f;

            LanguageDropdown.Size = new Vector2(210.0f, 72.0f);
            LanguageDropdown.Top = 59.0f;
            // The dropdown sits 40 to the left of the close button when that button is active,
            // otherwise 40 from the right edge. The splitter and the version label are chained off
            // it, so the whole header shifts with the close button.
            LanguageDropdown.Right = closeButton.Active ? closeButton.Left - 40.0f : Width - 40.0f;
            // Half of the 72 height gives a pill shape.
            LanguageDropdown.SetCornerRadius(LanguageDropdown.Height / 2.0f);
            LanguageDropdown.Hidden = currentState != LoginViewState.Login;
            closeButton.CenterY = LanguageDropdown.CenterY;

            Splitter.Size = new Vector2(2.0f, 59.0f);
            Splitter.CenterY = LanguageDropdown.CenterY;
            Splitter.Right = LanguageDropdown.Left - 14.0f;
            Splitter.Hidden = currentState != LoginViewState.Login;
            
            VersionLabel.TrimSize();
            VersionLabel.CenterY = LanguageDropdown.CenterY;
            VersionLabel.Right = Splitter.Left - 14.0f;
            ceu.CenterY = VersionLabel.CenterY;
            ceu.Left = 40.0f;
            VersionLabel.Hidden = currentState != LoginViewState.Login;

            UserList.Top = LogInToSydenorSubTitle.Bottom + 64.0f;
            // Shows at most MaxUsersOnScreen pages. The width is the page count times the page
            // width with insets, capped at the screen width; with leftRight insets of 24, two
            // users give 2 * 148 = 296.
            UserList.VisiblePageCount = Mathf.Min(MaxUsersOnScreen, UserList.PageCount);
            float pageWidthWithInsets = 124.0f + UserList.PageInsets.leftRight;
            UserList.Width = Mathf.Min(Width, UserList.VisiblePageCount * pageWidthWithInsets);
            UserList.Height = 180.0f;
            UserList.IsDampingDisabled = true;

            // Title and login box are centred as one row with a 168 gap. For example, Width 1920,
            // title width 552 and box width 984 give Left (1920-1704)/2 = 108, and the box then
            // starts at 108+552+168 = 828.
            LogInToSydenorTitle.Left = (Width - (LoginBox.Width + LogInToSydenorTitle.Width + 168.0f)) / 2.0f;
            LogInToSydenorSubTitle.Left = LogInToSydenorTitle.Left;

            LoginBox.Top = (Height - LoginBox.Height) / 2.0f;
            LoginBox.Left = LogInToSydenorTitle.Right + 168.0f;
            
            UserList.Left = LogInToSydenorTitle.Left;
            UserList.Top = LogInToSydenorSubTitle.Bottom + 64.0f;

            // Places the link after the subtitle's last character. The following Bottom assignment
            // overrides the y value, so only the x offset from the character is kept.
            Vector3 buttonLocation = FindUrlButtonPosition();
            urlButton.Position = new Vector2(LogInToSydenorSubTitle.Left + buttonLocation.x, LogInToSydenorSubTitle.Top - buttonLocation.y);
            urlButton.Bottom = LogInToSydenorSubTitle.Bottom;
        }

        protected virtual void OnUserRemoved(string firebaseUid)
        {
            OnUserReload();
        }

        protected virtual void OnLastItemRemoved()
        {
            NeedsLayoutChildren = true;
        }

        protected virtual void OnUserReload()
        {
            NeedsLayoutChildren = true;
        }

        private async void OnUserSelected(string firebaseUid)
        {
            await DoLoginWith(() => ScreenController.LoginWithFirebaseUid(firebaseUid));
        }

        private async void OnLoginButtonClicked()
        {
            // The button has two steps. In Login state it checks the email, and the controller
            // switches to Password if the email is registered. In Password state it submits the
            // email, the password and the remember-me flag.
            if (currentState == LoginViewState.Login)
            {
                // The indicator covers only the email check. EnterEmail catches errors from the
                // check itself, so HideWaitingScreen is still reached when the check fails.
                ShowWaitingScreen();
                await ScreenController.EnterEmail(LoginBox.EmailText);
                HideWaitingScreen();
            }
            else if (currentState == LoginViewState.Password)
            {
                await DoLoginWith(() => ScreenController.LoginWithEmail(LoginBox.EmailText, LoginBox.PasswordText, LoginBox.IsRememberMeOn));
            }
        }

        private void OnCloseButtonClicked()
        {
            // In Login state the close button leaves through CloseButtonClicked; in any other
            // state it dispatches a logout command instead.
            if (currentState == LoginViewState.Login)
                CloseButtonClicked?.Invoke();
            else
                UIController.Instance.AppCommandDispatcher.Dispatch(new LogoutCommand());
        }

        private UIButton CreateCloseButton(Transform parent, string name)
        {
            var button = ButtonFactory.Design3.Create(
                parent,
                name,
                ButtonStyles.Close.LargeDark,
                action: OnCloseButtonClicked,
                icon: Resources.Load<Sprite>("Images/Design3/icon-no")
                );

            // Starts inactive; Initialize and SetState decide when it shows.
            button.Active = false;
            return button;
        }

        public void ShowErrorToastMessage(string localazyKey)
        {
            new Toast(I18n.Get(localazyKey), ToastStyle.Error).Show();
        }

        public void SetState(LoginViewState state)
        {
            currentState = state;
            LoginBox.SetState(currentState);
            switch(state)
            {
                case LoginViewState.Login:
                    LogInToSydenorTitle.Text = I18n.Get("LoginToSydenorTitleLabel");
                    // On mobile the Login subtitle uses a separate text key.
                    LogInToSydenorSubTitle.Text = Platform.IsDesktop ? I18n.Get("LoginToSydenorSubtitleLabel") : I18n.Get("LoginToSydenorSubtitleLabelMobile");
                    urlButton.Active = global::PeldaRia.Common.Platform.IsDesktop;
                    break;
                case LoginViewState.Password:
                    LogInToSydenorTitle.Text = I18n.Get("LoginProfileNotSetTitle");
                    LogInToSydenorSubTitle.Text = I18n.Get("LoginEnterPassword");
                    urlButton.Active = false;
                    closeButton.Active = true;
                    break;
            }

            UpdateNavigation();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The mesh has to be rebuilt first so character info matches the current text.
        /// </summary>
        private Vector3 FindUrlButtonPosition()
        {
            LogInToSydenorSubTitle.TextComponent.ForceMeshUpdate();
            // Returns the top-left corner of the subtitle's last character in the text's local
            // space. It needs at least one character, since an empty subtitle would give index -1.
            int lastCharIndex = LogInToSydenorSubTitle.TextComponent.textInfo.characterCount - 1;
            var charInfo = LogInToSydenorSubTitle.TextComponent.textInfo.characterInfo[lastCharIndex];
            return charInfo.topLeft;
        }
    }
}
