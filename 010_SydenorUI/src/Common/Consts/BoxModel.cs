namespace Sydenor.UI.Common.Consts
{
    /// <summary>
    /// Spacing steps of the layout's box model.
    /// </summary>
    public static class BoxModel
    {
        public static class Common
        {
            /// <summary>
            /// The zero step: no margin.
            /// </summary>
            public const float m0 = 0f;
        }
    }
}
