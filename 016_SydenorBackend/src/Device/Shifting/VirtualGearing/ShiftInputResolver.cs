/*
 * Turns remote control button phases into ShiftAction calls on the target's controller. Inputs it
 * acts on are returned with Command None, so later handlers ignore them. A press maps through the
 * effective style to a one-sided action. When that style also defines a both-sides action, the
 * one-sided shift waits for one gesture window, so a press on the other side can replace it with
 * the gesture. The waiting shift fires on timeout, on a repeat, on release of its own button, or
 * when a new wait starts. Repeats re-apply actions for held claimed buttons, and releases and
 * clicks of claimed presses are consumed.
 */
using System;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    /// <summary>
    /// Routes remote control shift inputs to a virtual gear drivetrain's
    /// <see cref="IShiftingController"/>.
    /// </summary>
    public sealed class ShiftInputResolver : IShiftInputResolver, IDisposable
    {
        /// <summary>
        /// Time a half shift waits for the partner to arrive before shifting alone.
        /// Long enough to bridge the press offset on both buttons, short enough to stay imperceptible.
        /// </summary>
        private static readonly TimeSpan DefaultGestureWindow = TimeSpan.FromMilliseconds(80);

        private readonly IShiftTargetProvider target;
        private readonly TimeSpan gestureWindow;
        /// <summary>
        /// Times out the single waiting shift; DropWaitingShift and Dispose cancel it.
        /// </summary>
        private readonly ScheduledCallback gestureWindowTimer;

        /// <summary>
        /// Commands whose press was consumed; their release is consumed as well and then removed
        /// from this set.
        /// </summary>
        private RemoteControlInputSet claimedPresses = RemoteControlInputSet.Empty;
        /// <summary>
        /// The held set for which the both-sides gesture already fired, so another press event with
        /// the same held set does not shift again; null when no gesture is pending.
        /// </summary>
        private RemoteControlInputSet? gesturePerformedFor;

        /// <summary>
        /// The command whose release was just consumed, so that the Clicked phase following it is
        /// consumed too.
        /// </summary>
        private RemoteControlCommandType justReleasedClaimed = RemoteControlCommandType.None;

        /// <summary>
        /// The pending one-sided action and the button that started it; both are None when nothing
        /// waits.
        /// </summary>
        private ShiftAction waitingShift = ShiftAction.None;
        private RemoteControlCommandType waitingShiftFrom = RemoteControlCommandType.None;

        public ShiftInputResolver(IShiftTargetProvider target, TimeSpan? gestureWindow = null)
        {
            this.target = target ?? throw new ArgumentNullException(nameof(target));
            this.gestureWindow = gestureWindow ?? DefaultGestureWindow;
            gestureWindowTimer = new ScheduledCallback("Shift gesture window", () => this.target.PreferredStyle);
        }

        public ShiftStyle PreferredStyle
        {
            get
            {
                // With no supported shift inputs, Sequential is reported whatever style is stored.
                if (target.SupportedShiftInputs.IsEmpty)
                {
                    return ShiftStyle.Sequential;
                }

                return target.PreferredStyle;
            }
            set => target.PreferredStyle = value;
        }

        public bool FallsBackToSram => !target.SupportedShiftInputs.IsEmpty &&
                                       FallsBackToSramOn(target.SupportedShiftInputs, PreferredStyle);

        public RemoteControlInput HandleInput(RemoteControlInput input)
        {
            switch (input.Phase)
            {
                case RemoteControlInputPhase.Pressed:
                    // A new press ends any release-to-click pairing.
                    justReleasedClaimed = RemoteControlCommandType.None;
                    return HandlePress(input) ? Consumed(input) : input;
                case RemoteControlInputPhase.Repeated:
                    // A repeat first commits the press's waiting shift, so the first press still
                    // counts before the repeats add further shifts.
                    ForgetPreviousPress();
                    PerformWaitingShift();
                    return HandleRepeat(input);
                case RemoteControlInputPhase.Released:
                    ForgetPreviousPress();
                    // Releasing the button that started the wait commits its shift at once instead
                    // of waiting out the window.
                    if (waitingShiftFrom == input.Command)
                    {
                        PerformWaitingShift();
                    }

                    var wasClaimed = claimedPresses.Contains(input.Command);
                    claimedPresses = claimedPresses.Without(input.Command);
                    // Remembered so the Clicked phase for the same command that follows is also
                    // consumed.
                    justReleasedClaimed = wasClaimed ? input.Command : RemoteControlCommandType.None;
                    return wasClaimed ? Consumed(input) : input;
                case RemoteControlInputPhase.Clicked:
                    // Read before ForgetPreviousPress clears it.
                    var claimed = justReleasedClaimed == input.Command;
                    ForgetPreviousPress();
                    return claimed ? Consumed(input) : input;
                default:
                    return input;
            }
        }

        public void Dispose()
        {
            // Cancelling first keeps a pending callback from firing after disposal; the target is
            // disposed here too.
            gestureWindowTimer.Cancel();
            (target as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Only the command is blanked; the held set and the phase are kept.
        /// </summary>
        private static RemoteControlInput Consumed(RemoteControlInput input) =>
            new RemoteControlInput(RemoteControlCommandType.None, input.Held, input.Phase);

        private bool HandlePress(RemoteControlInput input)
        {
            var command = input.Command;
            var style = EffectiveStyle();
            var controller = target.Controller;
            // Because && binds tighter than ||, the press is rejected when it is unclaimed, has no
            // shift side, or the style maps neither that side nor both sides.
            if (!Claims(command, controller) || ShiftInputs.For(command) is not { } side ||
                Action(style, side) == ShiftAction.None && Action(style, ShiftInput.BothSides) == ShiftAction.None)
            {
                // Drops any earlier claim, so the release of a rejected press is not consumed.
                claimedPresses = claimedPresses.Without(command);
                gesturePerformedFor = null;
                return false;
            }

            claimedPresses = claimedPresses.With(command);

            // Example with Sram: left is pressed and RearEasier waits; right arrives within 80 ms,
            // both sides are held, and the gesture is ToggleFront.
            var gesture = GestureFor(input.Held, style);
            if (gesture != ShiftAction.None)
            {
                // The same held set means the gesture already ran; the press is still consumed so
                // the front does not toggle twice.
                if (gesturePerformedFor == input.Held) return true;

                gesturePerformedFor = input.Held;
                // The gesture replaces the shift that the first side's press left waiting.
                DropWaitingShift();
                controller.ApplyShift(gesture);
                return true;
            }

            gesturePerformedFor = null;
            var action = Action(style, side);
            if (action == ShiftAction.None)
            {
                claimedPresses = claimedPresses.Without(command);
                return false;
            }

            // With no both-sides action no gesture can follow, so the Shimano styles shift
            // immediately.
            if (Action(style, ShiftInput.BothSides) == ShiftAction.None)
            {
                controller.ApplyShift(action);
            }
            else
            {
                WaitToShift(command, action);
            }

            return true;
        }

        private void WaitToShift(RemoteControlCommandType command, ShiftAction action)
        {
            // An earlier waiting shift is committed, not lost, before it is replaced.
            PerformWaitingShift();
            waitingShift = action;
            waitingShiftFrom = command;
            gestureWindowTimer.Schedule(gestureWindow, PerformWaitingShift);
        }

        private void PerformWaitingShift()
        {
            if (waitingShift == ShiftAction.None)
            {
                return;
            }

            var action = waitingShift;
            // Clearing before applying means a re-entrant call finds nothing to apply; a null
            // controller skips the shift.
            DropWaitingShift();
            target.Controller?.ApplyShift(action);
        }

        private void DropWaitingShift()
        {
            waitingShift = ShiftAction.None;
            waitingShiftFrom = RemoteControlCommandType.None;
            gestureWindowTimer.Cancel();
        }

        private RemoteControlInput HandleRepeat(RemoteControlInput input)
        {
            var held = input.Held;
            var controller = target.Controller;
            var claimed = ClaimedShifters(held, controller);
            if (claimed.IsEmpty)
            {
                return input;
            }

            var style = EffectiveStyle();
            var gesture = GestureFor(held, style) != ShiftAction.None;
            // While both sides stay held, repeats do not trigger the gesture again.
            if (!gesture)
            {
                // A bitmask keyed by action value makes two held buttons with the same action
                // shift once per repeat; for example, Sram LeftUpper and LeftLower held together
                // give one RearEasier.
                var applied = 0ul;
                foreach (var command in claimed)
                {
                    var action = Action(style, ShiftInputs.For(command)!.Value);
                    var bit = 1ul << (int)action;
                    if (action == ShiftAction.None || (applied & bit) != 0)
                    {
                        continue;
                    }

                    applied |= bit;
                    controller.ApplyShift(action);
                }
            }

            // Claimed commands are removed from the held set, so downstream handlers see only the
            // buttons not used for shifting.
            return new RemoteControlInput(RemoteControlCommandType.None, held.Except(claimed),
                RemoteControlInputPhase.Repeated);
        }

        private RemoteControlInputSet ClaimedShifters(RemoteControlInputSet held, IShiftingController controller)
        {
            var claimed = RemoteControlInputSet.Empty;
            foreach (var command in held)
            {
                if (Claims(command, controller))
                {
                    claimed = claimed.With(command);
                }
            }

            return claimed;
        }

        private void ForgetPreviousPress()
        {
            gesturePerformedFor = null;
            justReleasedClaimed = RemoteControlCommandType.None;
        }

        private bool Claims(RemoteControlCommandType command, IShiftingController controller)
        {
            // Every condition must hold; the Off style claims nothing.
            return controller != null && target.ControlAvailable &&
                   !target.SupportedShiftInputs.IsEmpty && ShiftInputs.For(command).HasValue &&
                   PreferredStyle != ShiftStyle.Off;
        }

        private static ShiftAction GestureFor(RemoteControlInputSet held, ShiftStyle style)
        {
            var (left, right) = ShiftInputs.Sides(held);
            if (!left || !right)
            {
                return ShiftAction.None;
            }

            return Action(style, ShiftInput.BothSides);
        }

        private ShiftStyle EffectiveStyle()
        {
            var style = PreferredStyle;
            // A Shimano style without lower shifters runs with the Sram layout.
            return FallsBackToSramOn(target.SupportedShiftInputs, style) ? ShiftStyle.Sram : style;
        }

        /// <summary>
        /// Shimano styles need the lower shifters; without them the Sram layout is used.
        /// </summary>
        private static bool FallsBackToSramOn(RemoteControlInputSet supported, ShiftStyle style) =>
            style is ShiftStyle.ShimanoA or ShiftStyle.ShimanoB && !ShiftInputs.HasLowerShifters(supported);

        /// <summary>
        /// Styles other than the three listed, Sequential and Off among them, map every input to
        /// None.
        /// </summary>
        private static ShiftAction Action(ShiftStyle style, ShiftInput input)
        {
            return style switch
            {
                ShiftStyle.ShimanoA => ShimanoA(input),
                ShiftStyle.ShimanoB => ShimanoB(input),
                ShiftStyle.Sram => Sram(input),
                _ => ShiftAction.None
            };
        }

        /// <summary>
        /// Left shifters move the front and right shifters move the rear; upper left is harder and
        /// upper right is easier.
        /// </summary>
        private static ShiftAction ShimanoA(ShiftInput input)
        {
            return input switch
            {
                ShiftInput.LeftUpper => ShiftAction.FrontHarder,
                ShiftInput.LeftLower => ShiftAction.FrontEasier,
                ShiftInput.RightUpper => ShiftAction.RearEasier,
                ShiftInput.RightLower => ShiftAction.RearHarder,
                _ => ShiftAction.None
            };
        }

        /// <summary>
        /// Mirror of ShimanoA: each upper and lower pair has its direction swapped.
        /// </summary>
        private static ShiftAction ShimanoB(ShiftInput input)
        {
            return input switch
            {
                ShiftInput.LeftUpper => ShiftAction.FrontEasier,
                ShiftInput.LeftLower => ShiftAction.FrontHarder,
                ShiftInput.RightUpper => ShiftAction.RearHarder,
                ShiftInput.RightLower => ShiftAction.RearEasier,
                _ => ShiftAction.None
            };
        }

        /// <summary>
        /// Both buttons on a side share one rear direction; the front changes only through the
        /// both-sides gesture.
        /// </summary>
        private static ShiftAction Sram(ShiftInput input)
        {
            return input switch
            {
                ShiftInput.LeftUpper or ShiftInput.LeftLower => ShiftAction.RearEasier,
                ShiftInput.RightUpper or ShiftInput.RightLower => ShiftAction.RearHarder,
                ShiftInput.BothSides => ShiftAction.ToggleFront,
                _ => ShiftAction.None
            };
        }
    }
}
