using System;
using System.Runtime.CompilerServices;
using Sydenor.Backend.Device.Shifting.VirtualGearing;

namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// The set of <see cref="RemoteControlCommandType"/> a remote control has reported as pressed.
    ///
    /// The capacity is a declared constant rather than read off the enum, so it is asserted against the
    /// enum's actual members once, in a static constructor.
    /// </summary>
    public readonly struct RemoteControlInputSet : IEquatable<RemoteControlInputSet>
    {
        /// <summary>
        /// default leaves bits at zero, which is the empty set.
        /// </summary>
        public static readonly RemoteControlInputSet Empty = default;

        private const int Capacity = 64;

        private readonly ulong bits;

        /// <summary>
        /// Fails on first use if any enum member falls outside 0..63, since each member maps to one
        /// bit of a ulong.
        /// </summary>
        static RemoteControlInputSet()
        {
            foreach (RemoteControlCommandType command in Enum.GetValues(typeof(RemoteControlCommandType)))
            {
                int value = (int) command;
                if (value < 0 || value >= Capacity)
                {
                    throw new InvalidOperationException(
                        $"{nameof(RemoteControlCommandType)}.{command} is {value}; "
                        + $"{nameof(RemoteControlInputSet)} holds values 0 to {Capacity - 1}.");
                }
            }
        }

        private RemoteControlInputSet(ulong bits) => this.bits = bits;

        public bool IsEmpty => this.bits == 0;

        public int Count
        {
            get
            {
                ulong working = this.bits;
                int count = 0;
                while (working != 0)
                {
                    // Example: 0b1100 & 0b1011 = 0b1000, so the loop runs once per set bit.
                    working &= working - 1; // clear the lowest set bit
                    count++;
                }

                return count;
            }
        }

        public static RemoteControlInputSet Of(RemoteControlCommandType command) => Empty.With(command);

        /// <summary>
        /// Duplicates collapse, and None adds nothing because its bit is zero.
        /// </summary>
        public static RemoteControlInputSet Of(params RemoteControlCommandType[] commands)
        {
            RemoteControlInputSet set = Empty;
            foreach (RemoteControlCommandType command in commands)
            {
                set = set.With(command);
            }

            return set;
        }

        public bool Contains(RemoteControlCommandType command) => (this.bits & Bit(command)) != 0;

        public RemoteControlInputSet With(RemoteControlCommandType command) => new(this.bits | Bit(command));

        public RemoteControlInputSet With(RemoteControlCommandType command, bool pressed)
            => pressed ? this.With(command) : this.Without(command);

        public RemoteControlInputSet Without(RemoteControlCommandType command) => new(this.bits & ~Bit(command));

        public RemoteControlInputSet Union(RemoteControlInputSet other) => new(this.bits | other.bits);

        public RemoteControlInputSet Except(RemoteControlInputSet other) => new(this.bits & ~other.bits);

        public bool Intersects(RemoteControlInputSet other) => (this.bits & other.bits) != 0;

        public bool Equals(RemoteControlInputSet other) => this.bits == other.bits;

        public override bool Equals(object obj) => obj is RemoteControlInputSet other && this.Equals(other);

        public override int GetHashCode() => this.bits.GetHashCode();

        public static bool operator ==(RemoteControlInputSet left, RemoteControlInputSet right) =>
            left.Equals(right);

        public static bool operator !=(RemoteControlInputSet left, RemoteControlInputSet right) =>
            !left.Equals(right);

        public override string ToString()
        {
            if (this.IsEmpty)
            {
                return "none";
            }

            string text = string.Empty;
            foreach (RemoteControlCommandType command in this)
            {
                text += text.Length == 0 ? command.ToString() : $"+{command}";
            }

            return text;
        }

        public Enumerator GetEnumerator() => new(this.bits);

        /// <summary>
        /// None maps to no bit, so With(None) leaves the set unchanged and Contains(None) is always
        /// false.
        /// </summary>
        private static ulong Bit(RemoteControlCommandType command)
            => command == RemoteControlCommandType.None ? 0 : 1UL << (int) command;

        /// <summary>Walks the set's members in ascending numeric order.</summary>
        public struct Enumerator
        {
            private ulong remaining;

            internal Enumerator(ulong bits)
            {
                this.remaining = bits;
                this.Current = RemoteControlCommandType.None;
            }

            public RemoteControlCommandType Current { get; private set; }

            public bool MoveNext()
            {
                if (this.remaining == 0)
                {
                    return false;
                }

                // Two's-complement negation keeps only the lowest set bit: 0b1100 gives 0b0100,
                // which is member 2.
                ulong lowest = this.remaining & (ulong) -(long) this.remaining;
                this.Current = (RemoteControlCommandType) BitIndex(lowest);
                // Clearing that bit makes the loop finish after one pass per member.
                this.remaining &= this.remaining - 1;
                return true;
            }

            private static int BitIndex(ulong singleBit)
            {
                int index = 0;
                while ((singleBit >>= 1) != 0)
                {
                    index++;
                }

                return index;
            }
        }
    }

    public readonly struct RemoteControlInput : IEquatable<RemoteControlInput>
    {
        public RemoteControlInput(
            RemoteControlCommandType command,
            RemoteControlInputSet held,
            RemoteControlInputPhase phase)
        {
            this.Command = command;
            this.Held = held;
            this.Phase = phase;
        }

        public RemoteControlCommandType Command { get; }

        public RemoteControlInputSet Held { get; }

        public RemoteControlInputPhase Phase { get; }

        /// <summary>
        /// Whether this input should be skipped outright: a <see cref="RemoteControlInputPhase.Repeated"/>
        /// with nothing held, or any other phase without a command.
        /// </summary>
        public bool IsEmpty => this.Phase == RemoteControlInputPhase.Repeated
            ? this.Held.IsEmpty
            : this.Command == RemoteControlCommandType.None;

        public bool Equals(RemoteControlInput other) =>
            this.Command == other.Command && this.Held == other.Held && this.Phase == other.Phase;

        public override bool Equals(object obj) => obj is RemoteControlInput other && this.Equals(other);

        public override int GetHashCode() => HashCode.Combine((int) this.Command, this.Held, (int) this.Phase);

        public static bool operator ==(RemoteControlInput left, RemoteControlInput right) => left.Equals(right);

        public static bool operator !=(RemoteControlInput left, RemoteControlInput right) => !left.Equals(right);

        public override string ToString() => $"{this.Command} {this.Phase} [{this.Held}]";
    }

    /// <summary>
    /// Turns a stream of pressed sets into pressed, released, clicked and repeated inputs.
    ///
    /// A set already pressed when the first reading arrives is ignored until it is released. A press
    /// becomes a click when it ends, unless it was held together with another input or long enough to
    /// repeat. While a set stays held, a <see cref="RemoteControlInputPhase.Repeated"/> is reported after
    /// the repeat delay and then every repeat interval.
    /// </summary>
    public sealed class RemoteControlInputTracker
    {
        private readonly Action<RemoteControlInput> report;

        private readonly TimeSpan repeatDelay;

        private readonly TimeSpan repeatInterval;

        private TimeSpan? repeatDue;

        private RemoteControlInputSet pressed = RemoteControlInputSet.Empty;

        private RemoteControlInputSet ignored = RemoteControlInputSet.Empty;

        /// <summary>Presses held together with another input or through a repeat, which are never a click.</summary>
        private RemoteControlInputSet notAClick = RemoteControlInputSet.Empty;

        private bool awaitingBaseline = true;

        /// <param name="report">Receives every decided input; throwing from it is the caller's defect.</param>
        public RemoteControlInputTracker(
            Action<RemoteControlInput> report,
            TimeSpan repeatDelay,
            TimeSpan repeatInterval)
        {
            // Repeat timing values must be positive, or the repeat schedule in ReportDueRepeat
            // would never move forward.
            this.report = report ?? throw new ArgumentNullException(nameof(report));

            if (repeatDelay <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(repeatDelay), repeatDelay, "Must be positive.");
            }

            if (repeatInterval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(repeatInterval), repeatInterval, "Must be positive.");
            }

            this.repeatDelay = repeatDelay;
            this.repeatInterval = repeatInterval;
        }

        /// <summary>
        /// The instant the next <see cref="RemoteControlInputPhase.Repeated"/> falls due, for the owner's
        /// single timer.
        /// </summary>
        public TimeSpan? NextRepeatDue => this.repeatDue;

        /// <summary>
        /// Buttons already held when the first reading arrived stay out of every reported set until
        /// they are released.
        /// </summary>
        private RemoteControlInputSet Effective => this.pressed.Except(this.ignored);

        /// <summary>
        /// Applies one state reading. Anything it decides is reported synchronously; anything it defers
        /// is deferred to the timer's due instant.
        /// </summary>
        public void Update(RemoteControlInputSet nowPressed, TimeSpan now)
        {
            // The first reading only records which buttons are already down, so nothing is
            // reported for buttons held at connection.
            if (this.awaitingBaseline)
            {
                this.awaitingBaseline = false;
                this.pressed = nowPressed;
                this.ignored = nowPressed;

                return;
            }

            RemoteControlInputSet previous = this.pressed;
            // Identical readings are dropped, so a device resending its state neither restarts the
            // repeat timer nor reports again.
            if (nowPressed == previous)
            {
                return;
            }

            // A repeat already due belongs to the set held until this transition, so it is reported
            // before any release.
            this.ReportDueRepeat(now);

            // Taken before pressed changes, so releases report the set that was held up to this
            // moment.
            RemoteControlInputSet effectiveBefore = this.Effective;
            this.pressed = nowPressed;

            foreach (RemoteControlCommandType released in previous.Except(nowPressed))
            {
                // The first release of an ignored button only clears it; after that it reports
                // normally.
                if (this.ignored.Contains(released))
                {
                    this.ignored = this.ignored.Without(released);
                    continue;
                }

                this.Report(released, effectiveBefore, RemoteControlInputPhase.Released);
                // Released always comes first; Clicked follows only for a press that was neither
                // part of a chord nor repeated.
                if (!this.notAClick.Contains(released))
                {
                    this.Report(released, effectiveBefore, RemoteControlInputPhase.Clicked);
                }

                // Cleared on release so the next press of the same button can be a click again.
                this.notAClick = this.notAClick.Without(released);
            }

            RemoteControlInputSet effectiveAfter = this.Effective;

            foreach (RemoteControlCommandType pressedCommand in nowPressed.Except(previous))
            {
                this.Report(pressedCommand, effectiveAfter, RemoteControlInputPhase.Pressed);
            }

            // Example: left and right held together marks both, so neither gives a click when
            // released.
            if (effectiveAfter.Count > 1)
            {
                this.notAClick = this.notAClick.Union(effectiveAfter);
            }

            // The delay restarts only when the effective set changes; a change in ignored buttons
            // alone keeps the running timer.
            if (effectiveAfter != effectiveBefore)
            {
                this.repeatDue = effectiveAfter.IsEmpty ? null : now + this.repeatDelay;
            }
        }

        /// <summary>
        /// Advances the hold timer to <paramref name="now"/>, reporting a repeat when it has fallen due.
        /// The owner calls this when the instant <see cref="NextRepeatDue"/> names arrives.
        /// </summary>
        public void Tick(TimeSpan now)
        {
            this.ReportDueRepeat(now);
        }

        /// <summary>
        /// Forgets the trainer: the next reading is the baseline again.
        /// </summary>
        public void Reset()
        {
            this.pressed = RemoteControlInputSet.Empty;
            this.ignored = RemoteControlInputSet.Empty;
            this.notAClick = RemoteControlInputSet.Empty;
            this.repeatDue = null;
            this.awaitingBaseline = true;
        }

        private void ReportDueRepeat(TimeSpan now)
        {
            // Null means no repeat is scheduled; an early call does nothing.
            if (this.repeatDue == null || now < this.repeatDue)
            {
                return;
            }

            RemoteControlInputSet effective = this.Effective;
            if (effective.IsEmpty)
            {
                this.repeatDue = null;

                return;
            }

            this.Report(RemoteControlCommandType.None, effective, RemoteControlInputPhase.Repeated);
            // A repeated hold never also counts as a click.
            this.notAClick = this.notAClick.Union(effective);

            // Repeats stay on the original schedule, but after a late tick (next <= now) the
            // schedule moves to now + interval instead of firing a burst to catch up.
            TimeSpan next = this.repeatDue.Value + this.repeatInterval;
            this.repeatDue = next <= now ? now + this.repeatInterval : next;
        }

        private void Report(
            RemoteControlCommandType command,
            RemoteControlInputSet held,
            RemoteControlInputPhase phase)
        {
            // Called synchronously while Update is running, so the callback sees the tracker
            // partway through a transition.
            this.report(new RemoteControlInput(command, held, phase));
        }
    }

    /// <summary>
    /// Maps the remote-control vocabulary onto the trainer-shifting one.
    /// </summary>
    public static class ShiftInputs
    {
        /// <summary>The shift a command makes, or <c>null</c> if it makes none.</summary>
        public static ShiftInput? For(RemoteControlCommandType command) => command switch
        {
            RemoteControlCommandType.ShiftLeftUpper => ShiftInput.LeftUpper,
            RemoteControlCommandType.ShiftLeftLower => ShiftInput.LeftLower,
            RemoteControlCommandType.ShiftRightUpper => ShiftInput.RightUpper,
            RemoteControlCommandType.ShiftRightLower => ShiftInput.RightLower,
            RemoteControlCommandType.Increase => ShiftInput.RightUpper,
            RemoteControlCommandType.Decrease => ShiftInput.LeftUpper,
            _ => null,
        };

        /// <summary>
        /// Commands that make no shift are skipped, so a set with neither kind returns (false,
        /// false).
        /// </summary>
        public static (bool Upper, bool Lower) Sides(RemoteControlInputSet held)
        {
            bool upper = false, lower = false;
            foreach (RemoteControlCommandType command in held)
            {
                switch (For(command))
                {
                    case ShiftInput.LeftUpper or ShiftInput.RightUpper:
                        upper = true;
                        break;
                    case ShiftInput.LeftLower or ShiftInput.RightLower:
                        lower = true;
                        break;
                }
            }

            return (upper, lower);
        }

        /// <summary>
        /// Whether a supported set carries both lower shifters.
        /// </summary>
        public static bool HasLowerShifters(RemoteControlInputSet supported) =>
            supported.Contains(RemoteControlCommandType.ShiftLeftLower)
            && supported.Contains(RemoteControlCommandType.ShiftRightLower);
    }
}
