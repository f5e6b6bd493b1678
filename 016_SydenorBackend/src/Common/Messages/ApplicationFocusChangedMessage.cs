/*
 * Carries whether the application gained or lost focus.
 */
namespace Sydenor.Backend.Common.Messages
{
    public class ApplicationFocusChangedMessage
    {
        public bool HasFocus { get; }

        public ApplicationFocusChangedMessage(bool focus)
        {
            HasFocus = focus;
        }
    }
}
