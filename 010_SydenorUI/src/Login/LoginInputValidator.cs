using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils.Condition;
using Sydenor.UI.Utils;

namespace Sydenor.UI.Login
{
    /// <summary>
    /// The sign-in form's rules: "username" must be an e-mail address and "password" must not be
    /// empty. Only the first broken rule of an input is reported.
    /// </summary>
    public class LoginInputValidator : InputValidator
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public LoginInputValidator()
        {
            Cumulate = false;

            AddValidation("username", new List<Condition>
            {
                new Condition(value => value.Length > 0, () => I18n.Other.Get("loginEmailEmptyError")),
                new Condition(value => EmailPattern.IsMatch(value), () => I18n.Other.Get("loginEmailInvalidError"))
            });
            AddValidation("password", new List<Condition>
            {
                new Condition(value => value.Length > 0, () => I18n.Other.Get("loginPasswordEmptyError"))
            });
        }
    }
}
