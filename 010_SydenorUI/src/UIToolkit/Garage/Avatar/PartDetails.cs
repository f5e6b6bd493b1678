/*
 * Shows the garage details panel for one avatar part: its title, description, price, the buy,
 * equip and favourite buttons, and its aero and weight ranks compared with the part already
 * equipped in the same category. Set fills the panel from a part and the user's setup, and stores
 * the part as currentPart, which the buy, equip and favourite handlers then act on. A purchase
 * checks the cached coin balance, then opens either a coins-needed dialog or a confirmation
 * dialog; confirming hands the part to the parent GarageScreen. The balance is read in Set and
 * replaced whenever a CoinsUpdatedMessage is handled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Coins;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Avatar
{
    public class PartDetails : UitkTemplateScript, IHandle<CoinsUpdatedMessage>
    {
        private static readonly VectorImage FavouriteIcon = Resources.Load<VectorImage>("Images/Vector/icon-heart-outline");
        private static readonly VectorImage RemoveFavouriteIcon = Resources.Load<VectorImage>("Images/Vector/icon-heart");

        private readonly IUserAvatarManager userAvatarManager;
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly ICoinsManager coinsManager;

        private readonly Label title;
        private readonly Label description;
        private readonly Label price;
        private readonly Button buyButton;
        private readonly Button equipButton;
        private readonly Button favouriteButton;
        private readonly VisualElement physicalProperties;
        private readonly VisualElement aero;
        private readonly Label aeroLabel;
        private readonly Label aeroValue;
        private readonly VisualElement weight;
        private readonly Label weightLabel;
        private readonly Label weightValue;
        private readonly Label comparedTo;
        /// <summary>
        /// Cached coin balance checked by InitPurchasePart; refreshed in Set and by the
        /// CoinsUpdatedMessage handler.
        /// </summary>
        private int userCoinsBalance;
        private AvatarPartItem currentPart;
        private Color currentColor;
        /// <summary>
        /// Non-null while a dialog opened by this panel is showing; ShowDialog refuses new dialogs
        /// until HideDialog clears it.
        /// </summary>
        private UitkDialog currentDialog;
        /// <summary>
        /// Last resolved label widths, so geometry events that leave a width unchanged do not
        /// re-run the layout.
        /// </summary>
        private float weightLabelWidth;
        private float aeroLabelWidth;

        public System.Action IsFavouriteChanged;
        /// <summary>
        /// Invoked by the equip button with currentPart, which stays null until Set has stored a
        /// part.
        /// </summary>
        public System.Action<AvatarPartItem> EquipPart;

        public PartDetails(VisualElement root)
            : base(root)
        {
            userAvatarManager = IoC.Get<IUserAvatarManager>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            coinsManager = IoC.Get<ICoinsManager>();

            title = root.Q<Label>("Title");
            description = root.Q<Label>("Description");

            buyButton = root.Q<Button>("Buy");
            buyButton.Clicked(InitPurchasePart);

            equipButton = root.Q<Button>("Equip");
            equipButton.Clicked(() => EquipPart?.Invoke(currentPart));

            price = buyButton.Q<Label>("Price");

            favouriteButton = root.Q<Button>("Favourite");
            favouriteButton.clicked += ToggleFavorite;

            physicalProperties = root.Q<VisualElement>("PhysicalProperties");
            aero = physicalProperties.Q<VisualElement>("Aero");
            aero.Q<VisualElement>("Icon").EnableInClassList("aero", true);
            aeroLabel = aero.Q<Label>("Label");
            // A label's width is only known after layout, so it is measured whenever its geometry
            // changes.
            aeroLabel.RegisterCallback<GeometryChangedEvent>(AeroLabelChanged);
            aeroLabel.text = I18n.Get("GarageAeroLabel");
            aeroValue = aero.Q<Label>("Value");
            weight = physicalProperties.Q<VisualElement>("Weight");
            weight.Q<VisualElement>("Icon").EnableInClassList("weight", true);
            weightLabel = weight.Q<Label>("Label");
            weightLabel.RegisterCallback<GeometryChangedEvent>(WeightLabelChanged);
            weightLabel.text = I18n.Get("GarageWeightLabel");
            weightValue = weight.Q<Label>("Value");
            comparedTo = physicalProperties.Q<Label>("ComparedTo");
        }

        private void AeroLabelChanged(GeometryChangedEvent evt)
        {
            var width = aeroLabel.resolvedStyle.width;
            // Setting minWidth in AdjustPhysicalPropertiesLayout can itself change geometry;
            // returning on an unchanged width stops the handler from repeating for the same value.
            if (aeroLabelWidth == width)
            {
                return;
            }

            aeroLabelWidth = width;
            AdjustPhysicalPropertiesLayout();
        }

        private void WeightLabelChanged(GeometryChangedEvent evt)
        {
            var width = weightLabel.resolvedStyle.width;
            if (weightLabelWidth == width)
            {
                return;
            }

            weightLabelWidth = width;
            AdjustPhysicalPropertiesLayout();
        }

        private void InitPurchasePart()
        {
            // This is the same condition that makes Set hide the buy button: owned or unpriced
            // parts cannot be bought.
            if (currentPart.Owned || !currentPart.Price.HasValue)
            {
                return;
            }

            // The check uses the cached balance; with 40 coins and a price of 50, the coins-needed
            // dialog opens instead of the confirmation.
            if (userCoinsBalance < currentPart.Price.Value)
            {
                ShowCoinsNeededDialog();
                return;
            }

            ShowConfirmPurchaseDialog(currentPart);
        }

        private void ConfirmPurchasePart()
        {
            // The dialog closes first, so if the parent is not a GarageScreen nothing is bought
            // but the dialog still goes away.
            HideDialog();
            if (ParentScreen is not GarageScreen screen)
            {
                return;
            }

            screen.PurchasePart(currentPart);
        }

        private void ShowConfirmPurchaseDialog(AvatarPartItem currentPart)
        {
            // Price! relies on InitPurchasePart having already returned for parts without a price;
            // the parameter hides the field of the same name.
            var dialog = new PurchaseConfirmationDialog(currentPart.Title, currentPart.Price!.Value, ConfirmPurchasePart, HideDialog);
            ShowDialog(dialog);
        }

        private void ShowCoinsNeededDialog()
        {
            var dialog = new SimpleUitkDialog(I18n.Other.Get("profileMoreCoinsNeededHeader"),
                I18n.Other.Get("profileMoreCoinsDescription"),
                new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Alternative, I18n.General.Get("closeButton"), HideDialog));

            ShowDialog(dialog);
        }

        private void ShowDialog(UitkDialog dialog)
        {
            // A request made while another dialog is open is dropped, not queued.
            if (currentDialog != null)
            {
                return;
            }

            currentDialog = dialog;
            ParentScreen.ShowDialog(dialog, true);
        }

        private void HideDialog()
        {
            if (currentDialog == null)
            {
                return;
            }

            ParentScreen.HideDialog(currentDialog);
            // Clearing the field lets the next ShowDialog call go through; HideDialog is also
            // given to the dialogs as their cancel and close action.
            currentDialog = null;
        }

        public async Task Set(AvatarPartItem part, UserAvatarSetup setup)
        {
            // Reading the balance on every Set keeps purchase checks current even if no coins
            // message has arrived.
            userCoinsBalance = coinsManager.GetBalance();

            // Detachment is checked before and after the await because the panel can be detached
            // while the lookup is pending.
            if (IsDetached)
            {
                return;
            }

            // Looks up the part currently equipped in the same category; with none equipped the
            // part is compared against an empty slot.
            var partId = setup.Parts.FirstOrDefault(p => p.Category == part.Category)?.Id;
            AvatarPartItem currentPart = null;
            if (!string.IsNullOrEmpty(partId))
            {
                currentPart = await userAvatarManager.GetAvatarPartItemById(partId);
                if (IsDetached)
                {
                    return;
                }

                // If the equipped part's id cannot be resolved, Set returns without touching the
                // panel, so it keeps showing the previous part.
                if (currentPart == null)
                {
                    return;
                }
            }

            title.text = part.Title.ToUpper();
            description.text = part.Description;
            // Equip shows only for owned parts that are not the equipped one; ColorChanged can
            // later change this.
            equipButton.SetDisplay(currentPart?.Id != part.Id && part.Owned);
            // Not awaited; the physical-properties section fills in on its own while Set
            // continues.
            SetPhysicalProperties(part, currentPart).AsyncCall();
            // Assigned after the await, so the button handlers keep acting on the previous part
            // until the lookup has finished.
            this.currentPart = part;
            // Uses the colour stored for this part in the setup; otherwise it falls back to the
            // part's first available colour, which First requires to exist.
            currentColor = setup.Parts.FirstOrDefault(p => p.Id == part.Id)?.Color?.ToUnityColor() ?? part.AvailableColors.Colors.First().ToUnityColor();
            SetFavouriteButton();
            if (part.Owned || !part.Price.HasValue)
            {
                buyButton.SetDisplay(false);
                return;
            }

            buyButton.SetDisplay(true);
            price.text = part.Price.Value.ToString();
        }

        public void ColorChanged(Color color)
        {
            // This replaces the visibility Set chose, without rechecking ownership, so even the
            // equipped part gets Equip once a different colour is picked.
            equipButton.SetDisplay(color != currentColor);
        }

        private void ToggleFavorite()
        {
            if (IsDetached
                || currentPart == null)
            {
                return;
            }

            // The flag flips locally at once; the manager calls run without being awaited, so the
            // button and IsFavouriteChanged do not wait for them.
            currentPart.IsFavourite = !currentPart.IsFavourite;
            if (currentPart.IsFavourite)
            {
                avatarInfoManager.AddFavouritePartAsync(currentPart.Id, CancellationToken.None).AsyncCall();
            }
            else
            {
                avatarInfoManager.RemoveFavouritePartAsync(currentPart.Id, CancellationToken.None).AsyncCall();
            }

            SetFavouriteButton();
            IsFavouriteChanged?.Invoke();
        }

        private void SetFavouriteButton()
        {
            favouriteButton.iconImage = Background.FromVectorImage(currentPart.IsFavourite ? RemoveFavouriteIcon : FavouriteIcon);
            favouriteButton.EnableInClassList("favourite", currentPart.IsFavourite);
        }

        private async Task SetPhysicalProperties(AvatarPartItem part, AvatarPartItem equippedPart)
        {
            // Hidden first, so either early return leaves the section hidden.
            physicalProperties.SetDisplay(false);
            // Shown only when the selected part has physical properties and the equipped part, if
            // any, has them too.
            if (!part.HasPhysicalProperties
                || (equippedPart != null && !equippedPart.HasPhysicalProperties))
            {
                return;
            }

            comparedTo.text = I18n.Get("GarageComparedToLabel", equippedPart?.Title);
            // The comparison caption is hidden when the shown part is the equipped one or none is equipped.
            comparedTo.SetDisplay(equippedPart != null && equippedPart.Id != part.Id);

            SetValueLabel(aero.Query<VisualElement>(null, "physicalPropertyDot").ToList(), aeroValue, part.AeroRank, equippedPart?.AeroRank ?? 0);
            SetValueLabel(weight.Query<VisualElement>(null, "physicalPropertyDot").ToList(), weightValue, part.WeightRank, equippedPart?.WeightRank ?? 0);
            physicalProperties.SetDisplay(true);
        }

        private static void SetValueLabel(List<VisualElement> dots, Label valueLabel, int selectedRank, int equippedRank)
        {
            valueLabel.text = $"{selectedRank}";
            // The label keeps the raw rank while the dots use tenths rounded with Math.Round's
            // default banker's rounding: 47 gives 5 dots, but 45 gives 4.
            selectedRank = (int) System.Math.Round(selectedRank / 10d); // Max dots are 10
            equippedRank = (int) System.Math.Round(equippedRank / 10d);
            var maxLit = Mathf.Max(selectedRank, equippedRank);
            var minLit = Mathf.Min(selectedRank, equippedRank);
            // Ranks are compared after rounding: selected 70 against equipped 40 gives 7 and 4, so
            // dots 0 to 3 are filled, dots 4 to 6 are better and the label is positive; 72 against
            // 68 both round to 7, so neither label class is set.
            var improving = selectedRank > equippedRank;
            valueLabel.EnableInClassList("positive", selectedRank != equippedRank && improving);
            valueLabel.EnableInClassList("negative", selectedRank != equippedRank && !improving);
            for (var i = 0; i < dots.Count; i++)
            {
                dots[i].EnableInClassList("filled", i < minLit && i < maxLit);
                dots[i].EnableInClassList("better", i >= minLit && improving && i < maxLit);
                dots[i].EnableInClassList("worse", i >= minLit && !improving && i < maxLit);
            }
        }

        private void AdjustPhysicalPropertiesLayout()
        {
            // Equal widths already line up, so nothing needs to change.
            if (aeroLabel.resolvedStyle.width == weightLabel.resolvedStyle.width)
            {
                return;
            }

            // Both labels get the wider of the two widths as their minimum width, so the value
            // columns start at the same point.
            var width = Mathf.Max(aeroLabel.resolvedStyle.width, weightLabel.resolvedStyle.width);
            aeroLabel.style.minWidth = width;
            weightLabel.style.minWidth = width;
        }

        void IHandle<CoinsUpdatedMessage>.Handle(CoinsUpdatedMessage message)
        {
            userCoinsBalance = message.NewAmount;
        }
    }
}
