namespace PeldaRia.Video.SXPlayer
{
    /// <summary>
    /// Defines the different modes available for creating the previous texture in SX Player.
    /// </summary>
    public enum SXPlayerCreatePreviousTextureMode
    {
        /// <summary>
        /// Automatically determine whether to enable creation of the previous texture
        /// based on whether the Frame Interpolation shader variant is being used.
        /// </summary>
        Auto,

        /// <summary>
        /// Force creation of the previous texture regardless of shader variant.
        /// </summary>
        Enabled,

        /// <summary>
        /// Disable creation of the previous texture regardless of shader variant.
        /// </summary>
        Disabled
    }
}
