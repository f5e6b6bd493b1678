/*
 * Builds a content tile with a title, subtitle, partner logo, corner tags, a caption tag and a row
 * of attribute views, and places them according to tile size. Subclasses fill it through SetTitle,
 * SetSubtitle, SetPartnerLogo, AddTag and AddAttribute, which create child views on demand and
 * request relayout. LayoutChildren then places title, subtitle, tags, attributes and caption tag,
 * in that order. Large, medium and remaining tiles each get their own insets, fonts and heights
 * from the size properties. The tag and attribute lists are owned here and are emptied only
 * through ClearTags and ClearAttributes.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Content.Model;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Tiles.Widgets;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Drawing;
using System;
using System.Collections.Generic;
using UnityEngine;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Common.Styles;
using TextOverflowMode = TMPro.TextOverflowModes;

namespace Sydenor.UI.Common.Tiles
{
    public abstract class AdvancedTileView : BaseTileView
    {
        /// <summary>
        /// Distance of the caption tag from the top and left edges; it is also kept on both sides
        /// when capping the caption tag's width.
        /// </summary>
        private const float CaptionTagInset = 28f;
        /// <summary>
        /// Starting offset from the container's top and right edges for the tag flow.
        /// </summary>
        private const float TagInset = 12f;
        /// <summary>
        /// Gap between neighbouring tags and between tag rows.
        /// </summary>
        private const float TagSpace = 4f;
        private const float PartnerLogoTitleInset = 18f;
        private const float AttributeSpace = 20f;
        /// <summary>
        /// Attribute views in insertion order; LayoutAttributes places them left to right in this
        /// order.
        /// </summary>
        protected readonly List<UIRect> attributes = new List<UIRect>();
        protected readonly List<TileTagView> tags = new List<TileTagView>();
        protected UILabel titleLabel;
        protected UILabel subtitleLabel;
        protected TileCaptionTagView captionTag;
        private UIRect tagContainer;
        protected UICachedRawImageView partnerLogo;
        /// <summary>
        /// Offset of the first attribute: x is its Left, and y is subtracted from Height to get its
        /// Bottom.
        /// </summary>
        protected Vector2 AttributeLeftBottomInset
        {
            get
            {
                if (this.LargeTile)
                {
                    return new Vector2(48, 88);
                }

                if (this.MediumTile)
                {
                    return new Vector2(24, 69);
                }

                return new Vector2(16, 52);
            }
        }

        /// <summary>
        /// Caps the title height after trimming, so a long title ellipsizes instead of growing,
        /// e.g. 144 on a large tile.
        /// </summary>
        protected float TitleMaxHeight => this.LargeTile ? 144 : this.MediumTile ? 80 : 60;
        protected virtual LabelStyle TitleFontStyle => this.LargeTile ? LabelStyles.Display48 : this.MediumTile ? LabelStyles.Display40 : LabelStyles.Display28;
        /// <summary>
        /// Width available to title and subtitle: tile width minus twice the horizontal inset, e.g.
        /// a 600-wide large tile gives 600 - 96 = 504.
        /// </summary>
        protected virtual float TitleTrimSize => Width - (this.LargeTile ? 96 : this.MediumTile ? 48 : 32);

        /// <summary>
        /// Title Left, and the amount subtracted from Height to get its Bottom; a 500-high large
        /// tile puts the title's Bottom at 500 - 196 = 304.
        /// </summary>
        protected Vector2 TitleInset
        {
            get
            {
                if (this.LargeTile)
                {
                    return new Vector2(48, 196);
                }

                if (this.MediumTile)
                {
                    return new Vector2(24, 160);
                }

                return new Vector2(16, 100);
            }
        }

        private float PartnerLogoHeight => this.LargeTile ? 40 : 32;

        protected LabelStyle SubtitleFontStyle => this.LargeTile ? LabelStyles.Text24Bold : LabelStyles.Text20Bold;

        protected float SubtitleTitleMargin => 24;
        
        /// <summary>
        /// When set and returning true, the whole tag container is made inactive on the next
        /// layout; null leaves tags visible.
        /// </summary>
        public Func<bool> SuppressTags { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            // Tags and the caption tag are children of this container, which LayoutTags sizes to
            // the whole tile.
            this.tagContainer = UIRect.Create<UIRect>(this.transform, "tagContainer");
            this.captionTag = UIRect.Create<TileCaptionTagView>(this.tagContainer.transform, "captionTag");
            // Stays hidden until LayoutCaptionTagIfLarge finds caption data on a large tile.
            this.captionTag.Active = false;
        }

        /// <summary>
        /// Creates the title label on first use, then flags it for relayout so the new text is
        /// measured.
        /// </summary>
        protected void SetTitle(string text)
        {
            if (this.titleLabel == null)
            {
                this.CreateTitleLabel();
            }

            this.titleLabel.Text = text;
            this.titleLabel.NeedsLayoutChildren = true;
        }
        
        protected void SetSubtitle(string text)
        {
            if (this.subtitleLabel == null)
            {
                this.CreateSubtitleLabel();
            }

            this.subtitleLabel.Text = text;
            this.subtitleLabel.NeedsLayoutChildren = true;
        }

        private void CreateTitleLabel()
        {
            this.titleLabel = LabelFactory.Design3.Create(this.transform, "titleLabel", this.TitleFontStyle, Colors.Design3.Text.Default);
            this.titleLabel.Alignment = TextAnchor.MiddleLeft;
            this.titleLabel.OverflowMode = TextOverflowMode.Ellipsis;
        }

        private void CreateSubtitleLabel()
        {
            this.subtitleLabel = LabelFactory.Design3.Create(this.transform, "subtitleLabel", this.SubtitleFontStyle, Colors.Design3.Text.Default);
            this.subtitleLabel.Alignment = TextAnchor.MiddleLeft;
            this.subtitleLabel.OverflowMode = TextOverflowMode.Ellipsis;
        }

        /// <summary>
        /// Hides an existing logo when there is no partner or no logo URL; otherwise reuses or
        /// creates the image view and starts loading the URL.
        /// </summary>
        protected void SetPartnerLogo(PartnerViewModel partnerData)
        {
            if (partnerData == null || string.IsNullOrEmpty(partnerData.LogoImageUrl))
            {
                if (this.partnerLogo != null)
                {
                    this.partnerLogo.Active = false;
                }

                return;
            }
            if (this.partnerLogo == null)
            {
                this.partnerLogo = UIRect.Create<UICachedRawImageView>(this.transform, "partnerLogo");
            }

            this.partnerLogo.LoadRawImage = true;
            // The image's proportions are only known once it arrives, so loading triggers a new
            // tile layout.
            this.partnerLogo.Loaded += () => this.NeedsLayoutChildren = true;
            this.partnerLogo.Url = partnerData.LogoImageUrl;
            this.partnerLogo.Active = true;
        }

        /// <summary>
        /// Appends a tag to the container, naming its GameObject from the current tag count and the
        /// text; placement happens later in LayoutTags.
        /// </summary>
        protected TileTagView AddTag(string iconPath, string text, Color backgroundColor, Color? textColor = null, Color? iconColor = null)
        {
            TileTagView tag = this.CreateTag(this.tagContainer.transform, $"tag_{this.tags.Count}_{text}", iconPath, text, backgroundColor, textColor, iconColor);
            this.tags.Add(tag);
            return tag;
        }

        /// <summary>
        /// Destroys every tag's GameObject and empties the list; Unity performs the destruction at
        /// the end of the frame.
        /// </summary>
        protected void ClearTags()
        {
            this.tags.ForEach(x => UnityEngine.Object.Destroy(x.gameObject));
            this.tags.Clear();
        }

        /// <summary>
        /// Builds a 24-high tag, fills it and trims its width to the content so LayoutTags can
        /// measure it.
        /// </summary>
        private TileTagView CreateTag(Transform parent, string goName, string iconPath, string text, Color backgroundColor, Color? textColor = null, Color? iconColor = null)
        {
            var view = UIRect.Create<TileTagView>(parent, goName);
            view.Height = 24;
            view.EarlySet(iconPath, text, backgroundColor, textColor, iconColor);
            view.TrimWidth();
            return view;
        }

        protected void ClearAttributes()
        {
            this.attributes.ForEach(x => Destroy(x.gameObject));
            this.attributes.Clear();
        }

        /// <summary>
        /// Returns null without creating a view when the formatter says the value is not shown, so
        /// callers must allow for null. Font and icon height follow tile size: bold 24 with a 40
        /// icon on large tiles, bold 20 with a 32 icon otherwise.
        /// </summary>
        protected UIRect AddAttribute(ApiBaseFormatter formatter, bool showIcon = true, Formatting.IconPosition iconPosition = Formatting.IconPosition.Top)
        {
            if (!formatter.ShouldShow)
            {
                return null;
            }

            var attributeView = formatter.CreateValueView(this.transform, this.LargeTile ? LabelStyles.Text24Bold : LabelStyles.Text20Bold, Colors.Design3.Text.Default,
                showIcon: showIcon, iconHeight: this.LargeTile ? 40 : 32, iconPosition: iconPosition);
            this.attributes.Add(attributeView);
            return attributeView;
        }

        /// <summary>
        /// Reapplies the size-dependent font on every layout, then trims to TitleTrimSize, caps the
        /// height at TitleMaxHeight and positions the label by TitleInset.
        /// </summary>
        protected virtual void LayoutTitleLabel()
        {
            if (this.titleLabel == null)
            {
                return;
            }

            LabelFactory.Design3.Style(this.titleLabel, this.TitleFontStyle);
            this.titleLabel.TrimSize(this.TitleTrimSize);
            this.titleLabel.Height = Mathf.Min(this.titleLabel.Height, this.TitleMaxHeight);
            this.titleLabel.Left = this.TitleInset.x;
            this.titleLabel.Bottom = this.Height - this.TitleInset.y;
        }

        protected virtual void LayoutSubtitleLabel()
        {
            if (this.subtitleLabel == null)
            {
                return;
            }

            // Empty subtitle text hides the label, but it is still styled and positioned.
            this.subtitleLabel.Active = !string.IsNullOrEmpty(this.subtitleLabel.Text);
            LabelFactory.Design3.Style(this.subtitleLabel, this.SubtitleFontStyle);
            this.subtitleLabel.TrimSize(this.TitleTrimSize);
            this.subtitleLabel.Left = this.TitleInset.x;
            // Bottom is the title's Top minus SubtitleTitleMargin when a title exists; otherwise
            // it takes the spot TitleInset gives the title.
            this.subtitleLabel.Bottom = this.titleLabel != null ? this.titleLabel.Top - this.SubtitleTitleMargin : this.Height - this.TitleInset.y;
        }

        /// <summary>
        /// Places visible attributes in one row starting at AttributeLeftBottomInset. Each one is
        /// sized and laid out first so its Width is final before x advances by Width + 20; on a
        /// medium tile a 100-wide first attribute sits at x 24 and the next at x 144.
        /// </summary>
        private void LayoutAttributes()
        {
            var inset = this.AttributeLeftBottomInset;
            foreach (var attribute in this.attributes)
            {
                if (attribute.Hidden)
                {
                    continue;
                }

                attribute.Height = this.LargeTile ? 80 : this.MediumTile ? 65 : 33;
                attribute.NeedsLayoutChildren = true;
                attribute.LayoutChildrenIfNeeded();
                attribute.Left = inset.x;
                attribute.Bottom = this.Height - inset.y;

                inset += new Vector2(attribute.Width + AttributeSpace, 0f);
            }
        }

        /// <summary>
        /// Flows active tags leftwards from the container's right edge, starting TagInset from the
        /// top and right.
        /// </summary>
        private void LayoutTags()
        {
            this.tagContainer.Size = this.Size;
            this.tagContainer.Position = Vector2.zero;
            this.tagContainer.Active = this.SuppressTags?.Invoke() != true;
            if (!this.tagContainer.Active)
            {
                return;
            }

            float insetX = TagInset;
            float insetY = TagInset;
            
            foreach (var tag in this.tags)
            {
                if (!tag.Active)
                {
                    continue;
                }
                
                tag.TrimWidth();
                // Wraps when the tag would pass the container width minus TagSpace: x restarts at
                // TagInset and y moves down by the tag height plus TagSpace. In a 300-wide
                // container, tags 120 and 150 wide share the first row with right edges at 288 and
                // 164; a third tag 40 wide needs 40 + 290 = 330 > 296, so it starts a new row at y
                // 40.
                if (tag.Width + insetX > this.tagContainer.Width - TagSpace)
                {
                    insetX = TagInset;
                    insetY += tag.Height + TagSpace;
                }

                tag.Top = insetY;
                tag.Right = this.tagContainer.Width - insetX;
                insetX += tag.Width + TagSpace;
            }
        }
        
        /// <summary>
        /// Shows the caption tag only on large tiles whose view model carries caption data. Its
        /// width is capped at the tile width minus 56, which keeps the 28 inset on both sides.
        /// </summary>
        private void LayoutCaptionTagIfLarge()
        {
            var captionTagData = this.Data?.ViewModel?.ContextData?.CaptionTag;
            this.captionTag.Active = !captionTagData.IsNullOrEmpty() && this.LargeTile;
            if (!this.LargeTile || captionTagData.IsNullOrEmpty())
            {
                return;
            }
            
            this.captionTag.Set(captionTagData, Colors.Design3.CollectionOverlay1, Colors.White);
            this.captionTag.TrimSize();
            this.captionTag.Width = Mathf.Min(this.captionTag.Width, this.Width - 2f * CaptionTagInset);
            this.captionTag.Top = CaptionTagInset;
            this.captionTag.Left = CaptionTagInset;
        }

        /// <summary>
        /// Does nothing unless a logo is active. Otherwise it aligns the logo's Left with the title
        /// and puts its Bottom at the title's Top minus PartnerLogoTitleInset, reading titleLabel,
        /// so a title must exist whenever the logo is active.
        /// </summary>
        protected virtual void LayoutPartnerLogo()
        {
            if (this.partnerLogo == null || !this.partnerLogo.Active)
            {
                return;   
            }
            
            this.partnerLogo.SetHeightPreserveAspect(this.PartnerLogoHeight);
            this.partnerLogo.Left = this.titleLabel.Left;
            this.partnerLogo.Bottom = this.titleLabel.Top - PartnerLogoTitleInset;
        }
        
        /// <summary>
        /// The subtitle is laid out after the title because its position reads the title's Top.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            this.LayoutTitleLabel();
            this.LayoutSubtitleLabel();
            this.LayoutTags();
            this.LayoutAttributes();
            this.LayoutCaptionTagIfLarge();
        }
    }
}
