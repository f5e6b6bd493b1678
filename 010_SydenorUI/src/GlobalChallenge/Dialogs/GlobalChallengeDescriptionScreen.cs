/*
 * Shows a full-screen, vertically scrolling "how it works" page for a global challenge: a logo, a
 * main image with a blurred masked copy behind it, a description, a heading and one entry view per
 * step. Awake attaches the controller and resolves the analytics factory, and Initialize builds
 * the fixed views once. SetAddress accepts only a GlobalChallengeDescriptionScreenAddress, records
 * it with its analytics data and asks the controller to load data. Set fills the text, image URLs
 * and step entries. LayoutChildren stacks everything top to bottom inside the scroll content, and
 * InnerNavigation links the close button and the entries into one vertical chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using PeldaRia.Analytics;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.UI.GlobalChallenge.Content;
using PeldaRia.UI;
using PeldaRia.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Sydenor.UI.GlobalChallenge.Dialogs
{
    public class GlobalChallengeDescriptionScreen : OverlayScreenWithNavigation, IAddressableScreen, IScaling<DashboardScaling>
    {
        private const string SydenorLogoPath = "Images/sydenorLogoSmall";
        private const string MaskPath = "Images/Design3/Masks/background-mask";
        
        /// <summary>
        /// Added in Awake, so it exists before SetAddress or RequestContainerUpdate call into it.
        /// </summary>
        private GlobalChallengeDescriptionController Controller { get; set; }
        
        private const int Margin = 12;

        private UIScrollView contentScrollView;

        /// <summary>
        /// Step views currently in the scroll content, in step order: Set replaces them,
        /// LayoutChildren stacks them and InnerNavigation chains them in this same order.
        /// </summary>
        private List<GlobalChallengeEntryView> entries = new List<GlobalChallengeEntryView>();

        private UIMaskedCachedRawImageView stageBackgroundMaskedImage;
        private UIRawImage sydenorLogo;
        private UICachedRawImageView mainImage;

        private UILabel titleLabel;
        private UILabel descLabel;
        private UIButton closeButton;

        private static Texture2D mask;

        private IViewAnalyticDataFactory viewAnalyticDataFactory;
        private IAddressableViewAnalyticsData analyticsData;

        /// <summary>
        /// Width shared by the description, the heading and the entries: for a screen 1920 wide it
        /// is 1536.
        /// </summary>
        private float CommonWidth => 0.8f * Width;
        public IScreenAddress Address { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            
            Controller = AddComponent<GlobalChallengeDescriptionController>();

            viewAnalyticDataFactory = IoC.Get<IViewAnalyticDataFactory>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The mask is static, so the first instance to initialize loads it from Resources and
            // every later instance reuses it.
            if (mask == null)
            {
                mask = Resources.Load<Texture2D>(MaskPath);
            }

            BackgroundColor = Colors.Design3.Background.Canvas;
            CloseOnEscape = true;
            CloseOnClick = false;

            contentScrollView = ScrollViewFactory.Create(transform);
            contentScrollView.name = "contentScrollView";
            contentScrollView.Horizontal = false;
            // Only vertical scrolling is used, and the scroll bar's object is destroyed so no bar
            // is drawn.
            Object.Destroy(contentScrollView.VerticalScrollBar.gameObject);

            closeButton = ButtonFactory.Design3.Create(
                contentScrollView.Content.transform,
                "closeButton",
                ButtonStyles.Close.LargeLight,
                icon: Resources.Load<Sprite>("Images/Design3/icon-no"),
                action: Close
            );
            
            sydenorLogo = UIRect.Create<UIRawImage>(contentScrollView.Content.transform, "mainImage");
            sydenorLogo.Texture = Resources.Load<Texture2D>(SydenorLogoPath);
            mainImage = UIRect.Create<UICachedRawImageView>(contentScrollView.Content.transform, "mainImage");
            
            stageBackgroundMaskedImage = UIRect.Create<UIMaskedCachedRawImageView>(contentScrollView.Content.transform, "stageBackgroundMaskedImage");
            stageBackgroundMaskedImage.Blurred = true;
            // The blurred copy starts fully transparent and is tinted white only once its image
            // has loaded, so nothing shows while the URL is still being fetched.
            stageBackgroundMaskedImage.Color = Colors.Clear;
            stageBackgroundMaskedImage.Loaded += () =>
            {
                stageBackgroundMaskedImage.Color = Colors.White;
            };
            // It also starts hidden; LayoutChildren still sizes it and centres it behind the main
            // image.
            stageBackgroundMaskedImage.Hidden = true;

            
            titleLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                "titleLabel",
                LabelStyles.Text24ExtraBold,
                Colors.Design3.Text.Default
            );
            titleLabel.Alignment = TextAnchor.MiddleLeft;
            titleLabel.TextComponent.characterSpacing = 22;
            titleLabel.Text = I18n.Get("HowItWorksLabel").ToUpper();

            descLabel = LabelFactory.Design3.Create(
                contentScrollView.Content.transform,
                "descLabel",
                LabelStyles.Text32Bold,
                Colors.Design3.Text.Default
            );
            descLabel.Alignment = TextAnchor.UpperLeft;
        }

        public void SetAddress(IScreenAddress address)
        {
            // Any other address type is rejected with ArgumentOutOfRangeException, whose message
            // names both the expected and the received type.
            if (!(address is GlobalChallengeDescriptionScreenAddress descriptionScreenAddress))
            {
                throw new ArgumentOutOfRangeException(
                    nameof(address),
                    "For " + GetType().Name
                                         + " expected " + nameof(GlobalChallengeDescriptionScreenAddress)
                                         + " but got " + address.GetType().Name
                );
            }

            // Address is assigned before OnAddressChanged and LoadData run, so the controller can
            // read the new value from this screen.
            analyticsData = viewAnalyticDataFactory.ScreenAnalyticsData(descriptionScreenAddress);
            Address = descriptionScreenAddress;
            Controller.OnAddressChanged();
            Controller.LoadData();
            NeedsLayoutChildren = true;
        }

        public override IAddressableViewAnalyticsData AnalyticPath => analyticsData;

        public void Set(string description, string logoUrl, List<StepEntry> steps)
        {
            descLabel.Text = description;
            mainImage.Url = logoUrl;
            stageBackgroundMaskedImage.Url = logoUrl;
            // Old step views are destroyed first, so repeated calls replace the list instead of
            // adding to it; an empty steps list leaves no entries at all.
            ClearOldEntries();
            for (var i = 0; i < steps.Count; i++)
            {
                var instance = UIRect.Create<GlobalChallengeEntryView>(contentScrollView.Content.transform);
                instance.Set(
                    title: steps[i].Title,
                    desc: steps[i].Description,
                    imageUrl: steps[i].ImagePath,
                    type: EntryType.Description
                );
                entries.Add(instance);
            }
            
            // Both flags are raised because the new entries need positions and navigation nodes.
            NeedsUpdateNavigation = true;
            NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            closeButton.Right = Width - 10;
            closeButton.Top = 40;

            contentScrollView.Position = Vector2.zero;
            contentScrollView.Size = new Vector2(Width, Height);

            sydenorLogo.Size = new Vector2(160, 23);
            sydenorLogo.CenterX = Width / 2;
            sydenorLogo.Top = 68;

            // The logo is fixed at 160 by 23 and sits 68 from the top. The main image is scaled to
            // 440 wide with its aspect kept and placed Margin (12) below the logo.
            mainImage.SetWidthPreserveAspect(440);
            mainImage.CenterX = Width / 2f;
            mainImage.Top = sydenorLogo.Bottom + Margin;
            
            stageBackgroundMaskedImage.Size = new Vector2(600, 600);
            // The 600 by 600 blurred copy is centred on the main image, so it frames that image
            // from behind.
            stageBackgroundMaskedImage.Center = mainImage.Center;

            // Description and heading are trimmed to CommonWidth, so long text wraps within 80% of
            // the screen width.
            descLabel.TrimSize(CommonWidth);
            descLabel.CenterX = Width / 2;
            descLabel.Top = mainImage.Bottom + 84;
            
            titleLabel.TrimSize(CommonWidth);
            titleLabel.Top = descLabel.Bottom + 128;
            titleLabel.CenterX = Width / 2;

            for (var i = 0; i < entries.Count; ++i)
            {
                entries[i].Left = titleLabel.Left;
                entries[i].Width = CommonWidth;
                entries[i].SetPrefferedHeight();
                // Entries are spaced 40 apart below the heading. With a heading bottom of 500 and
                // entries 200 high, entry 0 starts at 540 and entry 1 at 780.
                entries[i].Top = titleLabel.Bottom + 40 + (entries[i].Size.y + 40) * i;
            }

            // The scroll content ends 120 below the last entry, or 120 below the heading when
            // there are no steps.
            contentScrollView.Content.Height = entries.Count > 0 ? entries[entries.Count - 1].Bottom + 120 : titleLabel.Bottom + 120;
        }

        private void ClearOldEntries()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                // Destroying each GameObject removes its view from the scroll content; the list is
                // cleared afterwards, so no destroyed view is laid out again.
                Object.Destroy(entries[i].gameObject);
            }

            entries.Clear();
        }

        protected override void InnerNavigation(UINavigation navigation)
        {
            var start = navigation.Add(
                closeButton.ButtonComponent
            );
            // The close button is always added and is the default focus, even when there are no
            // entries.
            navigation.Default = start;

            if (entries.IsNullOrEmpty())
            {
                return;
            }
            
            var nodes = new List<Node>();

            entries.ForEach(e =>
            {
                var node = navigation.Add(
                    e.GetComponent<Selectable>()
                );
                nodes.Add(node);
            });
            
            // Builds a vertical chain. The close button moves down to the first entry, each entry
            // moves up to the one before it (the first entry back to the close button), and the
            // last entry has no down target.
            start.Down(nodes.First());

            for (var i = 0; i < nodes.Count; i++)
            {
                nodes[i].Up(i == 0 ? start : nodes[i - 1]);   
                nodes[i].Down(i + 1 < nodes.Count ? nodes[i + 1] : null);   
            }
        }

        void IAddressableScreen.RequestContainerUpdate()
        {
            // A container update request reloads data through the controller and leaves the
            // address unchanged.
            Controller.LoadData();
        }
    }
}
