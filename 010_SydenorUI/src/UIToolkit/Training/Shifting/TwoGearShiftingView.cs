/*
 * Shows front and rear gear numbers side by side and animates a change on either chain. Each chain
 * has its own current, higher and lower labels and its own pair of up and down classes on the
 * shared widget root. A front and a rear animation therefore use separate classes and separate
 * TransitionEndEvent handlers. An animate call stages the new number in the higher or lower label
 * and adds a class; the matching end handler copies the staged text into the current label and
 * removes the class. SetGear writes both current labels directly.
 */
namespace Sydenor.UI.UIToolkit.Training.Shifting
{
    using Sydenor.Backend.Device.Shifting;
    using Sydenor.UI.UIToolkit.Common.Elements.Utils;
    using UnityEngine.UIElements;

    public class TwoGearShiftingView : UitkTemplateScript
    {
        /// <summary>
        /// Class names are prefixed per chain, so the front and rear end handlers each test only
        /// their own classes on the shared root.
        /// </summary>
        private const string ShiftDownFront = "two-shift-down-front";
        private const string ShiftUpFront = "two-shift-up-front";
        private const string ShiftDownRear = "two-shift-down-rear";
        private const string ShiftUpRear = "two-shift-up-rear";
        private readonly Label currentFrontGearLabel;
        private readonly Label higherFrontGearLabel;
        private readonly Label lowerFrontGearLabel;
        private readonly Label currentRearGearLabel;
        private readonly Label higherRearGearLabel;
        private readonly Label lowerRearGearLabel;

        private readonly VisualElement widgetRoot;

        public TwoGearShiftingView(VisualElement root, VisualElement widgetRootToSet)
            : base(root)
        {
            this.widgetRoot = widgetRootToSet;

            var frontGearBox = root.AssertQ("FrontGear");
            var rearGearBox = root.AssertQ("RearGear");
            this.currentFrontGearLabel = frontGearBox.AssertQ<Label>("GearCurrent");
            this.higherFrontGearLabel = frontGearBox.AssertQ<Label>("GearHigher");
            this.lowerFrontGearLabel = frontGearBox.AssertQ<Label>("GearLower");
            this.currentRearGearLabel = rearGearBox.AssertQ<Label>("GearCurrent");
            this.higherRearGearLabel = rearGearBox.AssertQ<Label>("GearHigher");
            this.lowerRearGearLabel = rearGearBox.AssertQ<Label>("GearLower");
        }

        public void SetFrontAnimated(GearIndicator newGear, GearIndicator oldGear)
        {
            if (newGear == null || oldGear == null)
            {
                return;
            }

            // Only the front indices are compared, and equal indices are treated as a downshift.
            // Example: front 0 to 1 writes "2" into the higher front label.
            var shiftUp = newGear.FrontGearIndex > oldGear.FrontGearIndex;
            if (shiftUp)
            {
                this.higherFrontGearLabel.text = GearText(newGear.FrontGearIndex);
                // Clearing the opposite front class first leaves a single front direction class,
                // which FrontTransitionEnd reads to choose its source label.
                this.widgetRoot.RemoveFromClassList(ShiftDownFront);
            }
            else
            {
                this.lowerFrontGearLabel.text = GearText(newGear.FrontGearIndex);
                this.widgetRoot.RemoveFromClassList(ShiftUpFront);
            }

            this.widgetRoot.EnableInClassList(shiftUp ? ShiftUpFront : ShiftDownFront, true);
            this.widgetRoot.RegisterCallback<TransitionEndEvent>(this.FrontTransitionEnd);
        }

        public void SetRearAnimated(GearIndicator newGear, GearIndicator oldGear)
        {
            if (newGear == null || oldGear == null)
            {
                return;
            }

            // Same scheme as the front, using only rear indices and rear classes.
            var shiftUp = newGear.RearGearIndex > oldGear.RearGearIndex;
            if (shiftUp)
            {
                this.higherRearGearLabel.text = GearText(newGear.RearGearIndex);
                this.widgetRoot.RemoveFromClassList(ShiftDownRear);
            }
            else
            {
                this.lowerRearGearLabel.text = GearText(newGear.RearGearIndex);
                this.widgetRoot.RemoveFromClassList(ShiftUpRear);
            }

            this.widgetRoot.EnableInClassList(shiftUp ? ShiftUpRear : ShiftDownRear, true);
            this.widgetRoot.RegisterCallback<TransitionEndEvent>(this.RearTransitionEnd);
        }

        public void SetGear(int frontIndex, int rearIndex)
        {
            this.currentFrontGearLabel.text = GearText(frontIndex);
            this.currentRearGearLabel.text = GearText(rearIndex);
        }

        private void RearTransitionEnd(TransitionEndEvent evt)
        {
            // Unregistering at once makes each registration serve a single transition end.
            this.widgetRoot.UnregisterCallback<TransitionEndEvent>(this.RearTransitionEnd);
            if (this.widgetRoot.ClassListContains(ShiftUpRear))
            {
                this.currentRearGearLabel.text = this.higherRearGearLabel.text;
                this.widgetRoot.RemoveFromClassList(ShiftUpRear);
            }
            else
            {
                this.currentRearGearLabel.text = this.lowerRearGearLabel.text;
                this.widgetRoot.RemoveFromClassList(ShiftDownRear);
            }
        }

        private void FrontTransitionEnd(TransitionEndEvent evt)
        {
            // The front handler works the same way, reading only the front classes and front
            // labels.
            this.widgetRoot.UnregisterCallback<TransitionEndEvent>(this.FrontTransitionEnd);
            if (this.widgetRoot.ClassListContains(ShiftUpFront))
            {
                this.currentFrontGearLabel.text = this.higherFrontGearLabel.text;
                this.widgetRoot.RemoveFromClassList(ShiftUpFront);
            }
            else
            {
                this.currentFrontGearLabel.text = this.lowerFrontGearLabel.text;
                this.widgetRoot.RemoveFromClassList(ShiftDownFront);
            }
        }

        private static string GearText(int gearIndex)
        {
            // Index 0 shows as "1". Unlike the one-gear view, no localized text or upper-casing is
            // applied.
            var gearNumber = gearIndex + 1;
            return gearNumber.ToString();
        }
    }
}
