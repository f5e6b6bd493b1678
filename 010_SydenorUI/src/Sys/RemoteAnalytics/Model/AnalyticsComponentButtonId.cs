/*
 * Immutable pair of an interaction id and a UI id, used by the Init overloads of the interaction
 * analytics components.
 */
namespace Sydenor.UI.Sys.RemoteAnalytics.Model
{
    public class AnalyticsComponentButtonId
    {
        public string InteractionId { get; }
        public string UiId { get; }

        public AnalyticsComponentButtonId(string interactionId, string uiId)
        {
            InteractionId = interactionId;
            UiId = uiId;
        }
    }
}
