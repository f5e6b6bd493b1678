/*
 * Turns a VisualElement's scheduler into awaitable delays and tweens. Run registers a callback
 * that fires on every scheduler update and adds deltaTime to an elapsed count, but only while the
 * owner and all its ancestors are displayed and it sits on a panel. Once progress reaches 1 the
 * task completes. Bind links a cancellable token to pausing the scheduled item and cancelling the
 * task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public static class ProgressReportAnimatedTiming
    {
        public static Task Delay(VisualElement owner, int durationMs, CancellationToken token)
        {
            return Run(owner, durationMs, apply: null, token);
        }

        public static Task Tween(VisualElement owner, int durationMs, Action<float> apply, CancellationToken token)
        {
            // Sets the start state at t = 0 synchronously, so it is in place before the first
            // tick.
            token.ThrowIfCancellationRequested();
            apply(0f);
            return Run(owner, durationMs, apply, token);
        }

        private static Task Run(VisualElement owner, int durationMs, Action<float> apply, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var completion = new TaskCompletionSource<bool>();

            var elapsed = 0L;
            // Every(0) runs the callback on every scheduler update, and Until stops it once the
            // task has finished for any reason.
            var item = owner.schedule.Execute(state =>
                {
                    // While the owner is hidden, ticks add nothing to elapsed. A 400 ms delay on a
                    // hidden element therefore never completes until the element is shown or the
                    // token is cancelled.
                    if (completion.Task.IsCompleted || !IsShown(owner))
                    {
                        return;
                    }

                    try
                    {
                        // deltaTime is in milliseconds. With durationMs 400 and 16 ms ticks, t
                        // reaches 1 on the 25th tick. With durationMs 0, t is 1 on the first shown
                        // tick.
                        elapsed += state.deltaTime;
                        var t = durationMs > 0 ? Mathf.Clamp01((float)elapsed / durationMs) : 1f;
                        apply?.Invoke(t);
                        if (t >= 1f)
                        {
                            completion.TrySetResult(true);
                        }
                    }
                    catch (Exception exception)
                    {
                        // An exception thrown by apply faults the returned task rather than being
                        // thrown inside the scheduler.
                        completion.TrySetException(exception);
                    }
                })
                .Every(0)
                .Until(() => completion.Task.IsCompleted);

            Bind(completion, item, token);
            return completion.Task;
        }

        /// <summary>
        /// Reads each element's inline style only, so a display set to none by a USS class is not
        /// seen here.
        /// </summary>
        private static bool IsShown(VisualElement element)
        {
            for (var current = element; current != null; current = current.parent)
            {
                if (current.style.display == DisplayStyle.None)
                {
                    return false;
                }
            }

            return element.panel != null;
        }

        private static void Bind(TaskCompletionSource<bool> completion, IVisualElementScheduledItem item, CancellationToken token)
        {
            // A token that can never be cancelled needs no registration.
            if (!token.CanBeCanceled)
            {
                return;
            }

            var registration = token.Register(() =>
            {
                item.Pause();
                completion.TrySetCanceled(token);
            });

            // Releases the token registration once the task ends in any state, so the token does
            // not keep the callback alive.
            completion.Task.ContinueWith(_ => registration.Dispose(), TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}
