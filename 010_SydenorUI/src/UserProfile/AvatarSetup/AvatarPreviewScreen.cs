/*
 * Shows the current user's avatar wearing one or more preview parts, with the first preview part's
 * name and description. When that part has physical properties, aero and weight rank rows compare
 * it with the part the user already has in the same category. Awake attaches the controller, and
 * Initialize builds the labels and rank views as children of the avatar view. SetupModel hides the
 * avatar behind a spinner, fills in the texts, loads the base model and then each preview part,
 * and finally reveals the avatar and requests layout. LayoutChildren stacks the texts upward from
 * the bottom edge and adds the rank rows only when both are active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Avatar.Model;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Content.Screens;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.ContentMenu;
using Sydenor.UI.NewContent.Tiles;
using Sydenor.UI.UserProfile.Career;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.UserProfile.AvatarSetup
{
    public class AvatarPreviewScreen : ContentScreen, IScaling<DashboardScaling>
    {
        private AvatarView avatarView;
        private UILabel titleLabel;
        private LoadingView loadingView;
        private UILabel partNameLabel;
        private UILabel partDescriptionLabel;
        private UILabel comparedToLabel;
        private ComparePhysicalPropertyRankView aeroRankView;
        private ComparePhysicalPropertyRankView weightRankView;
        
        public AvatarPreviewScreenController Controller { get; private set; }

        /// <summary>
        /// Returning false opts out of container loading, because the screen's content is the
        /// single avatar view passed to SetContentView.
        /// </summary>
        protected override bool ShouldLoadContainers()
        {
            return false;
        }

        protected override void Awake()
        {
            base.Awake();
            // The controller is added in Awake so it can look up this screen with GetComponent
            // during its own Awake.
            Controller = AddComponent<AvatarPreviewScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            CreateBackgroundImage();
            
            avatarView = Create<AvatarView>(transform);
            avatarView.name = nameof(avatarView);
            avatarView.ShowAvatarCustomizationButton(false);
            avatarView.ShowFullScreenButton(false);
            avatarView.ShowFullScreenBackground(false);
            avatarView.BackgroundColor = Colors.Clear;
            // The avatar view stays hidden until SetupModel has finished loading every part.
            avatarView.Active = false;

            // All texts and rank rows are parented to the avatar view, so they are hidden and
            // shown together with it.
            titleLabel = LabelFactory.Design3.Create(avatarView.transform, nameof(titleLabel), LabelStyles.Display72, Colors.Design3.Text.Default, I18n.Get("PreviewLabel").ToUpper());
            partNameLabel = LabelFactory.Design3.Create(avatarView.transform, nameof(partNameLabel), LabelStyles.Display40, Colors.Design3.Text.Default);
            partDescriptionLabel = LabelFactory.Design3.Create(avatarView.transform, nameof(partDescriptionLabel), LabelStyles.Text20, Colors.Design3.Text.Muted);
            comparedToLabel = LabelFactory.Design3.Create(avatarView.transform, nameof(comparedToLabel), LabelStyles.Text16, Colors.Design3.Text.Subtle);
            
            aeroRankView = Create<ComparePhysicalPropertyRankView>(avatarView.transform, nameof(aeroRankView));
            aeroRankView.IconSize = new Vector2(24, 24);
            aeroRankView.DotSize = new Vector2(16, 16);
            aeroRankView.DotSpacing = 8;
            aeroRankView.InactiveDotColor = Colors.Design3.NonContextual.DeepIndigo.Dark;
            
            weightRankView = Create<ComparePhysicalPropertyRankView>(avatarView.transform, nameof(weightRankView));
            weightRankView.IconSize = new Vector2(24, 24);
            weightRankView.DotSize = new Vector2(16, 16);
            weightRankView.DotSpacing = 8;
            weightRankView.InactiveDotColor = Colors.Design3.NonContextual.DeepIndigo.Dark;
            
            SetContentView(avatarView);
            
            // The spinner is parented to the screen rather than the avatar view, so it stays
            // visible while the avatar view is inactive.
            loadingView = Create<LoadingView>(transform, nameof(loadingView));
            loadingView.Active = false;
        }

        public async void SetupModel(UserAvatarSetup userSetup,
            List<AvatarPartItem> previewItems,
            CancellationToken ct = new())
        {
            avatarView.Active = false;
            loadingView.Active = true;

            // Only the first preview item drives the texts and the comparison. With an empty list,
            // the labels and rank rows keep whatever state they had before.
            var previewPart = previewItems.FirstOrDefault();
            if (previewPart != null)
            {
                partNameLabel.Text = previewPart.Title;
                partDescriptionLabel.Text = previewPart.Description;
                
                if (previewPart.HasPhysicalProperties)
                {
                    // Finds the part the user has in the same category. The null-conditional
                    // yields null when there is none, so the comparison is skipped.
                    var currentPart = userSetup.Parts.FirstOrDefault(p => p.Category == previewPart.Category)?.Id;
                    if (!string.IsNullOrEmpty(currentPart))
                    {
                        var currentPartItem = await Controller.GetPartById(currentPart);
                        // The screen may be torn down during any await, so each await is followed
                        // by this check and an early return that leaves the rest untouched.
                        if (IsDestroyed()) return;

                        if (currentPartItem != null)
                        {
                            aeroRankView.Active = true;
                            weightRankView.Active = true;
                            comparedToLabel.Active = true;
                            // Ranks are divided by 10 and rounded to fit 10 dots, with the current
                            // part as rank and the preview as compareToRank. For example, 67
                            // becomes 7. Math.Round rounds halves to even, so 45 becomes 4 and 55
                            // becomes 6.
                            aeroRankView.Set(Sydenor.UI.NewContent.Tiles.Type.Aero, maxRank: 10, rank: (int)Math.Round(currentPartItem.AeroRank / (double)10),
                                compareToRank: (int)Math.Round(previewPart.AeroRank / (double)10));
                            weightRankView.Set(Sydenor.UI.NewContent.Tiles.Type.Weight, maxRank: 10, rank: (int)Math.Round(currentPartItem.WeightRank / (double)10),
                                compareToRank: (int)Math.Round(previewPart.WeightRank / (double)10));
                            comparedToLabel.Text = I18n.Get("GarageComparedToLabel", currentPartItem.Title);
                        }
                        else
                        {
                            // With nothing to compare against, all three comparison elements are
                            // hidden. LayoutChildren checks both rank views' Active flags before
                            // reserving room for them.
                            comparedToLabel.Active = false;
                            aeroRankView.Active = false;
                            weightRankView.Active = false;
                        }
                    }
                    else
                    {
                        comparedToLabel.Active = false;
                        aeroRankView.Active = false;
                        weightRankView.Active = false;
                    }
                }
                else
                {
                    comparedToLabel.Active = false;
                    aeroRankView.Active = false;
                    weightRankView.Active = false;
                }
            }
            
            // The user's own setup is built first, and then each preview part is applied in list
            // order.
            await avatarView.SetupModel(userSetup, ct);
            if (IsDestroyed()) return;

            foreach (var part in previewItems)
            {
                // Each part uses its first available colour, or white when it has no colours.
                await avatarView.SetupModelPart(part.Category!, part.Gender, part.Id, part.AvailableColors?.Colors?.FirstOrDefault()?.ToUnityColor() ?? Color.white, ct);
                if (IsDestroyed()) return;
            }

            avatarView.Active = true;
            loadingView.Active = false;
            // Layout is requested because the label texts and visibility changed while loading.
            NeedsLayoutChildren = true;
        }
        
        protected override void ContentMenuSetup(ContentMenuView menu)
        {
            menu.AddBackButton();

            UpdateNavigation();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            titleLabel.TrimSize();
            partNameLabel.TrimSize(554);
            partDescriptionLabel.TrimSize(554);
            
            titleLabel.Left = 40;
            titleLabel.Top = 56;
            
            // Elements are placed bottom-up, each above the previous one. For example, with Height
            // 1080 the compared-to label sits on 1040, the weight row is 16 above it, the aero row
            // is 8 above that, and the description is 16 higher still.
            var bottom = Height - 40;

            if (weightRankView.Active && aeroRankView.Active)
            {
                comparedToLabel.TrimSize();
                comparedToLabel.Left = titleLabel.Left;
                comparedToLabel.Bottom = bottom;

                bottom = comparedToLabel.Top - 16;
                
                // Both rows get the same icon spacing, taken from the wider property label, so
                // their dots line up in one column.
                var maxRankLabelWidth = Mathf.Max(weightRankView.LabelWidth, aeroRankView.LabelWidth);
                weightRankView.IconSpacing = maxRankLabelWidth + 32;
                aeroRankView.IconSpacing = maxRankLabelWidth + 32;
                
                weightRankView.TrimSize();
                aeroRankView.TrimSize();
                
                weightRankView.Bottom = bottom;
                weightRankView.Left = titleLabel.Left;
                
                aeroRankView.Bottom = weightRankView.Top - 8;
                aeroRankView.Left = titleLabel.Left;

                bottom = aeroRankView.Top - 16;
            }
            
            partDescriptionLabel.Bottom = bottom;
            partDescriptionLabel.Left = titleLabel.Left;
            
            partNameLabel.Left = titleLabel.Left;
            partNameLabel.Bottom = partDescriptionLabel.Top - 16;

            // The spinner is centred horizontally on the content view and vertically on the
            // screen.
            loadingView.Size = new Vector2(40, 40);
            loadingView.CenterX = ContentView.CenterX;
            loadingView.CenterY = Height / 2;
        }
    }

    /// <summary>
    /// The address carries no parameters, so what gets previewed is not encoded in it.
    /// </summary>
    public class AvatarPreviewScreenAddress : BaseScreenAddress
    {
        public AvatarPreviewScreenAddress() : base(ScreenType.AvatarPreview, AddressParameters.Empty)
        {
        }
    }
}
