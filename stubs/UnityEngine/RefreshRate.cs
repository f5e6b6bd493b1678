// Stand-in for UnityEngine.RefreshRate (the engine): a refresh rate as a ratio of two integers.
namespace UnityEngine
{
    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value => denominator == 0 ? 0d : (double)numerator / denominator;
    }
}
