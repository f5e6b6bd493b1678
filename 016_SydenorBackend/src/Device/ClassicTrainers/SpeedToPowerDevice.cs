/*
 * Turns a speed-only device into a power source. The constructor rejects devices that lack Speed
 * or already support Power. Every sample from the wrapped device is forwarded to SampleChanged.
 * Each speed sample is also converted through a PowerCurve built from the trainer parameters into
 * a Power sample with the same timestamp, which is stored and raised as well. CurrentValue serves
 * that derived power and delegates other attributes to the wrapped device. Release unsubscribes
 * from the device. ClassicTrainerHelper is a plain data holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.ClassicTrainers
{
    public class ClassicTrainerHelper
    {
        public string Name;

        public string ResistanceLevel;

        public string Brand;

        public TireSize TireSize;

        public ClassicTrainerParameters ClassicTrainerParameters;
    }
    public class SpeedToPowerDevice:SingleDeviceWrapper, ISampleSource, ISourceDevice
    {

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private PowerCurve powerCurve;
        private TrainingSample powerSample;
        /// <summary>
        /// Backing subscriber list for SampleChanged, raised through Call.
        /// </summary>
        private WeakEvent<EventHandler<TrainingSample>> sampleChanged;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public event EventHandler<TrainingSample> SampleChanged
        {
            add { sampleChanged += value; }
            remove { sampleChanged -= value; }
        }

        public SpeedToPowerDevice(BaseDevice device, ClassicTrainerParameters classicTrainerParameters) : base(device)
        {
            if (!device.SupportedAttributes.Contains(SydenorAttribute.Speed))
                throw new ArgumentException("Device does not support Speed");
            if (device.SupportedAttributes.Contains(SydenorAttribute.Power))
                throw new ArgumentException("Device cannot not support Power");

            this.InitTrainer(classicTrainerParameters);
            this.Device.SampleChanged += this.OnSampleChanged;

        }

        /// <summary>
        /// Can be called again to switch trainers. Later speed samples use the new curve, while the
        /// stored power sample keeps its old value until the next speed sample.
        /// </summary>
        public void InitTrainer(ClassicTrainerParameters classicTrainerParameters)
        {
            this.ClassicTrainer = classicTrainerParameters ?? throw new ArgumentNullException(nameof(classicTrainerParameters));
            this.powerCurve = new PowerCurve(this.ClassicTrainer.PowerCurve);
        }

        public ClassicTrainerParameters ClassicTrainer { get; private set; }

        /// <summary>
        /// Union drops duplicates, so Power appears once even if the device info already lists it.
        /// </summary>
        public IEnumerable<SydenorAttribute> SupportedAttributes => this.Device.DeviceInfo.SupportedAttributes.Union(new[]{SydenorAttribute.Power });

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public TrainingSample CurrentValue(SydenorAttribute attribute)
        {
            // Returns null until the first speed sample has been converted.
            if (attribute == SydenorAttribute.Power)
                return this.powerSample;
            return this.Device.CurrentValue(attribute);
        }

        private void OnSampleChanged(object sender, TrainingSample sample)
        {
            // The raw sample is raised first, so listeners see each speed sample before the power
            // derived from it.
            this.sampleChanged?.Call(this, sample);
            
            if (sample.Type != SydenorAttribute.Speed)
                return;

            
            this.powerSample = new TrainingSample(SydenorAttribute.Power, this.powerCurve.GetPower(sample.Value), sample.Timestamp);
            this.sampleChanged?.Call(this, this.powerSample);



        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected internal override void Release()
        {
            base.Release();
            // Unsubscribing stops further power samples from being derived after release.
            this.Device.SampleChanged -= this.OnSampleChanged;
        }

        public override SourceDeviceType Type => SourceDeviceType.ClassicTrainer;
    }
}
