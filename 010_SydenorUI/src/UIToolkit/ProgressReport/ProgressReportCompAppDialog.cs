/*
 * Opens a dialog that shows a fixed link both as text and as a QR code generated from the same
 * string, and closes on escape.
 */
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportCompAppDialog : UitkDialog
    {
        private const string RootClass = "progress-report-comp-app-dialog";

        public override VisualElement Root { get; }

        public ProgressReportCompAppDialog()
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<ProgressReportCompAppDialog>().Instantiate();
            Root.AddToClassList(RootClass);

            // One constant feeds both the label and the QR texture, so the two cannot disagree.
            const string url = "https://companion-app.example/get";
            Root.AssertQ<Label>("Url").text = url;
            Root.AssertQ<Image>("QRCode").image = QRCodeUtils.GetQRTexture(url);
        }

        public override void OnEscape()
        {
            Close();
        }
    }
}
