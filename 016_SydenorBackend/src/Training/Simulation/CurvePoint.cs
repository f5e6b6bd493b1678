/*
 * A serializable pair of X and Y values, used as one point when curves are built from behavior
 * data.
 */
using System;

namespace Sydenor.Backend.Training.Simulation
{
    [Serializable]
    public struct CurvePoint
    {
        public float X { get; set; }
        public float Y { get; set; }
        public CurvePoint(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
