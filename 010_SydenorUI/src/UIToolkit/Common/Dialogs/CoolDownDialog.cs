/*
 * Shows a cooldown dialog with a running time display, a finish button and optional gear-shift
 * buttons. The constructor wires the buttons, starts the label at zero time and schedules Update
 * every 1000 ms on the root. Each Update refreshes the time from the cooldown training and shows
 * or hides the shifting buttons according to ShiftingButtonsEnabled. The finish button and Escape
 * both close the dialog and then run the finish action.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Route;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
	public class CoolDownDialog : UitkDialog, IDialogWithShifting
	{
        public bool ShiftingButtonsEnabled { get; set; }
        public override VisualElement Root { get; }
        
		private readonly Label coolDownTimeLabel;
		private readonly VisualElement shiftingButtonsContainer;
		private readonly Action leaveAction;
		private readonly CooldownTraining cooldownTraining;

        public CoolDownDialog(CooldownTraining cooldown, Action finish, Action shiftGearPlus = null, Action shiftGearMinus = null)
        {
            Style = new PlacementStyle
            {
                OverlayColor = Color.clear,
                Alignment = Justify.FlexStart
            };
            
            Root = UitkScreensManager.Instance.GetDialogAsset<CoolDownDialog>().CloneTree();
			coolDownTimeLabel = Root.AssertQ("CoolDownBox").AssertQ<Label>("Value");
			var finishButton = Root.AssertQ<Button>("FinishButton");
			shiftingButtonsContainer = Root.AssertQ<VisualElement>("ShiftingButtons");
			var shiftMinusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftMinus");
			var shiftPlusButton = shiftingButtonsContainer.AssertQ<Button>("ShiftPlus");

			// The shift actions are optional; when one is null, its button does nothing.
			shiftMinusButton.Clicked(() => shiftGearMinus?.Invoke());
			shiftPlusButton.Clicked(() => shiftGearPlus?.Invoke());

			coolDownTimeLabel.text = TimeFormatter.Format(0d);

			finishButton.Clicked(() => CloseAnd(finish));
			
			leaveAction = finish;
			cooldownTraining = cooldown;
			Root.schedule.Execute(Update).Every(1000);
        }
        
        public void Update()
        {
	        // Without a cooldown, the label keeps the zero time set in the constructor and the
	        // shifting container keeps its initial display.
	        if (cooldownTraining == null)
		        return;
	        
            coolDownTimeLabel.text = TimeFormatter.Format(cooldownTraining.Time);
            // Visibility follows ShiftingButtonsEnabled only on each tick, so a change shows up
            // within about a second.
            shiftingButtonsContainer.SetDisplay(ShiftingButtonsEnabled);
        }

        private void CloseAnd(Action action)
        {
	        Close();
            action?.Invoke();
        }

        public override void OnEscape()
        {
            CloseAnd(leaveAction);
        }
	}
}
