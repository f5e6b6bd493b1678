/*
 * Shows the global challenge's promo reward: title, description, image, a stage progress view, and
 * join and more-info buttons. The join button's async action is bound in Initialize to the control
 * component added in Awake. Populate reads the container, records whether the user has joined, and
 * requests a relayout. LayoutChildren stacks the text, progress and buttons in the left half of
 * the horizontal space, places the image on the right, and derives the view height. Navigation
 * links the visible buttons for directional focus.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.GlobalChallenge.Content.ControlComponents;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.GlobalChallenge.Content
{
    public class GlobalChallengeSpecialRewardView : SingleDataContainerView<GlobalChallengeSpecialRewardContainer>
    {
        private const string MoreInfoAnalyticName = "more-info-special";
        private const string JoinAnalyticName = "join-from-special";
        private UILabel specialTitleLabel;
        private UILabel specialDescriptionLabel;
        private GlobalChallengeSpecialRewardProgressView progressView;
        private Common.UICachedImageView promoImage;
        private SimpleButton moreInfoBtn;
        private SimpleButton joinChallengeBtn;
        /// <summary>
        /// Cached in Populate, because LayoutChildren uses it to decide where the buttons go.
        /// </summary>
        private bool hasJoined;

        private GlobalChallengeButtonsControlComponent controlComponent;
        
        protected override void Awake()
        {
            base.Awake();
            
            this.controlComponent = AddComponent<GlobalChallengeButtonsControlComponent>(); 
        }
        
        protected override void Initialize()
        {
            base.Initialize();
            promoImage = UIRect.Create<Common.UICachedImageView>(transform,nameof(promoImage));
            promoImage.Size= new Vector2(840,480);
            promoImage.Color = Common.Consts.Colors.Clear;
            promoImage.Loaded += () => { promoImage.Color = Common.Consts.Colors.White; };
            promoImage.PreserveAspect = true;
            
            specialTitleLabel = LabelFactory.Design3.Create(transform,nameof(specialTitleLabel),LabelStyles.Display60,Common.Consts.Colors.Design3.Text.Default);
            specialTitleLabel.Size = new Vector2(800,120);
            specialDescriptionLabel = LabelFactory.Design3.Create(transform,nameof(specialDescriptionLabel),LabelStyles.Text24,Common.Consts.Colors.Design3.Text.Muted);
            specialDescriptionLabel.Size= new Vector2(800,72);
            progressView = UIRect.Create<GlobalChallengeSpecialRewardProgressView>(transform,nameof(progressView));
            moreInfoBtn = ButtonFactory.Design3.Create(
                transform,
                MoreInfoAnalyticName,
                ButtonStyles.Tertiary.XLargeHyperlink,
                I18n.Get("GlobalChallengeDetailMoreInfoButton"),
                Resources.Load<Sprite>("Images/Design3/icon-new-window"),
                true);
            moreInfoBtn.SetPreferredSize();
            joinChallengeBtn = ButtonFactory.Design3.Create(
                transform,
                JoinAnalyticName,
                Common.Styles.ButtonStyles.Accent.XLarge,
                I18n.Get("GlobalChallengeDetailJoinChallengeButton"),
                asyncAction: controlComponent.RegisterToChallengeAsync);
            joinChallengeBtn.SetPreferredSize();
        }

        protected override void Populate()
        {
            base.Populate();

            var vm = ContentContainer.Data;
            // Without data or a promo reward, the previous contents remain and no relayout is
            // requested.
            if (vm == null ||  vm.PromoReward == null)
                return;

            hasJoined = vm.Joined;
            // Joined users see progress and no join button; everyone else sees the join button
            // without progress.
            progressView.Active = hasJoined;
            joinChallengeBtn.Active = !hasJoined;
            specialTitleLabel.Text = vm.PromoReward.Title;
            specialTitleLabel.TrimHeight();
            specialDescriptionLabel.Text = vm.PromoReward.Description;
            specialDescriptionLabel.TrimHeight();
            promoImage.Url = vm.PromoReward.ImageUrl;
            
            NeedsLayoutChildren = true;

            progressView.Set(vm.Stages, vm.UserCompletedStageIndices);
            // The action captures this vm, so each Populate rebinds the button to the latest
            // WebUrl.
            moreInfoBtn.Action = () => controlComponent.OpenMoreInfoUrl(vm.WebUrl);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            specialTitleLabel.Width = HorizontalSpace/2;
            specialTitleLabel.TrimHeight();
            specialDescriptionLabel.Width = HorizontalSpace/2;
            specialDescriptionLabel.TrimHeight();
            progressView.SetPreferredSize();
            // The scale shrinks to fit half the horizontal space but never enlarges. For example,
            // a half space of 600 against the 840-wide promo image gives 600/840 ≈ 0.71.
            progressView.Scale = Mathf.Min(1, (HorizontalSpace/2) / progressView.Width) * Vector3.one;
            promoImage.Scale = Mathf.Min(1, (HorizontalSpace/2) / promoImage.Width) * Vector3.one;
            
            // The height sums the stacked title, description, progress view and join button, plus
            // 140 for spacing and padding.
            Height = specialTitleLabel.Height + specialDescriptionLabel.Height + progressView.Height + joinChallengeBtn.Height + 140;

            specialTitleLabel.Left = LeftMargin;
            specialDescriptionLabel.Left = LeftMargin;
            specialDescriptionLabel.Top = specialTitleLabel.Bottom + 18;
            progressView.Left = LeftMargin;
            progressView.Top = specialDescriptionLabel.Bottom + 32;
            // The buttons sit below the progress view for joined users and below the description
            // otherwise.
            float bottomLeftButton = hasJoined ? progressView.Bottom : specialDescriptionLabel.Bottom;
            joinChallengeBtn.Left = LeftMargin;
            joinChallengeBtn.Top = bottomLeftButton + 32;
            
            moreInfoBtn.Top = bottomLeftButton + 32;
            // A joined user sees only more-info at the left. Otherwise it goes 24 to the right of
            // join, unless both buttons and the gap exceed half the space. For example, a half
            // space of 400 with buttons of 220 and 200 gives 444 > 400, so more-info drops below
            // join.
            if (hasJoined)
                moreInfoBtn.Left = LeftMargin;
            else if ((HorizontalSpace/2) < moreInfoBtn.Width + 24 + joinChallengeBtn.Width)
            {
                moreInfoBtn.Top = joinChallengeBtn.Bottom + 24;
                moreInfoBtn.Left = LeftMargin;
            }
            else moreInfoBtn.Left = joinChallengeBtn.Right + 24;
            
            promoImage.Right = LeftMargin + HorizontalSpace;
            // The image is centred on the full derived height, not on the text block.
            promoImage.CenterY = (Height / 2);
        }

        public override void Navigation(UINavigation navigation, NavBox surroundings)
        {
            base.Navigation(navigation, surroundings);

            // Node order follows GetNodes: join first when it is visible, then more-info.
            var nodes = GetNodes(navigation);

            for (int i = 0; i < nodes.Count; i++)
            {
                if (i == 0)
                {
                    // Only the first node leads out to the surrounding left border; every node
                    // leads up and down to the surrounding top and bottom.
                    nodes[i].Left(surroundings.Left);
                }
                else
                {
                    nodes[i].Left();
                }

                nodes[i].Up(surroundings.Top);
                nodes[i].Down(surroundings.Bottom);
                nodes[i].Right();
            }
        }

        public override bool HasNodes() => true;

        public override NavBox GetBorderNodes(UINavigation navigation)
        {
            var nodes = base.GetBorderNodes(navigation);
            var specialNodes = GetNodes(navigation);
            // The first button node becomes the entry node; more-info is always added, so
            // FirstOrDefault finds a node here.
            return new NavBox(specialNodes.FirstOrDefault(), nodes);
        }

        private List<Node> GetNodes(UINavigation navigation)
        {
            var nodes = new List<Node>();
            // Join is skipped while hidden, so after joining, more-info is the only navigable
            // node.
            if (joinChallengeBtn.Active)
            {
                nodes.Add(navigation.Add(joinChallengeBtn.ButtonComponent));    
            }
            
            nodes.Add(navigation.Add(moreInfoBtn.ButtonComponent));
            return nodes;
        }
    }
}
