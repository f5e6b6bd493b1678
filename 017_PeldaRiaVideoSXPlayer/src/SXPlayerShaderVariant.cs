namespace PeldaRia.Video.SXPlayer
{
    /// <summary>
    /// Defines different variants of the shader to be used when rendering
    /// SX Player video.
    /// </summary>
    public enum SXPlayerShaderVariant
    {
        /// <summary>
        /// Frame interpolation shader variant for 1st generation devices.
        /// </summary>
        FrameInterpolationGen1 = 0,

        /// <summary>
        /// Frame interpolation shader variant for 2nd generation devices onwards.
        /// </summary>
        FrameInterpolationGen2 = 1,

        // The short name the debug view uses.
        Gen2 = FrameInterpolationGen2
    }
}
