/*
 * Exception for activity validation failures that carries a Severity, which defaults to Error.
 */
using System;

namespace Sydenor.Backend.Activity
{
    public class ActivityValidationException : Exception
    {
        public Severity Severity { get; }

        public ActivityValidationException(string message, Severity severity = Severity.Error) : base(message)
        {
            Severity = severity;
        }
    }
}
