// Stand-in for TMPro.TMP_TextInfo (TextMesh Pro): the characters of a text as last laid out, the first characterCount
// entries of characterInfo (which, as in TextMesh Pro, is larger and never shrinks).
namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];

        public int characterCount;

        public int lineCount;
    }
}
