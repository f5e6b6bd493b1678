/*
 * This is the shared base for the login box. It creates a wrapper of fixed height, has the
 * subclass build its controls, and lays them out in two steps: horizontal sizing and visibility in
 * UpdateInnerWidth, then the subclass's VerticalPosition. A LoginViewState switches between an
 * email step and a password step, and each step shows only its own field. Validation and state
 * changes come in through OnValidation and SetState, and user actions go out through the public
 * Action fields.
 */
namespace Sydenor.UI.Login.LoginBox
{
    using System;
    using Backend.Translation;
    using Common;
    using Common.Buttons;
    using Common.Consts;
    using Common.Factories;
    using Common.Styles;
    using global::PeldaRia.UI;
    using TMPro;
    using UnityEngine;
    using Utils;

    public abstract class LoginBoxViewBase : UIView
    {
        /// <summary>
        /// Both inputs and the login button share this height, so the button matches the field it
        /// sits beside.
        /// </summary>
        protected const int InputHeight = 88;

        #region Public Event & UI Components

        public Action LoginButtonClicked;
        public Action ForgottenPasswordButtonClicked;
        public Action StateChanged;

        public UIErrorHighlightedInputField EmailInput;
        public UIErrorHighlightedInputField PasswordInput;

        public UISwitch RememberCheckbox;
        public UILabel RememberLabel;
        public SimpleButton LoginButton;

        #endregion

        public bool IsRememberMeOn => RememberCheckbox != null && RememberCheckbox.IsOn;
        /// <summary>
        /// The email is trimmed of surrounding whitespace; the password is returned exactly as
        /// typed.
        /// </summary>
        public string EmailText => EmailInput != null?  EmailInput.Text.Trim() : String.Empty;
        public string PasswordText =>  PasswordInput != null ? PasswordInput.Text : String.Empty;
        public LoginViewState currentState = LoginViewState.Login;
        public UIView topWrapper;

        protected abstract void InitElements();

        protected override void Initialize()
        {
            base.Initialize();

            // The wrapper must exist before InitElements runs, because the inputs and the login
            // button are created as its children.
            topWrapper = Create<UIView>(transform, "topWrapper");
            topWrapper.BackgroundColor = Colors.Design3.Background.Canvas;

            InitElements();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The wrapper height is fixed here. UpdateInnerWidth runs before VerticalPosition
            // because the vertical pass reads the sizes and visibility that UpdateInnerWidth sets.
            topWrapper.Height = 368;
            topWrapper.Width = Width;
            UpdateInnerWidth();
            VerticalPosition();
        }

        protected virtual void InitCredentialInputs()
        {
            // Email
            {
                EmailInput = InputFieldFactory.CreateErrorHighlighted(topWrapper.transform);
                EmailInput.name = "EmailInput";
                SetInputStyle(EmailInput);
                // Each edit reruns the subclass's vertical layout, which in LoginBoxView also
                // raises HeightChanged.
                EmailInput.OnValueChanged.AddListener((_) => VerticalPosition());
                EmailInput.PlaceholderText = I18n.Other.Get("signupEmailPlaceholder");
            }

            // Password
            {
                PasswordInput = InputFieldFactory.CreateErrorHighlighted(topWrapper.transform);
                PasswordInput.name = "PasswordInput";
                SetInputStyle(PasswordInput);
                PasswordInput.OnValueChanged.AddListener((_) => VerticalPosition());
                PasswordInput.PlaceholderText = I18n.Other.Get("loginPasswordField");
                PasswordInput.ContentType = TMP_InputField.ContentType.Password;
            }
        }

        protected void InitRememberCheckbox()
        {
            RememberCheckbox = ToggleFactory.Design3.Create(transform, "RememberCheckbox", SwitchStyles.Medium);
            // Remember-me starts on, so IsRememberMeOn is true unless the user switches it off.
            RememberCheckbox.IsOn = true;
            RememberCheckbox.OnBackgroundColor = Colors.Design3.Background.Subtle;
            RememberCheckbox.OffBackgroundColor = Colors.Design3.Background.Default;
            
            RememberLabel = LabelFactory.Design3.Create(transform, "RememberLabel",
                LabelStyles.Text24Bold, Colors.Design3.Text.Muted, I18n.Other.Get("loginRememberMeCheckbox"));
            RememberLabel.TrimSize();
            RememberLabel.CenterY = RememberCheckbox.CenterY;
        }

        protected void InitLoginButton()
        {
            LoginButton = ButtonFactory.Design3.Create(topWrapper.transform, "LoginButton",
                ButtonStyles.Accent.XLarge, I18n.General.Get("continueButton").ToUpper(), action: DoLogin);
        }

        protected virtual void UpdateInnerWidth()
        {
            // Email
            EmailInput.Width = 824;
            EmailInput.Height = InputHeight;
            EmailInput.CenterX = Width / 2;
            EmailInput.Hidden = currentState != LoginViewState.Login;

            // Password
            PasswordInput.Width = 824;
            PasswordInput.Height = InputHeight;
            PasswordInput.CenterX = Width / 2;
            // Both fields are 824 wide and centred on the same point, so their right edges match
            // and the button lands in the same place in either state.
            PasswordInput.Hidden = !(currentState == LoginViewState.Password);

            LoginButton.Width = 320;
            LoginButton.Height = InputHeight;
            LoginButton.Right = currentState == LoginViewState.Login
                ? EmailInput.Right
                : PasswordInput.Right;

            // The remember switch and its label belong to the email step only.
            RememberCheckbox.Hidden = RememberLabel.Hidden = currentState != LoginViewState.Login;
            if (RememberCheckbox != null && RememberLabel != null)
            {
                RememberCheckbox.Left = EmailInput.Left;
                RememberLabel.Left = RememberCheckbox.Right + 8;
            }
        }

        public void OnValidation(InputValidator validator)
        {
            // A null message means there is no error for that key and clears the highlight. The
            // validator is queried with the keys "username" and "password".
            var msg = validator.GetErrorMessage("username");
            EmailInput.SetError(msg != null, msg);
            msg = validator.GetErrorMessage("password");
            PasswordInput.SetError(msg != null, msg);

            // Layout runs at once rather than being deferred, because an error text moves the
            // remember row down by 12 in LoginBoxView.
            LayoutChildren();
        }

        protected virtual void DoLogin()
        {
            LoginButtonClicked?.Invoke();
        }

        #region Helpers

        /// <summary>
        /// SetState calls this again, which restores the base look of the field that becomes
        /// active.
        /// </summary>
        private void SetInputStyle(UIInputField inputField)
        {
            InputFieldFactory.Design3.Style(inputField, InputFieldStyles.NormalBold);
            inputField.SetCornerRadius(0);
            inputField.BorderColor = Colors.Design3.Border.Secondary;
            inputField.BorderWidth = 2;
            inputField.AlwaysShowPlaceholder = false;
        }

        #endregion

        #region Change state

        public void SetState(LoginViewState state)
        {
            currentState = state;
            // Only the button caption and the active field's style change here; visibility follows
            // on the next layout pass, which is requested at the end.
            switch (state)
            {
                case LoginViewState.Login:

                    LoginButton.Text = I18n.General.Get("continueButton").ToUpper();
                    LoginButton.SetPreferredSize();
                    SetInputStyle(EmailInput);
                    break;

                case LoginViewState.Password:

                    LoginButton.Text = I18n.Other.Get("loginLoginButton").ToUpper();
                    LoginButton.SetPreferredSize();
                    SetInputStyle(PasswordInput);
                    // Only the password step copies the wrapper's current height into this view
                    // directly.
                    Height = topWrapper.Height;
                    break;
            }

            StateChanged?.Invoke();
            // Layout is deferred through the flag, so StateChanged listeners run before the
            // controls are repositioned.
            NeedsLayoutChildren = true;
        }

        #endregion

        protected abstract void VerticalPosition();
    }
}
