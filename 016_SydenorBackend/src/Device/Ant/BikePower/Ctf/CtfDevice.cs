/*
 * Routes incoming pages for one device. Main data pages feed the shared pageProcessor and raise
 * SampleChanged when it reports a new sample. Calibration responses collect offsets that, once
 * stable, become pageProcessor's offset. Offsets gather in a five-slot rolling average and are
 * applied only when the buffer is full, the average lies within 200 of any existing offset, and
 * the variance is at most 16. Release drops every handler added through the constructor or
 * SampleChanged.
 */
using NLog;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Utils;
using System;
using System.Linq;

namespace Sydenor.Backend.Device.Ant.BikePower.Ctf
{
    public class CtfDevice
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private static bool Debug => Log.IsDebugEnabled &&
                                     (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);

        private const int OffsetBufferSize = 5;
        private const int MaxAllowedOffsetVariance = 16;
        private const int MaxAllowedAvgOffsetDiff = 200;

        public event EventHandler<CrankTorqueFrequencyComputation> SampleChanged
        {
            add => sampleChanged += value;
            remove => sampleChanged -= value;
        }

        /// <summary>
        /// Turning calibration off clears the offset buffer, so a new run starts with no readings.
        /// Setting the same value again does nothing.
        /// </summary>
        private bool OffsetCalibrationInProgress
        {
            get => offsetCalibrationInProgress;
            set
            {
                if (value == offsetCalibrationInProgress)
                {
                    return;
                }

                if (!value)
                {
                    ma.Clear();
                }

                offsetCalibrationInProgress = value;
            }
        }

        private readonly CrankTorqueFrequencyComputation pageProcessor = new CrankTorqueFrequencyComputation();
        private readonly RollingMovingAverage ma = new RollingMovingAverage(OffsetBufferSize);
        private bool offsetCalibrationInProgress;
        private WeakEvent<EventHandler<CrankTorqueFrequencyComputation>> sampleChanged;

        public CtfDevice(EventHandler<CrankTorqueFrequencyComputation> sampleChanged)
        {
            SampleChanged += sampleChanged;
        }

        public void Release()
        {
            sampleChanged.RemoveAllHandlers();
        }

        public void ProcessPageValue(BasePageValue pageValue)
        {
            // Any page whose first raw byte is not 1 ends a calibration run, so offsets only
            // accumulate across consecutive pages whose first byte is 1.
            if (OffsetCalibrationInProgress && pageValue.RawData[0] != 1)
            {
                OffsetCalibrationInProgress = false;
            }

            switch (pageValue)
            {
                case CtfMainDataPageValue mp:
                    ProcessCrankTorqueFrequencyPage(mp);
                    break;
                case CtfCalibrationResponseMainDataPageValue ctfCalibration:
                    ProcessCtfCalibrationResponse(ctfCalibration);
                    break;
                default:
                    // Only the two page types above are handled; any other page throws.
                    throw new ArgumentException($"Wrong page to precess: {pageValue.RawData}", nameof(pageValue));
            }
        }

        private void ProcessCrankTorqueFrequencyPage(CtfMainDataPageValue ctfPage)
        {
            // Subscribers are notified only when Process reports a change.
            if (pageProcessor.Process(ctfPage.CrankTorqueFrequency))
            {
                sampleChanged.SafeInvoke(this, pageProcessor);
            }
        }

        private void ProcessCtfCalibrationResponse(CtfCalibrationResponseMainDataPageValue response)
        {
            if (Debug)
            {
                Log.Debug("{ResponseType} received, offset: {Offset}", nameof(CtfCalibrationResponseMainDataPageValue),
                    response.Offset);
            }

            OffsetCalibrationInProgress = true;
            // Push new measurement in values buffer
            ma.Push(response.Offset);
            // Waits until five readings are buffered before judging them.
            if (ma.Buffer.Count != OffsetBufferSize)
            {
                return;
            }

            // Skipped when no offset is set yet. Example: a current offset of 300 and an average
            // of 550 differ by 250, which is over 200, so nothing is applied and the buffer is
            // kept for later readings.
            if (pageProcessor.Offset != null &&
                Math.Abs((uint) pageProcessor.Offset.Value - ma.Value) > MaxAllowedAvgOffsetDiff
            )
            {
                return;
            }

            // Apply calibration, qualifying values acceptably close
            // Calculate Variance
            if (ma.Buffer.Sum(item => Math.Pow(ma.Value - item, 2)) / OffsetBufferSize <= MaxAllowedOffsetVariance)
            {
                // The cast drops any fraction, so an average of 500.6 gives 500. Clearing
                // afterwards means the next offset needs five fresh readings.
                pageProcessor.Offset = (uint) ma.Value;
                ma.Clear();
            }
        }
    }
}
