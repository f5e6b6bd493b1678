/*
 * Shows a title, a message and a QR code in a cancellable dialog. SetData stores the view model
 * and fills the labels. It then renders the URL into a texture through QRCodeUtils and sizes the
 * dialog. SetPreferredSize drops the image when too little room is left for it, and LayoutChildren
 * puts a visible image on top with the title and message stacked beneath it.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Utils;
using PeldaRia.UI;
using UnityEngine;
using TMPro;

namespace Sydenor.UI.Common.Dialog.QR
{
    public class QRDialog : Design3Dialog
    {
        protected UIRawImageView imageView;

        public override Color? CustomOverlayColor => Colors.Design3.Background.OverlayDialog;

        public QRDialogViewModel ViewModel { get; private set; }

        /// <summary>
        /// A missing label and an empty text both count as absent.
        /// </summary>
        protected bool IsTitle => titleLabel != null && !string.IsNullOrEmpty(titleLabel.Text);
        protected bool IsMessage => messageLabel != null && !string.IsNullOrEmpty(messageLabel.Text);
        /// <summary>
        /// True only while the image is shown; once SetPreferredSize hides it, LayoutChildren keeps
        /// the base layout.
        /// </summary>
        protected bool IsImage => imageView != null && !imageView.Hidden;

        protected override void Initialize()
        {
            base.Initialize();

            Insets = new Insets(0);
            VerticalSpacing = 48f;
            DefaultWidth = 960;
            BackgroundColor = Colors.Clear;

            imageView = UIRect.Create<UIRawImageView>(transform, "imageView");

            SetCancellable();
        }

        public void SetData(QRDialogViewModel model)
        {
            if (model == null)
                return;

            ViewModel = model;

            SetTitle(ViewModel.Title);
            SetMessage(ViewModel.Message);
            // SetImage must run before SetPreferredSize, because it unhides the image and
            // SetPreferredSize reads both that flag and the label-based height.
            SetImage(ViewModel.URL);

            SetPreferredSize();
        }

        private void SetImage(string url)
        {
            imageView.Texture = QRCodeUtils.GetQRTexture(url);
            NeedsLayoutChildren = true;
            imageView.Hidden = false;
        }

        protected override UILabel CreateTitleLabel(string text)
        {
            var label = base.CreateTitleLabel(text);
            label.FontSize = 40;
            return label;
        }

        protected override UILabel CreateMessageLabel(string text)
        {
            var label = base.CreateMessageLabel(text);
            label.TextComponent.lineSpacing = 1.5f;
            return label;
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            if (imageView.Hidden)
                return;

            // The base height plus one spacing must leave more than 100 units below 848. A base of
            // 600 gives 848 - 600 - 48 = 200, so the image stays; a base of 700 gives exactly 100,
            // so it is hidden.
            if ((848f - Height - VerticalSpacing) <= 100f)
            {
                imageView.Hidden = true;
            }
            else
            {
                var width = Width - Insets.leftRight;
                // Passes the inner width and three quarters of it: 960 and 720 when the width is
                // 960 with the zero insets set in Initialize.
                imageView.TrimSize(width, width * 3 / 4, true);
                Height += imageView.Height + VerticalSpacing;
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            imageView.CenterX = Width / 2;

            if (IsImage)
            {
                imageView.Top = Insets.top;

                if (titleLabel)
                {
                    titleLabel.Top = imageView.Bottom + VerticalSpacing;
                }

                if (messageLabel)
                {
                    // With no title, the message sits 16 units lower than the spacing a title
                    // would get below the image.
                    messageLabel.Top = titleLabel == null ? imageView.Bottom + VerticalSpacing + 16 : titleLabel.Bottom + 16;
                }
            }
        }
    }
}
