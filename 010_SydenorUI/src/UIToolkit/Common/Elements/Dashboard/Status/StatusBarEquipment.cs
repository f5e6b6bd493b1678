using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Dashboard;
using Sydenor.Backend.Route.Content;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status {
    /// <summary>
    ///     Represents the frame image and name for the current ride equipment in the RideStatusBar.
    /// </summary>
    public class StatusBarEquipment : StatusBarSwappableItem, IStatusBarItem {
        private readonly RemoteImage bikeImage;
        private readonly Label bike;

        /// <summary>
        ///     Gets the visual element that can be navigated by the user.
        /// </summary>
        public VisualElement NavigableElement { get; }

        /// <summary>
        ///     Class representing the equipment in the RideStatusBar.
        /// </summary>
        public StatusBarEquipment(VisualElement root) : base(root) {
            // The image is mandatory, while the bike label is optional and guarded with ?. below.
            bikeImage = root.AssertQ<RemoteImage>("Image");
            bike = root.Q<Label>("BikeLabel");

            NavigableElement = root.AssertQ<VisualElement>("EquipmentBackground");
            NavigableElement.Clicked(
                    () => {
                        // Opens the garage with no specific item selected and the flag set to
                        // true.
                        Screens.NavigateTo(new GarageScreenAddress(null, true));
                    },
                    "statusbar/equipment"
            );
        }

        /// <summary>
        /// The frame URL is assigned as given. A null or empty name hides the label through
        /// SetTextOrHide.
        /// </summary>
        public void Set(StatusBarContext dataContext) {
            SetEquipment(dataContext.FrameImageUrl, dataContext.FrameName);
        }

        /// <summary>
        ///     Sets whether this navigation item is participating in focusable navigation.
        /// </summary>
        public override void EnableNavigation(bool enable) {
            NavigableElement.focusable = enable;
        }

        private void SetEquipment(string imageUrl, string frameName) {
            bikeImage.Url = imageUrl;
            bike?.SetTextOrHide(frameName);
        }
    }
}
