// Stand-in for TMPro.VerticalAlignmentOptions (TextMesh Pro): a text's vertical alignment.
namespace TMPro
{
    public enum VerticalAlignmentOptions
    {
        Top = 256,
        Middle = 512,
        Bottom = 1024,
        Baseline = 2048,
        Geometry = 4096,
        Capline = 8192
        ,
        // Top, aligned by the glyphs' geometry rather than the font's line metrics.
        TopGeoAligned = Top | Geometry
    }
}
