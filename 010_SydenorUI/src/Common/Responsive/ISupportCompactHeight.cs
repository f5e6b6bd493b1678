/*
 * Exposes two heights, a preferred one and a compact one.
 */
namespace Sydenor.UI.Common.Responsive
{
    public interface ISupportCompactHeight
    {
        public float PreferredHeight { get; }
        public float CompactHeight { get; }
    }
}
