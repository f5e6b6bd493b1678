namespace PeldaRia.Video.SXPlayer
{
    /// <summary>
    /// Defines the different modes available for updating the previous texture in SX Player.
    /// </summary>
    public enum SXPlayerUpdatePreviousTextureMode
    {
        /// <summary>
        /// Automatically determine whether to update the previous texture
        /// based on whether the Frame Interpolation shader variant is being used.
        /// </summary>
        Auto,

        /// <summary>
        /// Force update of the previous texture regardless of shader variant.
        /// </summary>
        Enabled,

        /// <summary>
        /// Disable update of the previous texture regardless of shader variant.
        /// </summary>
        Disabled
    }
}
