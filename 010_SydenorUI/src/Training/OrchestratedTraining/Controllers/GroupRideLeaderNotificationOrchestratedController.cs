using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Toasts;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    /// <summary>
    /// Presentation-side listener for virtual leader lifecycle events.
    /// </summary>
    public class GroupRideLeaderNotificationOrchestratedController : IOrchestratedController, IDisposable
    {
        /// <summary>
        /// Stable id making the toast replaceable: each leader swap updates the same toast
        /// instead of adding a new one.
        /// </summary>
        private const string LeaderSwapToastId = "GroupRideLeaderSwap";

        /// <summary>
        /// Events are subscribed in Init and unsubscribed in Dispose on this same instance, so the
        /// two calls must pair up.
        /// </summary>
        private readonly GroupRideTraining groupRideTraining;

        public GroupRideLeaderNotificationOrchestratedController(GroupRideTraining groupRideTraining)
        {
            this.groupRideTraining = groupRideTraining;
        }

        public void Init()
        {
            // Calling Init twice subscribes twice and shows each toast twice; Dispose removes only
            // one subscription per call.
            groupRideTraining.VirtualLeaderAssigned += OnVirtualLeaderAssigned;
            groupRideTraining.VirtualLeaderRemoved += OnVirtualLeaderRemoved;
        }

        public void Dispose()
        {
            groupRideTraining.VirtualLeaderAssigned -= OnVirtualLeaderAssigned;
            groupRideTraining.VirtualLeaderRemoved -= OnVirtualLeaderRemoved;
        }

        /// <summary>
        /// A blank name falls back to a generic text, so a missing name never ends up inside the
        /// message.
        /// </summary>
        private static void OnVirtualLeaderAssigned(string leaderName, bool leaderWasObserved)
        {
            // The virtual leader takes over. Simple toast with the leader's name.
            string text = string.IsNullOrWhiteSpace(leaderName)
                ? I18n.Training.Get("groupRideVirtualLeaderLeadingText")
                : I18n.Training.Get(
                    leaderWasObserved ? "groupRideVirtualLeaderTookOverText" : "groupRideVirtualLeaderNotJoinedText",
                    leaderName);
            // Reusing the shared id replaces any leader toast already showing instead of stacking
            // a new one.
            new Toast(text, ToastStyle.Info) { Id = LeaderSwapToastId }.Show();
        }

        /// <summary>
        /// leaderWasObserved picks between "returned" and "online", mirroring the took-over or
        /// not-joined choice on assignment.
        /// </summary>
        private static void OnVirtualLeaderRemoved(bool leaderWasObserved)
        {
            // Symmetric to VirtualLeaderAssigned: the real leader is back. It replaces the toast
            // with the same id.
            new Toast(
                I18n.Training.Get(
                    leaderWasObserved ? "groupRideRealLeaderReturnedText" : "groupRideRealLeaderOnlineText"),
                ToastStyle.Info) { Id = LeaderSwapToastId }.Show();
        }
    }
}
