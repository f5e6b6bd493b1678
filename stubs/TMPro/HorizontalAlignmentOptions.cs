// Stand-in for TMPro.HorizontalAlignmentOptions (TextMesh Pro): a text's horizontal alignment.
namespace TMPro
{
    public enum HorizontalAlignmentOptions
    {
        Left = 1,
        Center = 2,
        Right = 4,
        Justified = 8,
        Flush = 16,
        Geometry = 32
    }
}
