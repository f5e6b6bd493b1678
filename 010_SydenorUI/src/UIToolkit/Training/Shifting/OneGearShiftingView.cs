/*
 * Shows a single gear number for sequential shifting and animates a change between two gears.
 * SetGear writes the current label at once. SetAnimated puts the new gear text into the higher or
 * lower label, adds an up or down class to the shared widget root and waits for a
 * TransitionEndEvent. OneTransitionEnd then copies that staged text into the current label and
 * clears the class. The direction class on the root is the only state carried from SetAnimated to
 * the end handler.
 */
namespace Sydenor.UI.UIToolkit.Training.Shifting
{
    using System;
    using Sydenor.Backend.Device.Shifting;
    using Sydenor.Backend.Translation;
    using Sydenor.UI.UIToolkit.Common.Elements.Utils;
    using UnityEngine.UIElements;

    public class OneGearShiftingView : UitkTemplateScript
    {
        private const string ShiftDown = "shift-down";
        private const string ShiftUp = "shift-up";
        private readonly Label currentGearLabel;
        private readonly Label higherGearLabel;
        private readonly Label lowerGearLabel;

        private readonly VisualElement widgetRoot;

        public OneGearShiftingView(VisualElement root, VisualElement widgetRootToSet)
            : base(root)
        {
            this.widgetRoot = widgetRootToSet;

            var oneGearBox = root.AssertQ("OneGearBox");
            this.currentGearLabel = oneGearBox.AssertQ<Label>("GearCurrent");
            this.higherGearLabel = oneGearBox.AssertQ<Label>("GearHigher");
            this.lowerGearLabel = oneGearBox.AssertQ<Label>("GearLower");
        }

        public void SetGear(GearIndicator newGear)
        {
            if (newGear == null)
            {
                return;
            }

            this.currentGearLabel.text = GearText(newGear.RearGearIndex);
        }

        public void SetAnimated(GearIndicator newGear, GearIndicator oldGear)
        {
            if (newGear == null || oldGear == null)
            {
                return;
            }

            if (!this.GetDisplay())
            {
                this.SetGear(newGear);
                return;
            }

            // Equal indices count as a downshift, so the lower label is used. Example: rear index
            // 3 to 4 is an upshift and writes the text for gear 5 into the higher label.
            var shiftUp = newGear.RearGearIndex > oldGear.RearGearIndex;
            if (shiftUp)
            {
                this.higherGearLabel.text = GearText(newGear.RearGearIndex);
                // Removing the opposite class first keeps one direction class on the root, and
                // OneTransitionEnd relies on that to pick its source label.
                this.widgetRoot.RemoveFromClassList(ShiftDown);
            }
            else
            {
                this.lowerGearLabel.text = GearText(newGear.RearGearIndex);
                this.widgetRoot.RemoveFromClassList(ShiftUp);
            }

            this.widgetRoot.EnableInClassList(shiftUp ? ShiftUp : ShiftDown, true);
            this.widgetRoot.RegisterCallback<TransitionEndEvent>(this.OneTransitionEnd);
        }

        private void OneTransitionEnd(TransitionEndEvent evt)
        {
            // The handler unregisters itself on the first transition end, so each registration
            // serves one animation.
            this.widgetRoot.UnregisterCallback<TransitionEndEvent>(this.OneTransitionEnd);
            if (this.widgetRoot.ClassListContains(ShiftUp))
            {
                this.currentGearLabel.text = this.higherGearLabel.text;
                this.widgetRoot.RemoveFromClassList(ShiftUp);
            }
            else
            {
                this.currentGearLabel.text = this.lowerGearLabel.text;
                this.widgetRoot.RemoveFromClassList(ShiftDown);
            }
        }

        private static string GearText(int gearIndex)
        {
            // Indices start at 0, so index 0 shows as gear 1. The number is passed into the
            // localized "ShiftingCurrentGear" text, and the result is upper-cased.
            var gearNumber = gearIndex + 1;
            return I18n.Get("ShiftingCurrentGear", gearNumber.ToString()).ToUpper();
        }
    }
}
