/*
 * Base class for every animated report stage. The constructor hides the stage. PlayAsync then runs
 * four steps in a fixed order on one token: reveal, the subclass's PlayProgressAsync, hold and
 * hide. Visibility has two layers: a display toggle and a hidden USS class, which are switched
 * with waits between them. Every wait uses ProgressReportAnimatedTiming with Root as the owner, so
 * time stops counting while this stage is not displayed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public abstract class ProgressReportAnimatedStageWidget : UitkTemplateScript
    {
        private const string HiddenClass = "progress-report-animated__stage--hidden";
        /// <summary>
        /// Also used as the wait in HideAsync after the hidden class is added and before display is
        /// turned off.
        /// </summary>
        protected const int RevealMs = 400;

        /// <summary>
        /// Pause after the hidden class is removed and before PlayProgressAsync starts.
        /// </summary>
        protected const int RevealToProgressMs = 600;
        private const int SettleMs = 200;
        private const int HoldMs = 1200;

        protected ProgressReportAnimatedStageWidget(VisualElement root) : base(root)
        {
            Root.AddToClassList(HiddenClass);
            Root.SetDisplay(false);
        }

        public async Task PlayAsync(CancellationToken token)
        {
            await RevealAsync(token);
            await PlayProgressAsync(token);
            await HoldAsync(token);
            await HideAsync(token);
        }

        protected abstract Task PlayProgressAsync(CancellationToken token);

        protected async Task RevealAsync(CancellationToken token)
        {
            // Display goes on while the hidden class is still set, and a zero delay waits at least
            // one scheduler tick before the class is removed, so the two changes do not land
            // together.
            Root.SetDisplay(true);
            await Delay(0, token);
            Root.RemoveFromClassList(HiddenClass);
            OnRevealStarted();
            await Delay(RevealToProgressMs, token);
        }

        protected Task HoldAsync(CancellationToken token)
        {
            return Delay(HoldMs, token);
        }

        protected async Task HideAsync(CancellationToken token)
        {
            // The class is added first and display is turned off only after RevealMs, so the
            // element stays in layout while the class change plays.
            Root.AddToClassList(HiddenClass);
            await Delay(RevealMs, token);
            Root.SetDisplay(false);
        }

        /// <summary>
        /// An inline transition duration of zero makes removing the class take effect immediately.
        /// After one tick, setting StyleKeyword.Null drops the override, so later reveals and hides
        /// use the stylesheet's timing again.
        /// </summary>
        protected async Task ShowAtOnceAsync(CancellationToken token)
        {
            Root.style.transitionDuration = new List<TimeValue> { new TimeValue(0) };
            Root.SetDisplay(true);
            Root.RemoveFromClassList(HiddenClass);
            await Delay(0, token);
            Root.style.transitionDuration = StyleKeyword.Null;
        }

        /// <summary>
        /// Same end state as HideAsync, without any wait.
        /// </summary>
        protected void HideAtOnce()
        {
            Root.AddToClassList(HiddenClass);
            Root.SetDisplay(false);
        }

        /// <summary>
        /// Called right after the hidden class is removed and before the RevealToProgressMs wait.
        /// </summary>
        protected virtual void OnRevealStarted()
        {
        }

        protected Task Delay(int durationMs, CancellationToken token)
        {
            return ProgressReportAnimatedTiming.Delay(Root, durationMs, token);
        }

        protected Task Tween(int durationMs, Action<float> apply, CancellationToken token)
        {
            return ProgressReportAnimatedTiming.Tween(Root, durationMs, apply, token);
        }

        /// <summary>
        /// Centres the burst on the midpoint of the target's right edge, converted from world space
        /// into the burst parent's local space. It uses the burst's own laid-out width and height
        /// to centre it, and does nothing if the target is null or not laid out yet.
        /// </summary>
        protected void PlayBurstAt(LottieImage burst, VisualElement target)
        {
            if (target == null || !target.IsLayouted())
            {
                return;
            }

            var bound = target.worldBound;
            var position = burst.parent.WorldToLocal(new Vector2(bound.xMax, bound.center.y));
            burst.style.left = position.x - burst.layout.width / 2f;
            burst.style.top = position.y - burst.layout.height / 2f;
            burst.Play();
        }
    }
}
