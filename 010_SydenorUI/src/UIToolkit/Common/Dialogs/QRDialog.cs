/*
 * Shows a title, an optional message and a QR code image built from a view model's URL. Create
 * loads the dialog asset and passes its root to the public constructor, which looks up the three
 * elements before applying the model through SetData.
 */
using JetBrains.Annotations;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class QRDialog : UitkDialog
    {
        private readonly Label titleLabel;
        private readonly Label messageLabel;
        private readonly Image image;
        
        public override VisualElement Root { get; }

        public void SetData(QRDialogViewModel model) {
            // A null model leaves the labels and image as they came from the asset.
            if (model == null) return;
            Title = model.Title;
            Message = model.Message;
            image.image = QRCodeUtils.GetQRTexture(model.URL);
        }

        public override void OnEscape() {
            Close();
        }
        
        public string Title {
            get => titleLabel.text;
            set => titleLabel.text = value;
        }

        public string Message {
            get => messageLabel.text;
            set {
                messageLabel.text = value;
                // The message label is hidden for a null or empty message and shown otherwise.
                messageLabel.SetDisplay(!string.IsNullOrEmpty(value));
            }
        }

        public static QRDialog Create(QRDialogViewModel viewModel) {
            var viewAsset = UitkScreensManager.Instance.GetDialogAsset<QRDialog>();
            var root = viewAsset.Instantiate();
            return new QRDialog(root, viewModel);
        }

        protected QRDialog(VisualElement root) {
            Root = root;
            titleLabel = root.AssertQ<Label>("Title");
            messageLabel = root.AssertQ<Label>("Message");
            image = root.AssertQ<Image>("Image");
        }

        public QRDialog(VisualElement root, QRDialogViewModel viewModel) : this(root) {
            SetData(viewModel);
        }
    }
}
