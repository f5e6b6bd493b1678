/*
 * Renders one avatar part tile. The constructor resolves every child element once and tags the
 * aero and weight icons with their style classes. Set stores the part and fills title, ownership
 * styling, price, images, physical-property dots and colour dots, then toggles noExtras from what
 * ended up visible. SetSelected and RefreshIsFavourite update single parts of the tile afterwards,
 * RefreshIsFavourite reading IsFavourite from the stored Part again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Tiles
{
    public class PartTile : TileClickScript
    {
        /// <summary>
        /// Categories matched exactly against part.Category get a lighter background blur.
        /// </summary>
        private static readonly string[] SmallerBlurCategories = new[]{"frame", "glasses"};
        private const float SmallerBlurAmount = 0.075f;

        public AvatarPartItem Part { get; private set; }
        
        private readonly VisualElement favouriteIcon;
        private readonly VisualElement tags;
        private readonly RemoteImage blurredIcon;
        private readonly RemoteImage icon;
        private readonly VisualElement partInfo;
        private readonly Label partTitle;
        private readonly VisualElement buy;
        private readonly Label buyButtonLabel;
        
        private readonly VisualElement physicalProperties;
        private readonly VisualElement aero;
        private readonly VisualElement weight;
        
        private readonly VisualElement availableColors;
        private readonly VisualElement borderPlaceholder;

        public PartTile(VisualElement root) : base(root)
        {
            this.favouriteIcon = this.tile.AssertQ("FavouriteIcon");
            this.tags = this.tile.AssertQ("Tags");
            // Fills the tags template with the "selected" label once; Set only shows or hides the
            // whole tags container based on equipped.
            var selectedTag = new Tag(this.tags.AssertQ("TagTemplate"), I18n.Get("SelectedTag"), Colors.Design3.Background.Inset, iconPath: "Images/Vector/icon-yes");
            
            var iconHolder = root.AssertQ("TileIconTemplate");
            this.blurredIcon = iconHolder.AssertQ<RemoteImage>("BlurredIcon");
            this.icon = iconHolder.AssertQ<RemoteImage>("Icon");
            
            this.partInfo = root.AssertQ("PartInfo");
            this.partTitle = this.partInfo.AssertQ<Label>("Title");
            this.buy = this.partInfo.AssertQ("BuyPart");
            this.buyButtonLabel = this.buy.AssertQ<Label>("Label");

            this.physicalProperties = this.partInfo.AssertQ("PhysicalProperties");
            this.aero = this.physicalProperties.AssertQ("Aero");
            // Classes are added once here; Set later changes only the icons' opacity.
            this.aero.AssertQ("Icon").EnableInClassList("aero", true);
            this.weight = this.physicalProperties.AssertQ("Weight");
            this.weight.AssertQ("Icon").EnableInClassList("weight", true);

            this.availableColors = this.partInfo.AssertQ("AvailableColors");
            
            this.borderPlaceholder = this.tile.AssertQ("BorderPlaceholder");
        }

        public void Set(System.Action onClick, AvatarPartItem part, bool equipped)
        {
            this.Set(onClick);
            this.Part = part;

            this.tags.SetDisplay(equipped);
            this.favouriteIcon.SetDisplay(part.IsFavourite);

            this.partTitle.text = part.Title.ToUpper();

            // Owned parts use the default title style and unowned ones the subtle style.
            this.partTitle.EnableInClassList("default", part.Owned);
            this.partTitle.EnableInClassList("subtle", !part.Owned);
            // The buy button shows only for a priced part the user does not own; the label below
            // is filled for any priced part.
            this.buy.SetDisplay(part.Price.HasValue && !part.Owned);
            
            if (part.Price.HasValue)
            {
                this.buyButtonLabel.text = part.Price.ToString();
            }
            
            // Other categories keep whatever RelativeBlurAmount the image already has.
            if (SmallerBlurCategories.Contains(part.Category))
            {
                this.blurredIcon.RelativeBlurAmount = SmallerBlurAmount;
            }
            // Unowned parts get no blurred backdrop and a 0.4-opacity icon.
            this.blurredIcon.Url = part.Owned ? part.PromoImageUrl : null;
            this.icon.Url = part.PromoImageUrl;
            this.icon.style.opacity = part.Owned ? 1f : 0.4f;
            
            this.SetPhysicalProperties(part);
            // Passing HasPhysicalProperties as forceHide means a part shows either its property
            // dots or its colour dots, never both.
            this.SetAvailableColors(part.AvailableColors?.Colors, part.HasPhysicalProperties);

            // Reads the display state set just above, so noExtras applies only when neither
            // section is shown.
            this.partInfo.EnableInClassList("noExtras", !this.physicalProperties.GetDisplay() && !this.availableColors.GetDisplay());
        }
        
        public void SetSelected(bool selected)
        {
            this.borderPlaceholder.EnableInClassList("selectedPart", selected);
        }
        
        public void RefreshIsFavourite()
        {
            this.favouriteIcon.SetDisplay(this.Part.IsFavourite);
        }
        
        private void SetPhysicalProperties(AvatarPartItem part)
        {
            // Turns a rank into a number of filled dots, capped at the number of dots found.
            // Example: rank 47 gives 4.7, which rounds to 5 filled dots; rank 45 gives 4.5, which
            // Math.Round's default to-even rounding turns into 4.
            static void Set(List<VisualElement> dots, int rank)
            {
                rank = (int)Math.Round(rank / 10d);
                for (var i = 0; i < dots.Count; i++)
                {
                    if (i >= rank)
                    {
                        break;
                    }
                    
                    dots[i].EnableInClassList("filled", true);
                }
            }

            this.physicalProperties.SetDisplay(part.HasPhysicalProperties);

            if (!part.HasPhysicalProperties)
            {
                return;
            }
            
            // Queried here rather than stored, since the constructor keeps only the containers.
            var aeroIcon = this.aero.AssertQ("Icon");
            var weightIcon = this.weight.AssertQ("Icon");
            
            aeroIcon.style.opacity = part.Owned ? 1f : 0.4f;
            weightIcon.style.opacity = part.Owned ? 1f : 0.4f;
            
            Set(this.aero.Query<VisualElement>(className: "physicalPropertyDot").ToList(), part.AeroRank);
            Set(this.weight.Query<VisualElement>(className: "physicalPropertyDot").ToList(), part.WeightRank);
        }

        private void SetAvailableColors(List<string> colors, bool forceHide)
        {
            VisualElement CreateColorDot(string color)
            {
                var dot = new VisualElement();
                dot.AddToClassList("colorDot");
                dot.style.backgroundColor = color.ToUnityColor();
                return dot;
            }

            // Old dots are removed first, so each call rebuilds the list from scratch.
            this.availableColors.Clear();

            // A single colour counts as no choice: at least two entries are needed for the section
            // to show.
            var hasColors = !colors.IsNullOrEmpty() && colors.Count > 1;
            this.availableColors.SetDisplay(hasColors && !forceHide);

            if (!hasColors)
            {
                return;
            }
            
            foreach (var color in colors)
            {
                this.availableColors.Add(CreateColorDot(color));
            }
        }
    }
}
