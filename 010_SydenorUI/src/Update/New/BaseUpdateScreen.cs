/*
 * Builds a two-panel screen: a sidebar with a version label and an upper-cased, translated "what's
 * new" title, beside a content panel whose scroll view subclasses fill through Content. Initialize
 * removes the inherited top bar and creates these elements and a close button. LayoutChildren then
 * sizes and places them from the screen's Width and Height, so it depends on the fields Initialize
 * creates.
 */
using System;
using PeldaRia.UI;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Workout.Common;
using Sydenor.Backend.Translation;
using UnityEngine;

namespace Sydenor.UI.Update.New
{
    public class BaseUpdateScreen : BaseWorkoutScreen
    {
        private const string ContentBackgroundOverlayPath = "Images/Backgrounds/update-content-overlay";
        
        protected SimpleButton closeButton;
        protected UIImage sideBarBackground;
        protected UIImage contentBackground;
        private UIScrollView contentScroll;
        protected UILabel versionLabel;
        protected UILabel whatsNewTitle;
        private UIImage contentBackgroundOverlay;
        
        /// <summary>
        /// Parent for subclass content; it is only valid after Initialize has created
        /// contentScroll.
        /// </summary>
        protected UIRect Content => contentScroll.Content;

        protected override void Initialize() {
            base.Initialize();

            Destroy(topBar.gameObject);
            CloseOnEscape = true;
            
            sideBarBackground = UIRect.Create<UIImage>(transform);
            sideBarBackground.name = nameof(sideBarBackground);
            sideBarBackground.Color = Colors.Design3.Background.Default;
            
            contentBackground = UIRect.Create<UIImage>(transform);
            contentBackground.name = nameof(contentBackground);
            contentBackground.Color = Colors.Design3.Background.Overlay;
            
            // The overlay and the scroll share contentBackground as parent, and the overlay is
            // created first, so Unity UI draws it beneath the scrolled content.
            contentBackgroundOverlay = UIRect.Create<UIImage>(contentBackground.transform);
            contentBackgroundOverlay.name = nameof(contentBackgroundOverlay);
            contentBackgroundOverlay.Sprite = Resources.Load<Sprite>(ContentBackgroundOverlayPath);
            
            contentScroll = UIRect.Create<UIScrollView>(contentBackground.transform, "contentScroll");
            contentScroll.Horizontal = false;
            // The view scrolls only vertically and shows no scroll bar.
            Destroy(contentScroll.VerticalScrollBar.gameObject);
            
            closeButton = ButtonFactory.Design3.Create(transform, "closeButton", ButtonStyles.Close.LargeDark, null, Resources.Load<Sprite>("Images/Design3/icon-no"));
            closeButton.BackgroundColor = Colors.Design3.Background.Inset;
            closeButton.name = nameof(closeButton);
            closeButton.Action += Close;
            closeButton.GetAnalytics().Init("AppUpdated_ExitScreen", "AppUpdatedScreen_CloseButton");

            versionLabel = UIRect.Create<UILabel>(sideBarBackground.transform);
            versionLabel.name = nameof(versionLabel);
            LabelFactory.Design3.Style(versionLabel, LabelStyles.Text20Bold, Colors.Design3.Text.Muted);
            
            whatsNewTitle = UIRect.Create<UILabel>(sideBarBackground.transform);
            whatsNewTitle.name = nameof(whatsNewTitle);
            LabelFactory.Design3.Style(whatsNewTitle, LabelStyles.Display60, Colors.Design3.Text.Default);
            whatsNewTitle.Text = I18n.General.Get("whatsNew").ToUpper();
        }

        protected override void LayoutChildren() {
            base.LayoutChildren();

            const float sidebarWidth = 520f;
            // With Width 1920 and Height 1080, backgroundWidth is min(960, 1400) = 960, edgeMargin
            // is min(96, 108) = 96, sidebarLeft is (1920 - 520 - 960) / 2 = 220, and both panels
            // are 1080 - 192 = 888 high. At Width 1280 the content panel shrinks to 760 and
            // sidebarLeft becomes 0.
            var backgroundWidth = Mathf.Min(960f, Width - sidebarWidth);
            var edgeMargin = Mathf.Min(96f, Height * 0.1f);
            var sidebarLeft = (Width - sidebarWidth - backgroundWidth) / 2;
            
            sideBarBackground.Size = new Vector2(sidebarWidth, Height - edgeMargin*2);
            contentBackground.Size = contentScroll.Size = new Vector2(backgroundWidth, Height - edgeMargin*2);
            
            sideBarBackground.Position = new Vector2(sidebarLeft, edgeMargin);
            contentBackground.Position = new Vector2(sideBarBackground.Right, sideBarBackground.Top);
            contentBackgroundOverlay.Size = contentBackground.Size;
            
            // The button is centred on the content panel's corner, then pulled in so its right
            // edge is at most 36 past the right margin; with Width 1920 and edgeMargin 96 that
            // limit is 1860.
            closeButton.Center = new Vector2(contentBackground.Right, contentBackground.Top);
            closeButton.Right = Mathf.Min(closeButton.Right, Width - edgeMargin + 36);

            // The offsets of 40 are relative to the sidebar, which is the labels' parent. The
            // title is placed from versionLabel.Bottom, so the version label must be trimmed
            // first.
            versionLabel.TrimSize();
            versionLabel.Top = 40;
            versionLabel.Left = 40;

            whatsNewTitle.TrimSize();
            whatsNewTitle.Top = versionLabel.Bottom + 40;
            whatsNewTitle.Left = versionLabel.Left;
        }
    }
}
