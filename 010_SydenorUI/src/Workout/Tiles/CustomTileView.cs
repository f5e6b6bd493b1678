/*
 * Renders a workout menu tile from a CustomTileContainer. The tile has a shared 264-pixel
 * background, a tinted highlight layer, an uppercase title with an optional icon, a description
 * strip with an optional icon, and an optional corner icon. Set applies colours and text and
 * starts icon downloads, and each icon appears only after its image has loaded. A click runs the
 * data's remote action asynchronously. Pointer enter and exit raise and lower the highlight's
 * opacity.
 */
#nullable enable
using System;
using Sydenor.Backend.Content.Container;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Workout.Tiles
{

public class CustomTileView : BaseTileView, ISettableTile<CustomTileContainer>, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// This is the title's horizontal padding and also the description strip's height. Quarters of
    /// it, 8 pixels, set the strip's inner gaps.
    /// </summary>
    private const float InsetHorizontal = 32;
    /// <summary>
    /// Caps the title's height, so a long title wraps and ends in an ellipsis.
    /// </summary>
    private const float MaxTitleHeight = 80;

    private const string BackgroundImagePath = "Images/Design3/Tiles/workout-menu-tile-bg";
    private const string BackgroundHighlightImagePath = "Images/Design3/Tiles/workout-menu-tile-highlight";
    /// <summary>
    /// The textures are static so all tiles share one loaded copy, and InitTexture loads each one
    /// only while it is still null.
    /// </summary>
    private static Texture2D customBackgroundTexture;
    private static Texture2D customBackgroundHighlightTexture;
    
    // Background
    private UIRawImageView? background;
    private UIRawImageView? backgroundHighlight;
    private UILabel? titleLabel;
    private UICachedRawImageView? titleIcon;
    private UIView? descriptionBackground;
    private UILabel? descriptionLabel;
    private UICachedRawImageView? descriptionIcon;
    private UICachedRawImageView? topIcon;


    protected override bool ShowBackground => false;

    /// <summary>
    /// Reads as null when the base data is not a CustomTileContainer.
    /// </summary>
    public new CustomTileContainer? Data
    {
        get => base.Data is CustomTileContainer container ? container : null;
        set => base.Data = value;
    }
    
    
    protected override void Initialize()
    {
        base.Initialize();

        InitTexture();
        
        background = UIRect.Create<UIRawImageView>(transform, nameof(background));
        background.Size = new Vector2(264, 264);
        background.Texture = customBackgroundTexture;

        backgroundHighlight = UIRect.Create<UIRawImageView>(background.transform, nameof(backgroundHighlight));
        backgroundHighlight.Size = background.Size;
        backgroundHighlight.Texture = customBackgroundHighlightTexture;
        backgroundHighlight.Alpha = 0.8f;
        
        titleIcon = UIRect.Create<UICachedRawImageView>(background.transform, nameof(titleIcon));
        titleIcon.Size = new(48, 48);
        
        titleLabel = LabelFactory.Design3.Create(background.transform, nameof(titleLabel), LabelStyles.Text22Bold, Colors.Design3.Text.Default, "TITLE");
        titleLabel.EnableWordWrapping = true;
        titleLabel.OverflowMode = TextOverflowModes.Ellipsis;
        titleLabel.Alignment = TextAnchor.UpperCenter;

        descriptionBackground = UIRect.Create<UIView>(background.transform, nameof(descriptionBackground));
        descriptionBackground.Height = InsetHorizontal;

        descriptionIcon = UIRect.Create<UICachedRawImageView>(descriptionBackground.transform, nameof(descriptionIcon));
        descriptionIcon.Size = new Vector2(28, 28);
        
        descriptionLabel = LabelFactory.Design3.Create(descriptionBackground.transform, nameof(descriptionLabel), LabelStyles.Text22Bold, Colors.Design3.Text.Muted, "description");
        descriptionLabel.OverflowMode = TextOverflowModes.Ellipsis;
	    
        topIcon = UIRect.Create<UICachedRawImageView>(background.transform, nameof(topIcon));
        topIcon.Size = new Vector2(40, 40);
    }

    private static void InitTexture()
    {
        if (customBackgroundTexture == null)
            customBackgroundTexture = Resources.Load<Texture2D>(BackgroundImagePath);
        if (customBackgroundHighlightTexture == null)
            customBackgroundHighlightTexture = Resources.Load<Texture2D>(BackgroundHighlightImagePath);
    }

    public void Set(CustomTileContainer dataContainer, UnitSystem unitSystem)
    {
        Data = dataContainer;
        
        var data = Data.Data;
        
        backgroundHighlight.Color = data.BackgroundHighlightColor;
        titleLabel.Text = data.TitleText.ToUpper();
        titleLabel.Color = data.TitleColor;

        // Icons are hidden and their callback and URL are cleared before each reload. An icon
        // stays hidden until its new image's Loaded callback shows it, and it stays hidden if the
        // URL is empty.
        titleIcon.Active = false;
        // Clearing Loaded and Url drops a download still pending for earlier data. It also makes
        // assigning the same URL again count as a change, so Loaded fires again for the new data.
        titleIcon.Loaded = null;
        titleIcon.Url = null;
        if (!string.IsNullOrEmpty(data.TitleIconUrl))
        {
            titleIcon.Loaded = ()=>titleIcon.Active=true;
            titleIcon.Url = data.TitleIconUrl;
        }
        
        descriptionLabel.Text = data.DescriptionText;
        descriptionLabel.Color = data.DescriptionColor;
        descriptionLabel.Active = !string.IsNullOrEmpty(data.DescriptionText);
        
        descriptionIcon.Active = false;
        descriptionIcon.Loaded = null;
        descriptionIcon.Url = null;
        if (!string.IsNullOrEmpty(data.DescriptionIconUrl))
        {
            descriptionIcon.Loaded = () =>
            {
                descriptionIcon.Active = true;
                // The strip is reactivated on load because the assignment after this block hides
                // it when the description text is empty and the icon has not loaded yet.
                descriptionBackground.Active = true;
            };
	        
            descriptionIcon.Url = data.DescriptionIconUrl;
        }

        descriptionBackground.BackgroundColor = data.DescriptionBackgroundColor;
        // When this runs, descriptionIcon.Active is false unless Loaded has already fired. For
        // example, empty text with an icon URL leaves the strip hidden until the icon arrives.
        descriptionBackground.Active = descriptionLabel.Active || descriptionIcon.Active;
        
        topIcon.Active = false;
        topIcon.Loaded = null;
        topIcon.Url = null;
        if (!string.IsNullOrEmpty(data.TopIconUrl))
        {
            topIcon.Loaded = () => topIcon.Active = true;
            topIcon.Url = data.TopIconUrl;
        }

        // Each Set replaces the click handler, so a click acts on the latest data, and a missing
        // remote action makes the click do nothing.
        OnButtonClick = () => data.RemoteAction?.Process().AsyncCall();
    } 
    
    protected override void LayoutChildren()
    {
        base.LayoutChildren();

        // The title wraps within the width minus both insets, which for a 264-wide tile is 264 −
        // 64 = 200 pixels. Its height is then clipped to MaxTitleHeight.
        titleLabel.TrimSize(Width - 2 * InsetHorizontal);
        titleLabel.Height = Mathf.Min(titleLabel.Height, MaxTitleHeight);
        titleLabel.Top = 138;
        titleLabel.CenterX = Width * 0.5f;
        
        titleIcon.Top = 74;
        titleIcon.CenterX = Width * 0.5f;
        
        // Width left for the description text: the two insets are removed, and 36 more (the
        // 28-pixel icon plus an 8-pixel gap) when the icon is visible. For a 264-wide tile that
        // gives 200 or 164.
        var iconSpace = Width - 2 * InsetHorizontal - (descriptionIcon.Active ? 36 : 0);
        
        descriptionIcon.CenterY = descriptionBackground.Height * 0.5f;
        descriptionIcon.Left = InsetHorizontal / 4; //ikonka ma transparent, treba ju odsadit

        descriptionLabel.TrimSize();
        descriptionLabel.Width = Mathf.Min(descriptionLabel.Width, iconSpace);
        descriptionLabel.Height = descriptionBackground.Height;
        descriptionLabel.CenterY = descriptionBackground.Height * 0.5f;
        descriptionLabel.Left = descriptionIcon.Active ? descriptionIcon.Right + InsetHorizontal / 4 : InsetHorizontal / 4;
        
        // Strip width is 16 pixels of padding plus the visible label and icon widths, plus an
        // 8-pixel gap when both show. For example, a 100-pixel label with the icon gives 16 + 100
        // + 28 + 8 = 152.
        descriptionBackground.Width =
            InsetHorizontal / 2 +
            (descriptionLabel.Active ? descriptionLabel.Width : 0) +
            (descriptionIcon.Active ? descriptionIcon.Width : 0) +
            (descriptionIcon.Active && descriptionLabel.Active ? InsetHorizontal / 4 : 0);
        descriptionBackground.CenterX = Width * 0.5f;
        descriptionBackground.Bottom = background.Height - 12;
        
        topIcon.Top = 8;
        topIcon.Right = Width - 8;
    }

    protected override void LayoutBackground()
    {
        // Both layers sit at the origin. The highlight is a same-sized child of the background, so
        // it covers the background exactly.
        background.Position = Vector2.zero;
        backgroundHighlight.Position = Vector2.zero;
    }

    #region Highlight managment
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        backgroundHighlight.Alpha = 1;
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        backgroundHighlight.Alpha = 0.8f;
    }
    #endregion

}

}
