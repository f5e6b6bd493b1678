/*
 * Builds one row of a video list: a wrapping name label, size, quality and status labels, two
 * action buttons and a thin download progress bar. The setters change content and flag
 * NeedsLayoutChildren, so LayoutChildren runs again and repositions everything around the new text
 * and button widths. Button clicks are forwarded to the LeftButtonClicked and RightButtonClicked
 * callbacks, which the owner assigns. With no callback assigned, a click does nothing.
 */
namespace Sydenor.UI.Sys.Video
{
    using global::PeldaRia.UI;
    using global::PeldaRia.UI.ListView;
    using UIToolkit.Toasts;
    using Sydenor.Backend.Route.Video;
    using Sydenor.Backend.Translation;
    using System;
    using UnityEngine;
    using Sydenor.UI.Common.Consts;
    using Sydenor.UI.Common.Factories;
    using Sydenor.UI.Common.Styles;
    using ButtonStyle = Sydenor.UI.Common.Factories.ButtonStyle;

    public class VideoListViewItem : UIListViewItem
    {
        /// <summary>
        /// Inset is the horizontal margin for the name and size labels, the right button's edge
        /// offset and the gap between the two buttons.
        /// </summary>
        const int Inset = 20;

        UILabel nameLabel;
        UILabel sizeLabel;
        UILabel qualityLabel;
        UILabel statusLabel;

        UIProgressBar downloadProgressBar;

        public UIButton LeftButton { get; private set; }
        public UIButton RightButton { get; private set; }

        public Action LeftButtonClicked { get; set; }
        public Action RightButtonClicked { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            // Only the name label wraps and truncates. Its size is set explicitly in
            // LayoutChildren, while the other labels are shrunk to fit their text by TrimSize.
            nameLabel = LabelFactory.Create(transform, 25, FontTypeFace.Proportional);
            nameLabel.name = "nameLabel";
            nameLabel.Color = Colors.White;
            nameLabel.Alignment = TextAnchor.MiddleLeft;
            nameLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            nameLabel.VerticalOverflow = VerticalWrapMode.Truncate;

            sizeLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            sizeLabel.name = "sizeLabel";
            sizeLabel.Color = Colors.White;
            sizeLabel.Alignment = TextAnchor.MiddleLeft;
            sizeLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;

            qualityLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            qualityLabel.name = "qualityLabel";
            qualityLabel.Color = Colors.White;
            qualityLabel.Alignment = TextAnchor.MiddleLeft;
            qualityLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;

            statusLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            statusLabel.name = "statusLabel";
            statusLabel.Color = Colors.White;
            statusLabel.Alignment = TextAnchor.MiddleLeft;
            statusLabel.HorizontalOverflow = HorizontalWrapMode.Overflow;

            // The buttons start with no text; SetLeftButtonText and SetRightButtonText supply it
            // and set each button's preferred width.
            LeftButton = ButtonFactory.CreateBlue(transform, null, null, ButtonSize.Plain, ButtonStyle.Plain);
            LeftButton.OnClick.AddListener(OnLeftButtonClicked);

            RightButton = ButtonFactory.CreateOrange(transform, null, null, ButtonSize.Plain, ButtonStyle.Plain);
            RightButton.OnClick.AddListener(OnRightButtonClicked);

            // The clear background means only the yellow fill shows. The bar's width is reset to
            // the row width on every layout.
            downloadProgressBar = UIRect.Create<UIProgressBar>(transform, "downloadProgressBar");
            downloadProgressBar.Height = 5;
            downloadProgressBar.BackgroundColor = Colors.Clear;
            downloadProgressBar.FillView.BackgroundColor = Colors.Yellow;

            Separator.Hidden = true;
        }

        public void SetName(string name)
        {
            // There is no TrimSize here, because LayoutChildren sets the name label's size from
            // the row and button widths.
            nameLabel.Text = name;

            NeedsLayoutChildren = true;
        }

        public void SetStatus(string status)
        {
            statusLabel.Text = status;
            statusLabel.TrimSize();

            NeedsLayoutChildren = true;
        }

        public void SetSize(string size)
        {
            sizeLabel.Text = size;
            sizeLabel.TrimSize();

            NeedsLayoutChildren = true;
        }

        public void SetQuality(string quality)
        {
            qualityLabel.Text = quality;
            qualityLabel.TrimSize();

            NeedsLayoutChildren = true;
        }

        public void SetLeftButtonText(string text)
        {
            LeftButton.Text = text;
            LeftButton.SetPreferredWidth();

            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// The interactable and progress setters leave layout alone, because they change no size.
        /// </summary>
        public void SetLeftButtonInteractable(bool interactable)
        {
            LeftButton.Interactable = interactable;
        }

        public void SetRightButtonText(string text)
        {
            RightButton.Text = text;
            RightButton.SetPreferredWidth();

            NeedsLayoutChildren = true;
        }

        public void SetRightButtonInteractable(bool interactable)
        {
            RightButton.Interactable = interactable;
        }

        public void SetDownloadProgress(float value)
        {
            downloadProgressBar.Value = value;
        }

        public void SetDownloadProgressActive(bool active)
        {
            downloadProgressBar.Active = active;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The name width leaves room for 80 plus both button widths. For example, an 800-wide
            // row with buttons 120 and 140 wide gives 460.
            nameLabel.Size = new Vector2(Width - (80 + LeftButton.Width + RightButton.Width), 40);
            nameLabel.Layout(0, 0.35f, 0, 0.5f, Inset, 0, 0, 0);

            // The three detail labels share the same vertical anchor values and differ only in
            // horizontal offset: Inset, 180 and 340.
            sizeLabel.Layout(0, 0.75f, 0, 0.5f, Inset, 0, 0, 0);

            qualityLabel.Layout(0, 0.75f, 0, 0.5f, 180f, 0, 0, 0);

            statusLabel.Layout(0, 0.75f, 0, 0.5f, 340f, 0, 0, 0);

            // RightButton must be laid out first, because LeftButton's offset reads
            // RightButton.Left.
            RightButton.Layout(1, 0.5f, 1, 0.5f, 0, 0, Inset, 0);

            // The offset is the span from the right button's left edge to the row's right edge,
            // plus Inset. A Width of 800 and a RightButton.Left of 650 give 170.
            LeftButton.Layout(1, 0.5f, 1, 0.5f,
                0, 0, Width - RightButton.Left + Inset, 0);

            downloadProgressBar.Width = Width;
            downloadProgressBar.Layout(0.5f, 1f, 0.5f, 1f, 0, 0, 0, 0);
        }

        void OnLeftButtonClicked()
        {
            LeftButtonClicked?.Invoke();
        }

        void OnRightButtonClicked()
        {
            RightButtonClicked?.Invoke();
        }
    }
}
