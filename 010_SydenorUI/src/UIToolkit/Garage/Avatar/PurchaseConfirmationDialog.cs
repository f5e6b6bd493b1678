/*
 * Builds the dialog that asks the user to confirm buying an avatar part with coins: it
 * instantiates the dialog asset registered for this type, fills in the part name and cost, and
 * wires the purchase and cancel buttons to the caller's callbacks. The dialog does not close
 * itself.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Garage.Avatar
{
    public class PurchaseConfirmationDialog : UitkDialog
    {
        public override VisualElement Root { get; }

        private readonly Label costLabel;
        private readonly Label partNameLabel;
        private readonly Button purchaseButton;
        private readonly Button cancelButton;
        
        public PurchaseConfirmationDialog(string partName, int cost, Action purchaseAction, Action cancelAction)
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<PurchaseConfirmationDialog>().Instantiate();

            costLabel = Root.Q<Label>("CoinsAmount");
            partNameLabel = Root.Q<Label>("PartName");
            purchaseButton = Root.Q<Button>("PurchaseButton");
            cancelButton = Root.Q<Button>("CancelButton");
            
            partNameLabel.text = partName;
            // "n0" prints group separators and no decimals, so 12500 shows as 12,500 under an
            // English culture.
            costLabel.text = cost.ToString("n0");
            
            purchaseButton.clicked += purchaseAction;
            cancelButton.clicked += cancelAction;
        }
        
    }
}
