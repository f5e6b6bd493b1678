/*
 * Offers to download a better video for a route or to ride anyway, closing with Result.Download or
 * Result.RideAnyway according to the button. Both click handlers also receive a string made of the
 * dialog name, the action and the route id, for example
 * "DownloadBetterVideoDialog/download/route/42" for route 42. On tvOS the download button is
 * hidden, so only Ride Anyway remains.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class DownloadBetterVideoDialog : UitkDialog
    {
        public enum Result
        {
            Download,
            RideAnyway
        }

        public override VisualElement Root { get; }

        private readonly Button download;
        private readonly Button rideAnyway;

        public DownloadBetterVideoDialog(int routeId)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<DownloadBetterVideoDialog>().Instantiate();

            download = Root.AssertQ<Button>("DownloadButton");
            rideAnyway = Root.AssertQ<Button>("RideAnywayButton");

            download.Clicked(() => Close(Result.Download), $"{nameof(DownloadBetterVideoDialog)}/download/route/{routeId}");
            rideAnyway.Clicked(() => Close(Result.RideAnyway), $"{nameof(DownloadBetterVideoDialog)}/ride-anyway/route/{routeId}");

            download.SetDisplay(!Platform.IsTvOs);
        }
    }
}
