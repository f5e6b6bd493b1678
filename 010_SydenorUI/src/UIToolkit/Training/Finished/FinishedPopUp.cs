/*
 * Plays a three-step finish animation on a background element by adding CSS classes phase1, phase2
 * and phase3 in turn. Each step starts when the background's transition ends. Start also shows the
 * popup, and after 2.2 s runs the optional action and hides the popup, independently of the
 * animation. The returned task is not awaited before hiding.
 */
using System;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Finished
{
    public class FinishedPopUp : UitkTemplateScript
    {
        private const string Phase1ClassName = "phase1";
        private const string Phase2ClassName = "phase2";
        private const string Phase3ClassName = "phase3";
        private const long ActionDelayMs = 2200;
        
        private readonly VisualElement background;

        public FinishedPopUp(VisualElement root) : base(root)
        {
            background = root.AssertQ("Background");
            // Transitions driven by the phase classes advance the sequence, so the USS must define
            // transitions on the background for phases 2 and 3 to occur.
            background.RegisterCallback<TransitionEndEvent>(TransitionEnd);

            SetPhase(0);
        }

        public void Start(Func<Task> finishedAction = null)
        {
            SetDisplay(true);
            SetPhase(1);
            Root.schedule.Execute(() =>
            {
                finishedAction?.Invoke();
                SetDisplay(false);
            }).StartingIn(ActionDelayMs);
        }

        private void TransitionEnd(TransitionEndEvent evt)
        {
            // Transition events bubble up from children; only the background's own transitions
            // advance the phase.
            if (evt.target != background)
            {
                return;
            }

            switch (GetPhase())
            {
                case 1:
                    // The next phase is scheduled rather than set inline, so the class change
                    // happens outside the current event dispatch.
                    background.schedule.Execute(() => SetPhase(2));
                    break;
                case 2:
                    background.schedule.Execute(() => SetPhase(3));
                    break;
                case 3:
                    background.schedule.Execute(() => SetPhase(0));
                    break;
            }
        }

        /// <summary>
        /// Phases 1–3 only add their class, so the classes build up (phase 3 has all three), and
        /// phase 0 clears them all.
        /// </summary>
        private void SetPhase(int phase)
        {
            switch (phase)
            {
                case 0:
                    background.RemoveFromClassList(Phase1ClassName);
                    background.RemoveFromClassList(Phase2ClassName);
                    background.RemoveFromClassList(Phase3ClassName);
                    break;
                case 1:
                    background.AddToClassList(Phase1ClassName);
                    break;
                case 2:
                    background.AddToClassList(Phase2ClassName);
                    break;
                case 3:
                    background.AddToClassList(Phase3ClassName);
                    break;
            }
        }

        /// <summary>
        /// Checks the highest class first, because lower phase classes stay on while later phases
        /// are active.
        /// </summary>
        private int GetPhase()
        {
            if (background.ClassListContains(Phase3ClassName))
            {
                return 3;
            }
            if (background.ClassListContains(Phase2ClassName))
            {
                return 2;
            }
            if (background.ClassListContains(Phase1ClassName))
            {
                return 1;
            }
            return 0;
        }
    }
}
