/*
 * Builds the header block of a detail page: a main box holding an optional partner logo and tags,
 * a top text, a title, subtitle attributes, a subtitle and value attributes. Subclasses fill it
 * through the protected setters and Add methods, and each text setter flags the view for relayout.
 * LayoutChildren asks LayoutMainBoxComponents to stack the sections in a fixed order, passing one
 * running top offset by reference through each overridable Layout step. It then sizes the header
 * to at least MinHeight and centres short content. The subtitle's button and an optional author
 * view are the only navigation targets.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.UIToolkit.Search;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage
{
    public abstract class DetailHeaderView<TContainer> : SingleDataContainerView<TContainer> where TContainer : IDataContentContainer<IContentData>
    {
        /// <summary>
        /// Views created for value attributes; ClearAttributes destroys them.
        /// </summary>
        private readonly List<UIRect> attributes = new List<UIRect>();
        /// <summary>
        /// Views created for subtitle attributes, including the author view when one is added.
        /// </summary>
        private readonly List<UIRect> subtitleAttributes = new List<UIRect>();
        private readonly List<TileTagView> tags = new List<TileTagView>();
        private UIRect mainBox;
        protected UILabel topText;
        protected UILabel titleLabel;
        protected SubtitleWidget subtitleWidget;

        protected UICachedRawImageView partnerLogo;
    
        private AuthorAttributeView authorView;
        
        private const float AttributeTopMargin = 48;
        private const float TopContentBottomMargin = 24;
        private const float TitleMaxHeight = 192;
        private const float SubtitleTopMargin = 24;
        private const float SubtitleAttributeTopMargin  = 24;
        private const float TagHeight = 32;
        private const float AttributeSpacing = 48;
        /// <summary>
        /// Used as the logo height, as the gap after the logo, and as a size passed to value
        /// attribute views.
        /// </summary>
        protected const float PartnerLogoHeight = 40;
        
        public override bool IsNecessaryForPage => true;
        
        protected virtual float MainBoxWidth => 840;
        protected virtual float BottomMargin => 48;
        protected virtual float MinHeight => 464f;

        protected Transform MainBox => mainBox.transform;
        protected Vector2 MainBoxBottomRightCorner => new Vector2(mainBox.Right, mainBox.Bottom);
        
        protected override void Initialize()
        {
            base.Initialize();

            // Fit-content mode lets the view size itself from its content, and the fixed MinHeight
            // is the starting height.
            LayoutChildrenMode = UIRect.LayoutChildrenModeType.FitContent;
            MaskChildren = false;
            Height = MinHeight;

            mainBox = UIRect.Create<UIRect>(transform, nameof(mainBox));
            
            titleLabel = LabelFactory.Design3.Create(mainBox.transform, "titleLabel", LabelStyles.Display84, Colors.Design3.Text.Default);
            // Long titles end in an ellipsis, because LayoutTitle caps their height at 192.
            titleLabel.OverflowMode = TextOverflowModes.Ellipsis;
            
            subtitleWidget = UIRect.Create<SubtitleWidget>(mainBox.transform, nameof(subtitleWidget));
            
            topText = LabelFactory.Design3.Create(mainBox.transform, "topText", LabelStyles.Text24ExtraBold, Colors.Design3.Text.Default);
            
            // The logo stays hidden until SetPartnerLogo gets a non-empty URL.
            partnerLogo = UIRect.Create<UICachedRawImageView>(mainBox.transform, "partnerLogo");
            partnerLogo.Active = false;
        }

        protected void SetTitle(string text)
        {
            titleLabel.Text = text;
            NeedsLayoutChildren = true;
        }

        protected void SetSubtitle(string text)
        {
            subtitleWidget.Text = text;
            NeedsLayoutChildren = true;
        }
        
        protected void SetTopText(string text)
        {
            topText.Text = text;
            NeedsLayoutChildren = true;
        }

        protected void SetPartnerLogo(PartnerViewModel partnerData)
        {
            // A null partner or an empty logo URL hides the logo, and LayoutTopContent then leaves
            // no space for it.
            if (partnerData == null || string.IsNullOrEmpty(partnerData.LogoImageUrl))
            {
                partnerLogo.Active = false;
            }
            else
            {
                partnerLogo.LoadRawImage = true;
                partnerLogo.Active = true;
                // The logo's width is only known after the image loads, so a relayout is requested
                // when loading finishes.
                partnerLogo.Loaded += () => NeedsLayoutChildren = true;
                partnerLogo.Url = partnerData.LogoImageUrl;
            }
        }

        protected void AddSubtitleAttribute(ApiBaseFormatter formatter)
        {
            // Formatters that report they should not be shown create no view.
            if (!formatter.ShouldShow)
                return;

            subtitleAttributes.Add(formatter.CreateSubtitleAttributeView(mainBox.transform));
        }

        protected void AddAuthorSubtitleAttribute(CreatedByViewModel createdByInfo, bool clickable = false)
        {
            // Without a creator uid, no author view is created.
            if (createdByInfo == null || string.IsNullOrEmpty(createdByInfo.FirebaseUid))
                return;

            authorView = UIRect.Create<AuthorAttributeView>(mainBox.transform, nameof(authorView));
            
            authorView.SetData(createdByInfo);
            // The click action is only attached when the caller asks for it and the account is not
            // the official one.
            if (!SydenorConstants.IsOfficialSydenorAccount(createdByInfo.FirebaseUid) & clickable)
            {
                authorView.SetClickAction(() =>
                {
                    // An existing search screen and every screen above it are removed before a new
                    // search filtered by the creator's uid is pushed.
                    var searchScreen = ScreenSystem.Screens.GetScreen<SearchScreen>();
                    if (searchScreen != null)
                    {
                        ScreenSystem.Screens.PopAbove(searchScreen);
                        ScreenSystem.Screens.Pop(searchScreen);
                    }
                    ScreenSystem.Screens.Push(new SearchScreenAddress(default(SearchScreenType), null, createdByInfo.FirebaseUid));
                });
            }
                
            // The author view is kept in the subtitle attribute list, so it is laid out and
            // cleared with the other subtitle attributes.
            subtitleAttributes.Add(authorView);
        }

        protected void AddAttribute(ApiBaseFormatter formatter, bool showIcon = true)
        {
            if (!formatter.ShouldShow)
                return;

            attributes.Add(formatter.CreateValueView(
                mainBox.transform, LabelStyles.Text28Bold, Colors.Design3.Text.Default,
                showIcon, PartnerLogoHeight));
        }
        
        protected void ClearAllAttributes()
        {
            ClearAttributes();
            ClearSubtitleAttributes();
        }
        
        protected void ClearAttributes()
        {
            attributes.ForEach(x => Destroy(x.gameObject));
            attributes.Clear();
        }

        protected void ClearSubtitleAttributes()
        {
            subtitleAttributes.ForEach(x => Destroy(x.gameObject));
            subtitleAttributes.Clear();
            // The author view was destroyed with the list above; dropping the reference makes
            // HasNodes and navigation stop offering it.
            authorView = null;
        }

        private TileTagView CreateTag(Transform parent, string goName, string iconPath, string text, Color backgroundColor, Color? textColor = null, Color? iconColor = null)
        {
            var tag = UIRect.Create<TileTagView>(parent, goName);
            tag.Height = TagHeight;
            tag.HorizontalInset = 12f;
            tag.Space = 8;
            tag.IconSize = 20;
            tag.EarlySet(iconPath, text, backgroundColor, textColor, iconColor);
            // The tag is trimmed to fit its icon and text; LayoutTopContent trims it again on each
            // layout.
            tag.TrimWidth();
            
            return tag;
        }

        /// <summary>
        /// Records a tag built elsewhere, so that its position is set by LayoutTopContent.
        /// </summary>
        protected void AddTag(TileTagView tileTagView)
        {
            tags.Add(tileTagView);
        }
        
        protected void AddTag(string iconPath, string text, Color backgroundColor, Color? textColor = null, Color? iconColor = null)
        {
            // The game object name combines the current tag count and the text, so tags with the
            // same text still get distinct names.
            var tag = CreateTag(MainBox, $"tag_{tags.Count}_{text}", iconPath, text, backgroundColor, textColor, iconColor);
            tags.Add(tag);
        }

        protected void AddDoneTag()
        {
            AddTag("Images/Design3/icon-yes-bold", I18n.Get("DoneTag"),
                Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.Text.OnColor, Colors.Design3.Icon.OnColor);
        }
        
        protected void AddJoinedTag()
        {
            AddTag("Images/Design3/icon-yes-bold", I18n.Get("JoinedTag"),
                Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.Text.OnColor, Colors.Design3.Icon.OnColor);
        }
        
        protected void AddOfficialTag()
        {
            AddTag("Images/Design3/icon-official", I18n.Get("OfficialTag"),
                Colors.Design3.Background.Canvas, Colors.Design3.NonContextual.JonquilYellow.Default);
        }
        
        protected void AddPrivateTag()
        {
            AddTag("Images/Design3/icon-lock", I18n.Get("EventDetailHeaderPrivateTitle"),
                Colors.Design3.Background.Canvas);
        }

        protected void ClearTags()
        {
            tags.ForEach(x => Destroy(x.gameObject));
            tags.Clear();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            mainBox.Left = LeftMargin;
            mainBox.Width = MainBoxWidth;

            var contentHeight = LayoutMainBoxComponents();
            
            mainBox.Height = contentHeight;
            // For example, with content of 300, MinHeight 464 and BottomMargin 48, Height becomes
            // 512, and the main box is centred at (512 - 48) / 2 = 232. Content of 600 gives a
            // Height of 648 and no centring.
            Height = Mathf.Max(MinHeight,  contentHeight) + BottomMargin;
            if (mainBox.Height < MinHeight)
                mainBox.CenterY = (Height - BottomMargin) * 0.5f;
        }

        protected virtual float LayoutMainBoxComponents()
        {
            // Each step reads top as its starting offset and advances it past what it placed, so
            // changing this order reorders the header sections.
            var top = 0f;
            LayoutTopContent(ref top);
            LayoutTitle(ref top);
            LayoutSubtitleAttributes(ref top);
            LayoutSubtitle(ref top);
            LayoutAttributes(ref top);

            return top;
        }

        protected virtual void LayoutTopContent(ref float top)
        {
            var logoRight = 0f;
            if (partnerLogo.Active)
            {
                partnerLogo.SetHeightPreserveAspect(PartnerLogoHeight);
                partnerLogo.Left = 0;
                // Tags start one logo height to the right of the logo's right edge.
                logoRight = partnerLogo.Right + PartnerLogoHeight;
                partnerLogo.Top = -4f;
            }
            
            var left = logoRight;
            var activeTags = tags.Where(x => x.Active);
            foreach (var tag in activeTags)
            {
                tag.Height = TagHeight;
                tag.TrimWidth();

                tag.Left = left;
                tag.Top = top;
                // Active tags sit in one row, 8 units apart, and the row is not wrapped.
                left += tag.Width + 8f;
            }
            
            // A logo or any active tag reserves one 56-unit row before the top text.
            if (tags.Any(t => t.Active) || partnerLogo.Active)
            {
                top += 56;
            }

            // The top text is shown only when it is non-empty; its height is capped at 30, and a
            // 24-unit gap follows it.
            topText.Active = !string.IsNullOrEmpty(topText.Text);
            if (topText.Active)
            {
                topText.TrimSize();
                topText.Height = Mathf.Min(topText.Height, 30);
                topText.Left = 0;
                topText.Top = top;
                
                top += topText.Height + TopContentBottomMargin;
            }
        }

        protected virtual void LayoutTitle(ref float top)
        {
            // The title is trimmed to the main box width, and at most 192 units of its height are
            // used.
            titleLabel.TrimSize(MainBoxWidth);
            titleLabel.Height = Mathf.Min(titleLabel.Height, TitleMaxHeight);
            titleLabel.Left = 0;
            
            titleLabel.Top = top;
            top += titleLabel.Height;
        }

        protected virtual void LayoutSubtitle(ref float top)
        {
            // Hidden when the subtitle text is empty; the top margin is then skipped as well.
            if (subtitleWidget == null)
                return;
            
            subtitleWidget.Active = !string.IsNullOrEmpty(subtitleWidget.Text);
            if(!subtitleWidget.Active)
                return;

            top += SubtitleTopMargin;
            subtitleWidget.Width = MainBoxWidth;
            subtitleWidget.Left = 0;
            subtitleWidget.Top = top;
            top += subtitleWidget.Height;
        }
        
        protected virtual void LayoutSubtitleAttributes(ref float top)
        {
            // The guard also keeps the Max call below from running on an empty sequence, which
            // would throw.
            if (!subtitleAttributes.Any(x => x.Active))
                return;

            top += SubtitleAttributeTopMargin;
            var left = 0f;
            foreach (var x in subtitleAttributes)
            {
                if (!x.Active)
                    continue;
                
                x.Left = left;
                x.Top = top;
                // Items go in one row, 48 units apart. For example, widths 120 and 200 are placed
                // at left 0 and left 168.
                left += x.Width + AttributeSpacing;
            }

            // The row advances top by the height of its tallest active item.
            top += subtitleAttributes.Where(x => x.Active).Max(x => x.Height);
        }

        protected virtual void LayoutAttributes(ref float top)
        {
            // This section and its 48-unit top margin are skipped when no value attribute is
            // active.
            if (!attributes.Any(x => x.Active))
                return;

            top += AttributeTopMargin;
            var left = 0f;
            foreach (var x in attributes)
            {
                if (!x.Active)
                    continue;
                
                x.Left = left;
                x.Top = top;
                left += x.Width + AttributeSpacing;
            }

            top += attributes.Where(x => x.Active).Max(x => x.Height);
        }
        
        public override bool HasNodes()
        {
            var hasNextpage = subtitleWidget.ButtonActive;
            var hasAuthor = authorView?.Interactable;
            // A missing author view gives a null hasAuthor, which counts as not navigable.
            return hasNextpage || (hasAuthor != null && hasAuthor == true);
        }

        public override Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var navBox = base.GetBorderNodes(navigation);
            // The subtitle button is passed only while it is active, so the border nodes follow
            // the same rule as HasNodes.
            var subtitleNode = navigation.Add(subtitleWidget.ButtonActive ? subtitleWidget.ButtonComponent : null, null, true, null, Node.ModePresetAuto);
            var authorNode = navigation.Add(authorView?.ButtonComponent, null, true, null, Node.ModePresetAuto);
            // The top entry prefers the author node and the bottom entry prefers the subtitle
            // node; each falls back to the other when one is null.
            var left = authorNode ?? subtitleNode;
            var right = subtitleNode ?? authorNode;

            return new Node.NavBox(top: left, left: navBox.Right, bottom: right, right: navBox.Left,
                box: navBox);
        }

        public override void Navigation(UINavigation navigation, Node.NavBox surroundings)
        {
            var nextPage = navigation.Add(subtitleWidget.ButtonActive ? subtitleWidget.ButtonComponent : null, null, true, null, Node.ModePresetAuto);
            var author = navigation.Add(authorView?.ButtonComponent, null, true, null, Node.ModePresetAuto);

            // With both targets present, the author sits above the subtitle button. Otherwise each
            // links straight to the neighbouring views.
            if (nextPage != null && author != null)
            {
                author.Down(nextPage);
                nextPage.Up(author);
            }
            else
            {
                author?.Down(surroundings.BottomRect);
                nextPage?.Up(surroundings.TopRect);
            }

            // The author always leads up out of the header, and the subtitle button always leads
            // down.
            author?.Up(surroundings.TopRect);
            nextPage?.Down(surroundings.BottomRect);
        }
    }
}
