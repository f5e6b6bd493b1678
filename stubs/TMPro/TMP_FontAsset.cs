// Stand-in for TMPro.TMP_FontAsset (TextMesh Pro): a font; there are no glyphs here, text is
// measured with fixed proportions of the font size (see TMP_Text).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
        // Blank placeholder that Resources.Load gives for missing art.
        protected TMP_FontAsset()
        {
        }
    }
}
