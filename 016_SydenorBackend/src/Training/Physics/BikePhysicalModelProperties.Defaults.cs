/*
 * Supplies ready-made road and time-trial bike models through the private constructor, each built
 * from a fixed weight and two linear splines. Every getter call builds a new instance with fresh
 * splines, so a caller that edits one never changes another or the next read. Spline X values are
 * slopes, matching how the public constructor maps each point's Slope to X.
 */
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Training.Physics
{
    public partial class BikePhysicalModelProperties
    {
        public static BikePhysicalModelProperties DefaultRoad
        {
            get { return new BikePhysicalModelProperties(DefaultRoadWeight, DefaultRoadCda, DefaultRoadPte); }
        }
        
        public static BikePhysicalModelProperties DefaultTT
        {
            get { return new BikePhysicalModelProperties(DefaultTTWeight, DefaultTTCda, DefaultTTPte); }
        }

        private static LinearSpline DefaultRoadCda
        {
            get
            {
                LinearSpline cda = new LinearSpline();
                cda.AddPoint(0,  1.2708);
                cda.AddPoint(0.03,  1.3542);
                cda.AddPoint(0.06,  1.4375);
                return cda;
            } 
        }
        
        private static LinearSpline DefaultRoadPte
        {
            get
            {
                LinearSpline pte = new LinearSpline();
                pte.AddPoint(0,  1);
                return pte;
            } 
        }

        
        private static LinearSpline DefaultTTCda
        {
            get
            {
                LinearSpline cda = new LinearSpline();
                cda.AddPoint(0,  1.0);
                cda.AddPoint(0.03,  1.1458);
                cda.AddPoint(0.06,  1.4375);
                return cda;
            } 
        }

        
        /// <summary>
        /// Unlike the road curve, the TT Pte curve starts at slope 0.03 and has no point at slope
        /// 0.
        /// </summary>
        private static LinearSpline DefaultTTPte
        {
            get
            {
                LinearSpline pte = new LinearSpline();
                pte.AddPoint(0.03,  1);
                pte.AddPoint(0.05,  0.98);
                pte.AddPoint(0.08,  0.94);
                return pte;
            } 
        }
    }
}
