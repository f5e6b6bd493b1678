using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.NewContent.Model;
using Sydenor.Backend.Training.Physics;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UserProfile.AvatarSetup;
using System.Collections.Generic;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles;

/// <summary>
/// Tile reporting a selected garage item.
/// </summary>
public class GarageItemTile : Tile
{
    private readonly Label titleLabel;
    private readonly Label subtitleLabel;
    private readonly RemoteImage image;
    private readonly RemoteImage brand;

    private readonly VisualElement price;
    private readonly Label priceValue;

    private readonly VisualElement parameters;
    private readonly VisualElement aero;
    private readonly VisualElement weight;

    #region Constructors -----------------------------------------------------------------------------------------------

    /// <param name="sizeType">The <see cref="TileSizeType.Wide">wide</see> type creates tile in wide orientation and wide image ratio, otherwise vertical tiles.</param>
    /// <param name="data">Specifies set up of this tile, can be set later by the <see cref="Set(GarageItemViewModel)"/> method.</param>
    public GarageItemTile(TileSizeType sizeType, GarageItemViewModel? data = null) :
        this(UitkTileAssets.GetGarageItemTile(sizeType).CloneTree(), data)
    {
    }

    /// <summary>
    /// Wraps an existing tree instead of cloning a template, so the tree must contain every named
    /// element queried below, or construction fails.
    /// </summary>
    public GarageItemTile(VisualElement root, GarageItemViewModel? data = null) : base(root)
    {
        // code needs to be in constructor because methods like ToString use components
        titleLabel = root.AssertQ<Label>("TitleLabel");
        subtitleLabel = root.AssertQ<Label>("SubtitleLabel");
        image = root.AssertQ<RemoteImage>("Image");
        brand = root.AssertQ<RemoteImage>("Brand");
        price = root.AssertQ("Price");
        priceValue = price.AssertQ<Label>("Value");
        parameters = root.AssertQ("Parameters");
        aero = parameters.AssertQ("Aero");
        weight = parameters.AssertQ("Weight");

        if (data != null)
        {
            Set(data);
        }
    }

    #endregion

    /// <summary>
    /// Display set up of this tile.
    /// </summary>
    /// <param name="data">Specifies the new setup of the tile.</param>
    public void Set(GarageItemViewModel data)
    {
        Analytics = data.Analytics;
        var tileData = data;
        var hasPhysicalProperties = tileData.PhysicalProperties != null;

        // A null title shows as empty text instead of null.
        titleLabel.text = tileData.Title?.ToUpperInvariant() ?? string.Empty;

        subtitleLabel.text = tileData.Description;
        // The description is hidden whenever physical properties exist, because the aero and
        // weight ratings take its place.
        subtitleLabel.SetDisplay(!string.IsNullOrEmpty(tileData.Description) && !hasPhysicalProperties);

        image.Url = tileData.PromoImageUrl;

        // The price shows only for unowned items with a positive price, so a null, zero or
        // negative price hides it.
        price.SetDisplay(!tileData.Owned && tileData.Price is > 0);
        // "N0" gives a grouped number with no decimals, so 12345 shows as "12,345" in an English
        // culture.
        priceValue.text = tileData.Price?.ToString("N0");

        parameters.SetDisplay(hasPhysicalProperties);
        if (hasPhysicalProperties)
        {
            var weightRank = BikePhysicalModelProperties.GetWeightRank(data.PhysicalProperties, data.Category);
            var aeroRank = BikePhysicalModelProperties.GetAeroRank(data.PhysicalProperties, data.Category);

            for (var i = 0; i < aero.childCount; ++i)
            {
                // Each child stands for ten rank points, and child i lights when the rank exceeds
                // i*10. A rank of 25 lights children 0, 1 and 2, and a rank of 0 lights none.
                aero[i].EnableInClassList("on", i * 10 < aeroRank);
            }

            for (var i = 0; i < weight.childCount; ++i)
            {
                weight[i].EnableInClassList("on", i * 10 < weightRank);
            }
        }

        // The lambda captures this call's data, so a later Set replaces the target part instead of
        // adding to it.
        ClickAction = () =>
        {
            var screen = (AvatarPreviewScreen)Screens.Push(new AvatarPreviewScreenAddress());
            screen.Controller.LoadWithPreviewPartIds(new List<string> { tileData.Id });
        };

        // deactivate all children clicks to make the whole tile look clickable
        Root.DeactivateChildrenPicking(false);
    }
}
