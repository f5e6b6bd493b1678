/*
 * Reports that a route's video is incompatible and offers a single Update button. That button
 * closes the dialog with Result.Update and tags the click with a string of the dialog name,
 * "update" and the route id.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class IncompatibleVideoDialog : UitkDialog
    {
        public enum Result
        {
            Update
        }

        public override VisualElement Root { get; }

        private readonly Button update;

        public IncompatibleVideoDialog(int routeId)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<IncompatibleVideoDialog>().Instantiate();

            update = Root.AssertQ<Button>("UpdateButton");

            update.Clicked(() => Close(Result.Update),
                $"{nameof(IncompatibleVideoDialog)}/update/route/{routeId}");

            // On tvOS the dialog's only button is hidden.
            update.SetDisplay(!Platform.IsTvOs);
        }
    }
}
