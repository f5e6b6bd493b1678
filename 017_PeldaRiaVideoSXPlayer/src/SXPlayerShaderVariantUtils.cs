/*
 * Maps a device generation number to a frame interpolation shader variant: Gen1 below 2, Gen2
 * otherwise.
 */
using NLog;

namespace PeldaRia.Video.SXPlayer
{
    public static class SXPlayerShaderVariantUtils
    {
        public static SXPlayerShaderVariant ForGeneration(int generation)
        {
            // Zero and negative numbers also get Gen1, and any number above 2, such as 5, gets
            // Gen2.
            if (generation < 2)
            {
                return SXPlayerShaderVariant.FrameInterpolationGen1;
            }
            else
            {
                return SXPlayerShaderVariant.FrameInterpolationGen2;
            }
        }
    }
}
