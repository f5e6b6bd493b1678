/*
 * Shared backend helpers: an exception type, a base class that ties an object's lifetime to a
 * Caliburn.Micro event aggregator subscription, and checks that decide whether a training sample
 * is usable. The subscriber base subscribes itself in its constructor when the concrete type
 * implements IHandle, and unsubscribes on Dispose. Sample validation combines per-attribute value
 * bounds with a freshness window measured against a clock.
 */
using System;
using Caliburn.Micro;
using System.Linq;

namespace Sydenor.Backend
{

    public class BackendException : Exception
    {
        public BackendException() { }

        public BackendException(String message) : base(message) { }

        public BackendException(String message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Derived classes opt into messages just by implementing IHandle; they must be disposed to be
    /// removed from the aggregator.
    /// </summary>
    public abstract class EventAggregatorSubscriber : IDisposable
    {
        protected IEventAggregator messenger;

        public bool Disposed { get; private set; }

        public bool SubscribedToMessenger => this is IHandle && !Disposed;

        protected EventAggregatorSubscriber(IEventAggregator messenger = null, bool subscribeBeginOnUIThread = true)
        {
            // With no aggregator passed, the one registered in the IoC container is resolved.
            this.messenger = messenger ?? IoC.Get<IEventAggregator>();
            if (this is IHandle)
                SubscribeEvents(subscribeBeginOnUIThread);
        }

        #region Dispose Construct

        ~EventAggregatorSubscriber() => Dispose(false);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When called from the finalizer (disposing false), only the unmanaged hook runs; the
        /// aggregator is not touched. The Disposed guard makes repeated calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (Disposed) return;
            if (disposing)
            {
                DoDisposeManaged();
                messenger?.Unsubscribe(this);
                messenger = null;
            }
            DoDisposeUnmanaged();
            Disposed = true;
        }

        protected virtual void DoDisposeManaged() { }
        protected virtual void DoDisposeUnmanaged() { }

        #endregion

        private void SubscribeEvents(bool subscribeBeginOnUIThread)
        {
            // The UI-thread variant is the constructor's default.
            if (subscribeBeginOnUIThread)
                messenger.SubscribeBeginOnUIThread(this);
            else
                messenger.Subscribe(this);
        }
    }

    public static class TrainingSampleValidator
    {

        public static readonly TimeSpan DefaultSampleValidTimeSpan = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Attributes not listed are unbounded above.
        /// </summary>
        public static double Max(this SydenorAttribute type)
        {
            switch (type)
            {
                case SydenorAttribute.Cadence:
                    return 300;
                case SydenorAttribute.Speed:
                    return 50;
                case SydenorAttribute.Power:
                    return 6144; // W
                case SydenorAttribute.HeartRate:
                    return 250; // BPM
                case SydenorAttribute.PowerBalance:
                    return 100;
                default:
                    return double.MaxValue;
            }
        }

        /// <summary>
        /// Listed attributes cannot be negative; others are unbounded below.
        /// </summary>
        public static double Min(this SydenorAttribute type)
        {
            switch (type)
            {
                case SydenorAttribute.Cadence:
                case SydenorAttribute.Speed:
                case SydenorAttribute.Power:
                case SydenorAttribute.HeartRate:
                case SydenorAttribute.PowerBalance:
                    return 0;
                default:
                    return double.MinValue;
            }
        }

        public static bool IsValid(this Training.Sample.TrainingSample value, TimeSpan currentTime) =>
            value.IsValid(currentTime, DefaultSampleValidTimeSpan);

        public static bool IsValid(this Training.Sample.TrainingSample value) => value.IsValid(global::PeldaRia.Utils.Clocks.Clock.Now, DefaultSampleValidTimeSpan);

        /// <summary>
        /// A sample is valid when it is non-null, not NaN, within its attribute's Min/Max, and
        /// strictly younger than the window. With the default 5 s window and a timestamp of 10 s,
        /// it is still valid at 14 s (age 4) but not at 15 s (age 5).
        /// </summary>
        public static bool IsValid(this Training.Sample.TrainingSample value, TimeSpan currentTime, TimeSpan validTimeSpan) =>
           value != null &&
               !Double.IsNaN(value.Value) &&
               global::PeldaRia.Maths.VTMath.InBounds(value.Value, value.Type.Min(), value.Type.Max()) &&
               currentTime - value.Timestamp < validTimeSpan;

    }

    public class SydenorConstants
    {
        public const string SydenorAccountFuidDev = "OFFICIAL_ACCOUNT_UID_DEV";
        public const string SydenorAccountFuidProd = "OFFICIAL_ACCOUNT_UID_PROD";

        /// <summary>
        /// Uses ordinal, case-sensitive string equality; null returns false.
        /// </summary>
        public static bool IsOfficialSydenorAccount(string fuid)
        {
            return fuid == SydenorAccountFuidDev || fuid == SydenorAccountFuidProd;
        }
    }
}
