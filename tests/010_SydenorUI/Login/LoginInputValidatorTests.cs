/*
 * Runs the sign-in validator over email and password pairs and checks the overall verdict plus
 * each field's message, translated from its key through I18n.Other.
 */
using System.Collections.Generic;
using Sydenor.Backend.Translation;
using Sydenor.UI.Login;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Login
{
    /// <summary>
    /// The sign-in form's fields checked as the login screens check them: every field validated,
    /// each reporting only its first broken rule.
    /// </summary>
    [Collection("EngineLoop")]
    public class LoginInputValidatorTests
    {
        public LoginInputValidatorTests() => UIRig.UseDefaultServices();

        /// <summary>
        /// Padding around a valid value passes, while a password of spaces alone counts as empty,
        /// and both fields report when both break a rule.
        /// </summary>
        [Theory]
        [InlineData("anna@example.com", "secret", true, null, null)]
        [InlineData("  anna@example.com ", " x ", true, null, null)]
        [InlineData("", "", false, "loginEmailEmptyError", "loginPasswordEmptyError")]
        [InlineData("anna@example", "secret", false, "loginEmailInvalidError", null)]
        [InlineData("anna example@x.cz", "   ", false, "loginEmailInvalidError", "loginPasswordEmptyError")]
        public void EachFieldReportsItsFirstBrokenRule(string email, string password, bool valid, string emailError, string passwordError)
        {
            var validator = new LoginInputValidator();

            // The email goes in under the username key, the same key its error is read back by.
            bool result = validator.ValidateAll(new Dictionary<string, string> { ["username"] = email, ["password"] = password });

            Assert.Equal(valid, result);
            Assert.Equal(Message(emailError), validator.GetErrorMessage("username"));
            Assert.Equal(Message(passwordError), validator.GetErrorMessage("password"));
        }

        /// <summary>
        /// A null key expects no message, so null is compared instead of a lookup.
        /// </summary>
        private static string Message(string key) => key == null ? null : I18n.Other.Get(key);
    }
}
