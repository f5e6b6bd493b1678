/*
 * Shows a route collection as a tile. Set fills the title, item count, icon, background thumbnail
 * and empty-state view from a RouteCollectionTileContainer, then asks for a relayout, and the
 * layout methods place those pieces inside the tile. Initialize moves the background image under a
 * masking view and adds a shared gradient overlay just above it, so both stop IconSpacing short of
 * the tile bottom. A click uses the base behaviour when the collection has items; when it is
 * empty, the click runs the container's remote tile action, but only if the empty view shows a
 * link. ContentReady stays false while Set runs, and also when the container has no view model.
 */
using SoldeTia.Bff.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route.RouteCollection;
using Sydenor.Backend.Route.RouteCollection.Content.Container;
using Sydenor.Backend.Route.RouteCollection.Model;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Tiles;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Drawing;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Route.Tiles;

public class RouteCollectionTileView : BaseCollectionTileView, ISettableTile<RouteCollectionTileContainer>
{
    #region Consts

    /// <summary>
    /// Taken off the tile height for both the background mask and the overlay gradient, which
    /// leaves a 12-unit strip at the bottom uncovered.
    /// </summary>
    private const float IconSpacing = 12f;

    #endregion

    private UIView backgroundMasker;
    private UIRawImageView imageOverlayGradient;
    /// <summary>
    /// Static, so every tile shares one texture, built on the first Initialize by InitTextures.
    /// </summary>
    private static Texture2D imageOverlayGradientTexture;

    private bool contentReady = false;

    #region Properties

    /// <summary>
    /// The right margin kept free for the title and count is 16 with no icon and 56 with one (16 +
    /// 40); on a 300-wide tile with an icon, the labels get 300 - 16 - 56 = 228.
    /// </summary>
    protected float TitleRightInset => 16f + (this.collectionIcon.Active ? 40f : 0f);

    /// <summary>
    /// Needs both the base readiness and this tile's flag, which Set clears on entry and sets again
    /// only after everything is filled in.
    /// </summary>
    public override bool ContentReady => base.ContentReady && this.contentReady;
    
    public new RouteCollectionTileContainer Data
    {
        get => base.Data as RouteCollectionTileContainer;
        set => base.Data = value;
    }

    #endregion

    protected override void Initialize()
    {
        base.Initialize();

        // Must run before the overlay is created below, since the overlay takes its texture from
        // the static field this fills.
        this.InitTextures();

        this.backgroundMasker = UIRect.Create<UIView>(this.transform, "backgroundMasker");
        // The masker takes the background image's sibling slot, so the draw order stays the same
        // once the image moves under it.
        this.backgroundMasker.SetSiblingIndex(this.backgroundImage.GetSiblingIndex());
        this.backgroundImage.Parent = this.backgroundMasker.transform;
        this.backgroundMasker.MaskChildren = true;
        // The base gradient is hidden; the overlay gradient added below takes its place.
        this.backgroundGradient.Active = false;

        this.imageOverlayGradient = UIRect.Create<UIRawImageView>(this.transform, "imageOverlayGradient");
        this.imageOverlayGradient.Texture = imageOverlayGradientTexture;
        // Placed right after the masker, so the gradient draws over the masked background.
        this.imageOverlayGradient.SetSiblingIndex(this.backgroundMasker.GetSiblingIndex() + 1);
    }

    public void Set(RouteCollectionTileContainer dataContainer, UnitSystem unitSystem)
    {
        // Cleared first, so an early return on a null view model leaves the tile reporting not
        // ready.
        this.contentReady = false;

        this.Data = dataContainer;

        var viewModel = dataContainer.Data;
        if (viewModel == null)
        {
            return;
        }

        // The sort field and order come from the container's address and are put on top of the
        // default route sort options for the detail page.
        var (sortField, sortOrder) = dataContainer.Address.GetSortSettings(SortOrder.Descending);
        var activitySortSettings = new SortSettings(
            SortSettingsOptions.DefaultRouteSortSettings,
            sortField,
            sortOrder);

        this.SetDetailPageAddress(new CollectionDetailScreenAddress(viewModel.Slug, "Route", activitySortSettings));
        this.SetBackgroundImage(viewModel.Thumbnail);

        // A remote icon URL wins. Otherwise a bundled sprite is chosen by collection type, and the
        // icon is hidden when that type has none, which also shrinks TitleRightInset to 16.
        if (!string.IsNullOrEmpty(viewModel.IconUrl))
        {
            this.collectionIcon.SetIcon(viewModel.IconUrl);
            this.collectionIcon.Active = true;
        }
        else
        {
            var collectionIcon = GetCollectionIcon(viewModel.CollectionType);
            this.collectionIcon.SetIcon(collectionIcon);
            this.collectionIcon.Active = collectionIcon != null;
        }

        this.collectionLabel.Text = viewModel.Name;
        this.countLabel.Text = I18n.Get("CollectionTileViewCountLabel", viewModel.ItemsCount);

        // The empty-state view uses the same icon order: the remote URL first, then the sprite for
        // the type.
        if (!string.IsNullOrEmpty(viewModel.IconUrl))
        {
            emptyView.Set(viewModel.Name, viewModel.Description, viewModel.IconUrl);    
        }
        else
        {
            emptyView.Set(viewModel.Name, viewModel.Description, GetCollectionIcon(viewModel.CollectionType));
        }
        
        // The empty view shows only at zero items, and that also switches OnClicked away from the
        // base click behaviour.
        this.emptyView.Active = viewModel.ItemsCount == 0;
        this.emptyView.SetLink(viewModel.OnTileClickAction?.ActionUrl);

        // Label texts and the icon's visibility may have changed, so the children need placing
        // again.
        this.NeedsLayoutChildren = true;

        this.contentReady = true;
    }

    /// <summary>
    /// Maps a collection type to a sprite path under Resources; any type not listed gives null
    /// without loading anything.
    /// </summary>
    public static Sprite GetCollectionIcon(RouteCollectionType collectionType)
    {
        var path = collectionType switch
        {
            RouteCollectionType.Favorites => "Images/Design3/icon-heart",
            RouteCollectionType.Gpx => "Images/Design3/icon-add-circle",
            RouteCollectionType.Downloads => "Images/Design3/icon-download",
            RouteCollectionType.History => "Images/Design3/icon-ride-default",
            RouteCollectionType.CompAppChallenge => "Images/Design3/icon-challenge",
            _ => null,
        };
        
        return path != null ? Resources.Load<Sprite>(path) : null;
    }

    public override void OnClicked()
    {
        // An empty tile whose empty view has no active link ignores the click.
        if (!this.emptyView.Active)
        {
            base.OnClicked();
        }
        else if (this.emptyView.LinkActive)
        {
            var remoteAction = this.Data.Data.OnTileClickAction;
            if (remoteAction == null)
            {
                return;
            }

            // Started without being awaited, so OnClicked returns before the action finishes.
            remoteAction.Process().AsyncCall();
        }
    }

    #region Layout

    /// <summary>
    /// The order matters: LayoutCount reads collectionLabel.Bottom, so the title has to be trimmed
    /// and placed first.
    /// </summary>
    protected override void LayoutChildren()
    {
        base.LayoutChildren();

        this.LayoutGradient();
        this.LayoutTitle();
        this.LayoutCount();
        this.LayoutIcon();
    }

    protected override void LayoutBackground()
    {
        base.LayoutBackground();
        this.backgroundMasker.Width = this.Width;
        this.backgroundMasker.Height = this.Height - IconSpacing;
        this.backgroundMasker.Left = 0;
        this.backgroundMasker.Top = 0;
    }

    private void LayoutGradient()
    {
        this.imageOverlayGradient.Width = this.Width;
        this.imageOverlayGradient.Height = this.Height - IconSpacing;
        this.imageOverlayGradient.Left = 0;
        this.imageOverlayGradient.Top = 0;
    }

    private void LayoutTitle()
    {
        this.collectionLabel.HorizontalAlignment = HorizontalAlignmentOptions.Left;
        // The width left after the 16 left inset and the right inset; with no icon on a 300-wide
        // tile that is 300 - 16 - 16 = 268.
        this.collectionLabel.TrimSize(this.Width - 16f - this.TitleRightInset);
        this.collectionLabel.Left = 16f;
        this.collectionLabel.Top = 24f;
    }
    
    private void LayoutCount()
    {
        this.countLabel.TrimSize(this.Width - 16f - this.TitleRightInset);
        this.countLabel.Left = 16f;
        // Sits 8 below the title's bottom edge, so its position follows the title's trimmed
        // height.
        this.countLabel.Top = this.collectionLabel.Bottom + 8f;
    }

    private void LayoutIcon()
    {
        this.collectionIcon.Top = 24f;
        // Aligned 16 from the right edge and at the title's top of 24.
        this.collectionIcon.Right = this.Width - 16f;
    }
    #endregion

    private void InitTextures()
    {
        // Built only while the static field is null: a gradient between the two overlay colours, 1
        // pixel wide and as tall as a small tile.
        imageOverlayGradientTexture ??= Graphics2DUtils.CreateVerticalLinearGradientTexture(1, (int)Measures.Tiles.SmallTileSize.y, new[] { Colors.Design3.CollectionOverlay1, Colors.Design3.CollectionOverlay2 });
    }
}
