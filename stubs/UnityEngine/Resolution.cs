// Stand-in for UnityEngine.Resolution (the engine): a display mode.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public RefreshRate refreshRateRatio { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRateRatio.value + "Hz";
    }
}
