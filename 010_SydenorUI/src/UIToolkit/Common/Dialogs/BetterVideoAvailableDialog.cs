/*
 * Asks the user whether to update a route's video or ride with the current one. The dialog closes
 * with Result.Update or Result.RideAnyway, depending on the button pressed. Each click
 * registration also passes a string built from the dialog name, the action and the route id. On
 * tvOS the update button is hidden, leaving only Ride Anyway.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class BetterVideoAvailableDialog : UitkDialog
    {
        public enum Result
        {
            Update,
            RideAnyway
        }

        public override VisualElement Root { get; }

        private readonly Button update;
        private readonly Button rideAnyway;

        public BetterVideoAvailableDialog(int routeId)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<BetterVideoAvailableDialog>().Instantiate();

            update = Root.AssertQ<Button>("UpdateButton");
            rideAnyway = Root.AssertQ<Button>("RideAnywayButton");

            update.Clicked(() => Close(Result.Update),
                $"{nameof(BetterVideoAvailableDialog)}/update/route/{routeId}");
            rideAnyway.Clicked(() => Close(Result.RideAnyway),
                $"{nameof(BetterVideoAvailableDialog)}/ride-anyway/route/{routeId}");

            update.SetDisplay(!Platform.IsTvOs);
        }
    }
}
