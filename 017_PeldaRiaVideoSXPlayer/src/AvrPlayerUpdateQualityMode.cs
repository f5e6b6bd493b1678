// Stand-in for the SXPlayer plug-in's AVR quality modes: how the player picks its video track.
namespace PeldaRia.Video.SXPlayer
{
    public enum AvrPlayerUpdateQualityMode
    {
        AbrAuto,
        ManualFixed,
        ConstantlyHigh,
        Always
    }
}
