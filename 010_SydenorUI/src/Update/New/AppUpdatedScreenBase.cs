/*
 * Shows a "what's new" screen with one sidebar button per entry. Clicking a button marks it
 * selected and fills the content area with that entry's image, title, description and optional
 * call-to-action button. Initialize must run before Set, since Set and SetFeature use the views it
 * creates. After Set the first entry is shown, and SetFeature forces a layout pass. LayoutChildren
 * stacks the sidebar buttons and places the content views top to bottom, scaling the image to fit
 * the text width. Awake adds the companion controller, which passes feature lists in through Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Updater;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using PeldaRia.UI;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;

namespace Sydenor.UI.Update.New
{
    public class AppUpdatedScreenBase : BaseUpdateScreen
    {
        /// <summary>
        /// Upper bound for the feature image; LayoutChildren shrinks it uniformly when the text
        /// width is smaller than this width.
        /// </summary>
        private static readonly Vector2 MaxImageSize = new Vector2(864f, 460f);

        /// <summary>
        /// Filled in the order of the entries passed to Set; the desktop subclass builds its up and
        /// down navigation from this order.
        /// </summary>
        protected readonly List<FeatureButton> featureButtons = new List<FeatureButton>();

        private UICachedRawImageView featureImage;
        private UILabel featureTitleLabel;
        private UILabel featureDescriptionLabel;

        private UIScrollView sideBarScroll;

        protected SimpleButton tryButton;

        public AppUpdatedScreenController Controller { get; private set; }

        public override string DisplayName => I18n.General.Get("whatsNew", true).ToUpper();

        protected override void Awake()
        {
            base.Awake();

            Controller = AddComponent<AppUpdatedScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            sideBarScroll = ScrollViewFactory.Create(sideBarBackground.transform);
            sideBarScroll.name = "sideBarScroll";
            sideBarScroll.Horizontal = false;

            Destroy(sideBarScroll.VerticalScrollBar.gameObject);

            featureImage = UIRect.Create<UICachedRawImageView>(Content.transform);
            featureImage.name = "featureImage";

            featureTitleLabel = UIRect.Create<UILabel>(Content.transform);
            featureTitleLabel.name = "featureTitleLabel";
            LabelFactory.Design3.Style(featureTitleLabel, LabelStyles.Text28Bold, Colors.Design3.Text.Default);

            featureDescriptionLabel = UIRect.Create<UILabel>(Content.transform);
            featureDescriptionLabel.name = "featureDescriptionLabel";
            LabelFactory.Design3.Style(featureDescriptionLabel, LabelStyles.Text24, Colors.Design3.Text.Muted);
            featureDescriptionLabel.Alignment = TextAnchor.UpperLeft;

            tryButton = ButtonFactory.Design3.Create(Content.transform, "tryButton", ButtonStyles.Accent.XLarge, I18n.General.Get("tryNowButton", true).ToUpper());
            tryButton.GetAnalytics().Init("AppUpdated_TryFeature", "AppUpdatedScreen_TryFeatureButton");
        }

        public virtual void Set(List<WhatsNewEntry> features)
        {
            // A null or empty list leaves the screen as it is, which also keeps the First() calls
            // below from running on an empty sequence.
            if (features.IsNullOrEmpty())
            {
                return;
            }

            foreach (var feature in features)
            {
                var featureButton = CreateFeatureButton(feature.Name);
                // Each closure captures its own iteration's button and entry, so a click selects
                // that button and shows that entry.
                featureButton.ClickAction = () =>
                {
                    FeatureButtonSelected(featureButton);
                    SetFeature(feature);
                };
            }

            // Preselects the first button and shows the first entry, so the content area is filled
            // as soon as Set returns.
            FeatureButtonSelected(featureButtons.First());
            SetFeature(features.First());
        }

        protected virtual void SetFeature(WhatsNewEntry feature)
        {
            featureTitleLabel.Text = feature.Name;

            featureDescriptionLabel.Text = feature.Description;

            featureImage.Url = feature.ImageUrl;

            // The previous entry's action is cleared first, so a hidden button keeps no closure
            // from the entry shown before.
            tryButton.Action = null;
            if (feature.Cta == null)
            {
                tryButton.Active = false;
            }
            else
            {
                // A missing or empty action title falls back to the localized try-now text.
                tryButton.Text = !string.IsNullOrEmpty(feature.Cta.ActionTitle) ? feature.Cta.ActionTitle : I18n.General.Get("tryNowButton", true);
                tryButton.Action = () => feature.Cta.Process().AsyncCall();
                tryButton.Active = true;
            }

            // Layout runs right away because the new text, image and button visibility change the
            // heights that LayoutChildren stacks.
            NeedsLayoutChildren = true;
            LayoutChildrenIfNeeded();
        }

        private void FeatureButtonSelected(FeatureButton selectedButton)
        {
            // Clears every flag, then marks the button whose GameObject name equals the chosen
            // one's; CreateFeatureButton builds these names as "button" plus the feature name.
            featureButtons.ForEach(fb => fb.Selected = false);
            featureButtons.First(fb => fb.name == selectedButton.name).Selected = true;
        }

        private FeatureButton CreateFeatureButton(string featureName)
        {
            var button = UIRect.Create<FeatureButton>(sideBarScroll.Content.transform);
            button.name = $"button{featureName}";
            button.Label.Text = featureName;
            button.NeedsLayoutChildren = true;
            featureButtons.Add(button);

            return button;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The sidebar list starts 64 units below the title and fills the rest of the sidebar
            // height.
            var leftContentMargin = whatsNewTitle.Bottom + 64;

            sideBarScroll.Width = sideBarBackground.Width;
            sideBarScroll.Height = sideBarBackground.Height - leftContentMargin;
            sideBarScroll.Top = leftContentMargin;

            var offsetY = 0f;

            // Buttons are stacked 88 units tall from the top. With three buttons offsetY ends at
            // 264, which becomes the scroll content height.
            foreach (var button in featureButtons)
            {
                var buttonRect = (UIRect)button;

                buttonRect.Width = sideBarBackground.Width;
                buttonRect.Height = 88f;
                buttonRect.Top = offsetY;
                buttonRect.Left = 0;

                offsetY = buttonRect.Bottom;
            }

            // Image and text share one width: the content background minus 96 units.
            var maxTextWidth = contentBackground.Width - 96;

            sideBarScroll.Content.Height = offsetY;

            featureImage.Size = MaxImageSize;
            // Example: with a content width of 800, maxTextWidth is 704. The size is divided by
            // 864 / 704 ≈ 1.23, giving about 704 by 375, so the aspect ratio is kept.
            if (MaxImageSize.x > maxTextWidth)
            {
                featureImage.Size /= MaxImageSize.x / maxTextWidth;
            }
            featureImage.CenterX = contentBackground.Width / 2f;
            featureImage.Top = 48f;

            featureTitleLabel.Left = featureImage.Left;
            featureTitleLabel.Top = featureImage.Bottom + 48f;
            featureTitleLabel.TrimSize(maxTextWidth);

            featureDescriptionLabel.Left = featureTitleLabel.Left;
            featureDescriptionLabel.Top = featureTitleLabel.Bottom + 8f;
            featureDescriptionLabel.TrimSize(maxTextWidth);

            tryButton.SetPreferredSize();
            tryButton.Top = featureDescriptionLabel.Bottom + 48f;
            tryButton.Left = featureDescriptionLabel.Left;

            // Content height follows the stacked views plus a 48-unit bottom margin below the try
            // button.
            Content.Height = tryButton.Bottom + 48f;
            Content.Width = contentBackground.Width;
        }

        /// <summary>
        /// Sidebar entry made of a label and a Unity Button whose click runs ClickAction; the
        /// selected state is shown as a background color.
        /// </summary>
        protected class FeatureButton : UIView
        {
            public UILabel Label { get; private set; }

            public Button ButtonComponent { get; private set; }

            public Action ClickAction { get; set; }

            private bool selected;
            public bool Selected
            {
                get => selected;
                set
                {
                    // Equal values return early, so the background color is not set again on every
                    // selection pass.
                    if (selected == value)
                    {
                        return;
                    }

                    selected = value;

                    BackgroundColor = selected ? Colors.Design3.Background.Subtle : Colors.Clear;
                }
            }

            protected override void Initialize()
            {
                base.Initialize();

                Label = UIRect.Create<UILabel>(transform);
                Label.name = "Label";
                // Long names stay on one line and end in an ellipsis once LayoutChildren caps the
                // label width at 470.
                Label.EnableWordWrapping = false;
                Label.OverflowMode = TextOverflowModes.Ellipsis;
                LabelFactory.Design3.Style(Label, LabelStyles.Text24Bold, Colors.Design3.Text.Default);

                AddComponent<MouseOverPointer>();

                ButtonComponent = AddComponent<Button>();
                ButtonComponent.onClick.AddListener(() =>
                {
                    // ClickAction can still be unset when the button is clicked, hence the
                    // null-conditional call.
                    ClickAction?.Invoke();
                });
            }

            protected override void LayoutChildren()
            {
                base.LayoutChildren();

                Label.TrimSize();
                Label.Width = Mathf.Min(470f, Label.Width);
                Label.CenterY = Height/2f;
                Label.Left = 40f;
            }
        }
    }
}
