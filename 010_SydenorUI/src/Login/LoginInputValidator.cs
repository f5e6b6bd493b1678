using System;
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
                new Rule(value => value.Length > 0, "loginEmailEmptyError"),
                new Rule(value => EmailPattern.IsMatch(value), "loginEmailInvalidError")
            });
            AddValidation("password", new List<Condition>
            {
                new Rule(value => value.Length > 0, "loginPasswordEmptyError")
            });
        }

        /// <summary>
        /// A rule with its message's translation key; the message is translated at each failure, so
        /// it follows the current language.
        /// </summary>
        private class Rule : Condition
        {
            private readonly Func<string, bool> rule;
            private readonly string errorKey;

            public Rule(Func<string, bool> rule, string errorKey)
            {
                this.rule = rule;
                this.errorKey = errorKey;
            }

            public override bool Validate(string value) => rule(value);

            public override string GetErrorMessage() => I18n.Other.Get(errorKey);
        }
    }
}
