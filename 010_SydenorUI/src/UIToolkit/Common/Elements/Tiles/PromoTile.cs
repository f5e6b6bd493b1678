/*
 * Fills a promo tile with an upper-cased title, a description, an optional background image and
 * one or two action buttons. The constructor requires the two labels through AssertQ and looks up
 * the image, gradient and buttons with Q, so templates can leave those out. Set writes the text
 * and image, then hands the click wiring to SetActions. SetActions picks a layout by whether the
 * template has an action button and whether the model has a secondary action.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.Sys;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class PromoTile : Tile
    {
        private readonly RemoteImage backgroundImage;
        private readonly VisualElement defaultBackgroundGradient;
        private readonly Label title;
        private readonly Label description;
        private readonly Button actionButton;
        private readonly Button secondaryActionButton;

        public PromoTile(TileSizeType sizeType, PromoTileViewModel data = null) : this(UitkTileAssets.GetPromoTile(sizeType).CloneTree(), data)
        {
        }
        
        public PromoTile(VisualElement root, PromoTileViewModel data = null) : base(root)
        {
            backgroundImage = root.Q<RemoteImage>("BackgroundImage");
            title = root.AssertQ<Label>("TitleLabel");
            description = root.AssertQ<Label>("DescriptionLabel");
            defaultBackgroundGradient = root.Q<VisualElement>("Gradient");
            actionButton = root.Q<Button>("ActionButton");
            secondaryActionButton = root.Q<Button>("SecondaryActionButton");
            
            if(data != null) {
                Set(data);
            }
        }

        public void Set(PromoTileViewModel data)
        {
            Analytics = data.Analytics;

            title.text = data.Title.ToUpper();
            description.text = data.Description;

            if (backgroundImage != null)
            {
                backgroundImage.Url = data.BackgroundImageUrl;
            }
            // The gradient stands in for the image and shows only when the background URL is null
            // or empty.
            if (defaultBackgroundGradient != null)
            {
                defaultBackgroundGradient.SetDisplay(string.IsNullOrEmpty(data.BackgroundImageUrl));
            }

            SetActions(data);
        }

        private void SetActions(PromoTileViewModel data)
        {
            // The tile-level click always runs the primary action, and the null-conditionals make
            // it a no-op when that action is absent.
            ClickAction = () => data.RemoteAction?.Process()?.AsyncCall();

            // With no action button in the template, the whole tile is the click target.
            if (actionButton == null)
            {
                Root.DeactivateChildrenPicking();
                return;
            }

            // With one action the button only displays the title: its parent is hidden when the
            // title is empty, and the tile click does the work. With two actions each button gets
            // its own handler, and child picking is left on so both can be pressed.
            if (data.SecondaryRemoteAction == null)
            {
                secondaryActionButton.SetDisplay(false);
                SetActionButton(actionButton, data.RemoteAction);
                Root.DeactivateChildrenPicking();
            }
            else
            {
                SetActionButton(actionButton, data.RemoteAction, true);
                SetActionButton(secondaryActionButton, data.SecondaryRemoteAction, true);
            }
        }

        private void SetActionButton(Button button, RemoteAppAction action, bool isDualAction = false)
        {
            // Dereferences action with no null check, so the primary action must
            // exist whenever the layout has a button.
            button.text = action.ActionTitle?.ToUpper() ?? string.Empty;

            if (action.ActionType == RemoteAppActionType.Button)
            {
                button.AddToClassList("weblink");

                // Dual buttons always get the new-window icon. A single button gets the chevron
                // for deep links and the new-window icon otherwise. If the resource fails to load,
                // the icon is left unchanged.
                var iconResource = Resources.Load<VectorImage>(
                    isDualAction ? "Images/Vector/icon-new-window" : action?.IsDeeplink ?? false ? "Images/Vector/icon-chevron-right" : "Images/Vector/icon-new-window");
                if (iconResource != null)
                {
                    button.iconImage = Background.FromVectorImage(iconResource);
                }
            }

            if (isDualAction)
            {
                button.Clicked(() => action?.Process()?.AsyncCall());
            }
            else
            {
                button.parent.SetDisplay(!string.IsNullOrEmpty(action.ActionTitle));
            }
        }
    }
}
