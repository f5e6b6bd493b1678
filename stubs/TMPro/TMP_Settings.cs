// Stand-in for TMPro.TMP_Settings (TextMesh Pro): the global settings; the fallback fonts searched
// for glyphs a text's font lacks.
using System.Collections.Generic;

namespace TMPro
{
    public class TMP_Settings
    {
        public static List<TMP_FontAsset> fallbackFontAssets { get; set; } = new List<TMP_FontAsset>();
    }
}
