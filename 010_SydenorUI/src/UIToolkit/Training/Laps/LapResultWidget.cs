/*
 * Pops up a lap result panel when the event finish controller reports a finished lap, then hides
 * it again after five seconds. The panel shows the lap name and its moving time, plus the best
 * lap's moving time when one exists, both as hours, minutes and seconds. It starts hidden, and
 * Init subscribes ShowResultView to the controller's OnLapFinishAction.
 */
using Sydenor.Backend.Training;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.Training.EventFinish;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.Laps
{
    public class LapResultWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly Label lapTitle;
        private readonly Label finalTime;
        private readonly Label bestTime;
        private readonly VisualElement bestLapBox;
        private EventFinishController eventFinishController;
        
        public LapResultWidget(VisualElement root) : base(root)
        {
            lapTitle = root.AssertQ("Lap").AssertQ<Label>("Title");
            finalTime = root.AssertQ("FinalTime").AssertQ<Label>("Value");
            bestLapBox = root.AssertQ("BestLap");
            bestTime = bestLapBox.AssertQ<Label>("Value");
            
            Root.SetDisplay(false);
        }

        public void Init(EventFinishController controller)
        {
            eventFinishController = controller;

            // With no controller nothing is subscribed and the panel never appears.
            if (eventFinishController == null) return;
            
            eventFinishController.OnLapFinishAction += ShowResultView;
        }

        private void ShowResultView(Lap lap, Lap bestLap, int index, bool wholeLapRidden)
        {
            // A missing lap or one not ridden in full hides the panel at once instead of showing a
            // result.
            if (lap == null || !wholeLapRidden)
            {
                SetDisplay(false);
                return;
            }

            lapTitle.text = lap.Name;
            finalTime.text = TimeFormatter.Format(lap.MovingTime, TimeFormat.HoursMinutesSeconds);

            // The best lap box is hidden when there is no best lap, so no stale time from an
            // earlier lap is left on screen.
            if (bestLap == null)
            {
                bestLapBox.SetDisplay(false);
            }
            else
            {
                bestTime.text = TimeFormatter.Format(bestLap.MovingTime, TimeFormat.HoursMinutesSeconds);
                bestLapBox.SetDisplay(true);
            }

            SetDisplay(true);
            
            // Each display schedules its own hide 5000 ms later; earlier schedules are not
            // cancelled.
            Root.schedule.Execute(() => SetDisplay(false)).StartingIn(5000);
        }
    }
}
