/*
 * Builds a bike's physical model, made of a total weight plus CdA and Pte curves keyed by slope,
 * either from frame and wheelset data or from fixed default values.
 */
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training.Physics
{
    public partial class BikePhysicalModelProperties
    {
        private const double DefaultWheelsetWeight = 1.5;// kg
        private const double DefaultWheelsetCdaFactor = 1.0;
        private const double DefaultRoadWeight = 7.5;// kg
        private const double DefaultTTWeight = 9.5;// kg

        public double Weight { get; set; }
        public LinearSpline Cda { get; set; }
        public LinearSpline Pte { get; set; }

        /// <summary>
        /// The default wheelset weight is taken off the frame weight and the real wheelset weight
        /// is added, so a 7.5 kg frame with a 1.3 kg wheelset gives 7.3 kg.
        /// </summary>
        public BikePhysicalModelProperties(PhysicalPropertiesData frameData, PhysicalPropertiesData wheelsetData)
        {
            // Merge Frame & Wheelset
            Weight = frameData.Weight + wheelsetData.Weight - DefaultWheelsetWeight;
            Cda = new LinearSpline();
            Pte = new LinearSpline();

            // Only the wheelset's first CdA value is used, as a multiplier; a null or empty list
            // counts as 1.0.
            double wheelsetFactor = wheelsetData.CdaSpline?.FirstOrDefault()?.Value ?? 1.0;
            
            // First() needs a non-empty frame CdA list. The wheelset factor scales only this first
            // point, and later points are copied unchanged.
            var cdaFrameFirstPoint = frameData.CdaSpline.First();
            Cda.AddPoint(cdaFrameFirstPoint.Slope, cdaFrameFirstPoint.Value * wheelsetFactor);
            frameData.CdaSpline.Skip(1).ToList().ForEach(p => Cda.AddPoint(p.Slope, p.Value));
            frameData.PteSpline.ForEach(p => Pte.AddPoint(p.Slope, p.Value));
        }

        private BikePhysicalModelProperties(double weight, LinearSpline cda, LinearSpline pte)
        {
            Weight = weight;
            Cda = cda;
            Pte = pte;
        }
    }
}
