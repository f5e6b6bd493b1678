namespace Reinterop
{
    internal partial class ReinteropInitializer
    {
        /// <summary>
        /// Has an empty body, so calling it does no work of its own.
        /// </summary>
        public static void Initialize()
        {
        }
    }
}
