using System;

namespace Sydenor.Backend.Utils.Condition
{
    /// <summary>
    /// One rule that an input value must meet, with the message shown when it does not. The message
    /// is read at each failure, so it follows the current language.
    /// </summary>
    public class Condition
    {
        private readonly Func<string, bool> rule;
        private readonly Func<string> errorMessage;

        public Condition(Func<string, bool> rule, Func<string> errorMessage)
        {
            this.rule = rule;
            this.errorMessage = errorMessage;
        }

        public bool Validate(string value) => rule(value);

        public string GetErrorMessage() => errorMessage();
    }
}
