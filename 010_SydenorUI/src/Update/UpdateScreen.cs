/*
 * Shows an available update: a scrollable bullet list of release notes beside a download button.
 * The controller added in Awake pushes the button's state and progress in. Set fills the version
 * text and notes, then waits one frame before sizing the scroll content to the measured label. A
 * gradient overlay over the lower part of the notes fades with the scroll position and is hidden
 * when the notes fit without scrolling. It is refreshed after layout, after scrolling and after
 * sizing.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Sydenor.Backend.Translation;
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Update.New;

namespace Sydenor.UI.Update
{
    public class UpdateScreen : BaseUpdateScreen
    {
        private UIImage changelogOverlay;

        private UIScrollView changelogContainer;
        private UILabel changelogLabel;

        private DownloadButtonView downloadButton;

        private UINavigation navigation;

        private UpdateScreenController controller;
        private Color changelogOverlayBaseColor;
        private const string LinearGradientPath = "Images/Workouts/linear-gradient";
        /// <summary>
        /// The overlay is fully transparent at a normalized position of 0.01 or less and reaches
        /// full opacity at 0.16.
        /// </summary>
        private const float OverlayHideAtBottomThreshold = 0.01f;
        private const float OverlayFadeRange = 0.15f;

        protected override void Awake()
        {
            base.Awake();

            controller = AddComponent<UpdateScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            changelogContainer = ScrollViewFactory.Create(Content.transform);
            changelogContainer.Horizontal = false;
            changelogContainer.OnValueChanged.AddListener(OnChangelogScrollChanged);

            changelogLabel = UIRect.Create<UILabel>(changelogContainer.Content.transform);
            LabelFactory.Design3.Style(changelogLabel, LabelStyles.Text20Bold, Colors.Design3.Text.Muted);
            changelogLabel.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            changelogLabel.Alignment = TextAnchor.UpperLeft;

            changelogOverlay = UIRect.Create<UIImage>(Content.transform);
            changelogOverlay.name = "changelogOverlay";
            changelogOverlay.Sprite = Resources.Load<Sprite>(LinearGradientPath);
            changelogOverlay.Color = Colors.Design3.NonContextual.DarkInkBlue.Default;
            // The original color is kept so the fade scales alpha from this value instead of
            // compounding on an already faded color.
            changelogOverlayBaseColor = changelogOverlay.Color;
            // The overlay does not take pointer raycasts, so input reaches the notes beneath it.
            changelogOverlay.ImageComponent.raycastTarget = false;

            downloadButton = UIRect.Create<DownloadButtonView>(sideBarBackground.transform);
            // Clicks go straight to the controller's UpdateAction.
            downloadButton.OnClick = controller.UpdateAction;

            navigation = AddComponent<UINavigation>();

            SetupNavigation();

            SetStartStatus();
            RefreshChangelogOverlayVisibility();
        }

        private void SetStartStatus()
        {
            downloadButton.UpdateStatus(Backend.Updater.InstallerFileDownloadStatus.NotAvailable);
            NeedsLayoutChildren = true;
        }

        public void ShowStatus(Backend.Updater.InstallerFileDownloadStatus installerStatus)
        {
            downloadButton.UpdateStatus(installerStatus);
            NeedsLayoutChildren = true;
        }

        public void UpdateProgress(float downloadedSize, float totalSize)
        {
            downloadButton.UpdateProgress(downloadedSize, totalSize);
            NeedsLayoutChildren = true;
        }

        public void Set(System.Collections.Generic.List<string> changelog, string version)
        {
            versionLabel.Text = string.Format(I18n.General.Get("updateVersion", true), version);

            // Each note becomes a bullet followed by a blank line, and Trim then drops the
            // trailing blank lines. For example, ["A", "B"] yields "• A", a blank line, then "•
            // B".
            var notes = changelog.Aggregate(new StringBuilder(), (current, message) => current.Append("• ").AppendLine(message).AppendLine());
            changelogLabel.Text = notes.ToString().Trim();

            // Sizing waits one frame so the ContentSizeFitter has set the label height from the
            // new text.
            StartCoroutine(AdjustContainerSize());

            NeedsLayoutChildren = true;
        }

        private IEnumerator AdjustContainerSize()
        {
            yield return null;

            // Content width is fixed at 370 while its height follows the label; that height
            // decides whether the notes count as scrollable.
            changelogContainer.Content.Size = new Vector2(370f, changelogLabel.Size.y);
            RefreshChangelogOverlayVisibility();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The notes area is inset 48 units from each edge of the content background.
            changelogContainer.Size = new Vector2(contentBackground.Width - 96, contentBackground.Height - 96);
            changelogContainer.CenterX = contentBackground.Width / 2;
            changelogContainer.Top = 48;
            changelogLabel.Width = changelogContainer.Width;
            changelogOverlay.Size = new Vector2(contentBackground.Width, 400f);
            changelogOverlay.CenterX = contentBackground.Width / 2f;
            changelogOverlay.Bottom = contentBackground.Height;

            // The close button is centered on the content background's top-right corner.
            closeButton.Center = new Vector2(contentBackground.Right, contentBackground.Top);

            downloadButton.Size = new Vector2(sideBarBackground.Width - 80f, 96f);
            downloadButton.CenterX = sideBarBackground.Width / 2f;
            downloadButton.Bottom = sideBarBackground.Height - 40f;

            downloadButton.NeedsLayoutChildren = true;
            // Size changes can make the notes start or stop needing a scroll, so overlay
            // visibility is recomputed here.
            RefreshChangelogOverlayVisibility();
        }

        private void SetupNavigation()
        {
            if (!navigation.enabled)
            {
                return;
            }

            navigation.Clear();

            var nodeClose = navigation.Add(closeButton.ButtonComponent);
            var nodeDownload = navigation.Add(downloadButton.ButtonComponent);

            nodeClose.Down(nodeDownload);
            // Up and right from download both lead to close, and close's only link is down to
            // download.
            nodeDownload.Up(nodeClose).Right(nodeClose);

            navigation.Default = nodeClose;

            navigation.UpdateTopology();
        }

        protected override void OnDestroy()
        {
            if (changelogContainer != null)
            {
                // Removing the listener stops scroll events from calling into this screen after it
                // is destroyed.
                changelogContainer.OnValueChanged.RemoveListener(OnChangelogScrollChanged);
            }

            base.OnDestroy();
        }

        private void OnChangelogScrollChanged(Vector2 _)
        {
            RefreshChangelogOverlayVisibility();
        }

        private void RefreshChangelogOverlayVisibility()
        {
            if (changelogOverlay == null || changelogContainer == null)
            {
                return;
            }

            // The 0.5-unit margin keeps tiny size differences from counting as scrollable content.
            var isScrollable = changelogContainer.Content.Height > changelogContainer.Height + 0.5f;
            var overlayAlpha = 0f;

            if (isScrollable)
            {
                // Example: a position of 0.085 gives (0.085 - 0.01) / 0.15 = 0.5, so half the base
                // alpha; 0.16 and above clamp to full alpha.
                overlayAlpha = Mathf.Clamp01((changelogContainer.VerticalNormalizedPosition - OverlayHideAtBottomThreshold) / OverlayFadeRange);
            }

            var overlayColor = changelogOverlayBaseColor;
            overlayColor.a = changelogOverlayBaseColor.a * overlayAlpha;
            changelogOverlay.Color = overlayColor;
            // Near-zero alpha deactivates the overlay instead of leaving an invisible image
            // active.
            changelogOverlay.Active = overlayAlpha > 0.001f;
        }
    }
}
