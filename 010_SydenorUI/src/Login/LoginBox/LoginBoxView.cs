/*
 * The concrete login box builds the credential inputs, the remember switch, the continue button
 * and a forgotten-password text button, then positions them vertically on every layout pass. Enter
 * in either input reaches the base class's DoLogin, and the forgotten-password button raises
 * ForgottenPasswordButtonClicked. Each vertical pass ends by copying the wrapper's height into
 * this view and raising HeightChanged, so a parent can resize.
 */
namespace Sydenor.UI.Login.LoginBox
{
    using System;
    using Common;
    using Common.Buttons;
    using Common.Consts;
    using Common.Styles;
    using Sydenor.Backend.Translation;
    using global::PeldaRia.Common;
    using UnityEngine;

    public class LoginBoxView : LoginBoxViewBase
    {
        public SimpleButton ForgottenPassword;
        public Action HeightChanged;

        protected override void InitElements()
        {
            InitCredentialInputs();
            InitRememberCheckbox();
            InitLoginButton();
            InitForgottenPasswordButton();
        }

        protected override void InitCredentialInputs()
        {
            base.InitCredentialInputs();
            // The flag passed with Enter gates submission, so DoLogin runs only for an Enter
            // received while the field reports focus.
            EmailInput.OnEnterPressed.AddListener((focused) =>
            {
                if (focused) DoLogin();
            });
            PasswordInput.OnEnterPressed.AddListener((focused) =>
            {
                if (focused) DoLogin();
            });
        }

        protected void InitForgottenPasswordButton()
        {
            // The click handler reads ForgottenPasswordButtonClicked only when clicked, so a
            // subscriber attached after this runs still receives the click.
            ForgottenPassword =
                Common.Factories.ButtonFactory.Design3.Create(transform, "ForgottenPassword",
                    ButtonStyles.TextButton.With(null,
                        ButtonStyles.TextButton.ButtonColors.With(text: new StateColors(Colors.Design3.Text.Muted)),
                        new SimpleButtonLayout(SimpleButtonLayout.LayoutType.IconRightOfText)), 
                    I18n.Other.Get("loginForgottenPasswordButton").ToUpper(),
                    icon: Resources.Load<Sprite>("Images/Design3/icon-new-window"),
                    action: () => { ForgottenPasswordButtonClicked?.Invoke(); });
        }

        protected override void VerticalPosition()
        {
            // With the wrapper at 368 and both the input and the button at 88, the input's top is
            // (368 - 176) / 2 = 96.
            EmailInput.Top = (topWrapper.Height - (EmailInput.Height + LoginButton.Height)) / 2;
            PasswordInput.Top = (topWrapper.Height - (PasswordInput.Height + LoginButton.Height)) / 2;
            // Continuing that example, the switch row sits at 96 + 88 + 52 = 236, or at 248 when
            // the password field shows an error text.
            RememberCheckbox.Top = PasswordInput.Bottom + 52 
                                   + (!string.IsNullOrEmpty(PasswordInput.ErrorLabel.Text) ? 12 : 0);
            RememberLabel.CenterY = RememberCheckbox.CenterY;
            LoginButton.CenterY = RememberLabel.CenterY;
            EmailInput.BorderWidth = 2;
            PasswordInput.BorderWidth = 2;
            ForgottenPassword.CenterY = RememberLabel.CenterY;
            ForgottenPassword.Left = PasswordInput.Left;
            ForgottenPassword.Hidden = currentState != LoginViewState.Password || Platform.IsTvOs;
            Height = topWrapper.Height;
            HeightChanged?.Invoke();
        }
    }
}
